// Stand-in for the Play Games Services plug-in: the local player signs in at once, and the
// leaderboards are kept in memory.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class PlayGameServices {
	private static bool signedIn;
	private static Dictionary<string, long> leaderboards = new Dictionary<string, long>();

	public static void authenticate() {
		signedIn = true;
	}

	public static bool isSignedIn() {
		return signedIn;
	}

	public static void signOut() {
		signedIn = false;
	}

	// Keeps the best score of each leaderboard.
	public static void submitScore(string leaderboardId, long score) {
		long best;
		if (!leaderboards.TryGetValue(leaderboardId, out best) || score > best)
			leaderboards[leaderboardId] = score;
	}

	public static void showLeaderboards() {
		foreach (KeyValuePair<string, long> board in leaderboards)
			Debug.Log("Leaderboard " + board.Key + ": " + board.Value);
	}
}

namespace GooglePlayGames {

	public static class GPGManager {
		public static Action<string> authenticationFailedEvent;
	}
}
