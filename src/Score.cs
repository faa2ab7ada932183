using UnityEngine;
using UnityEngine.UI;

public class Score : MonoBehaviour {

	public Text[] digits;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetScore(int score) {
		foreach (Text digit in digits)
		{
			digit.text="0";
		}
		// Digits are filled lowest first; a score above 9999 keeps only its last four digits, and
		// zero leaves all zeros.
		for (int i = 0; i < 4 && score != 0; i++, score/=10)
		{
			digits[i].text = (score % 10).ToString();
		}
	}
}
