// The start: loads "Splash", then reads commands, one a line, until "quit" or the end of input:
// "click NAME", "wait SECONDS", "show".
using System;
using System.Globalization;
using UnityEngine;

Scenes.Register();
Player.Boot("Splash");
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit") {
	string[] words = line.Trim().Split(' ', 2);
	float seconds;
	if (words[0] == "click" && words.Length == 2) {
		if (!Player.Click(words[1]))
			Console.WriteLine("No active button named " + words[1]);
	}
	else if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0)
		Player.Run(seconds);
	else if (words[0] == "show" && words.Length == 1)
		Console.Write(Player.Show());
	else if (words[0] != "")
		Console.WriteLine("Unknown command: " + line.Trim() + " (click NAME, wait SECONDS, show, quit)");
}
