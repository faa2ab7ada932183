/*
 * Places a shuffle button vertically according to the canvas aspect ratio and hides it after a
 * click. Start centers the rect on the Y value from GetYPosition while keeping its height. Click
 * does nothing while the countdown, game-over message or timer is triggered. Otherwise it asks
 * gameLogic to shuffle this column's hints and starts the animation. Done then deactivates the
 * object.
 */
using UnityEngine;

public class Shuffle : MonoBehaviour {

	public const int ASPECT_RATIO_2_3  = 66;
	public const int ASPECT_RATIO_3_4  = 75;
	public const int ASPECT_RATIO_9_16 = 56;
	public const int ASPECT_RATIO_10_16 = 62;
	private bool visible;


	public int columnIndex;
	public GameLogic gameLogic;

	public bool IsVisible
	{
		get { return visible; }	
	}

	public void Start() 
	{
		RectTransform rect = gameObject.GetComponent<RectTransform>();
		Vector2 size = rect.offsetMax - rect.offsetMin;

		float y = GetYPosition();

		rect.offsetMax = new Vector2(rect.offsetMax.x, y + size.y/2);
		rect.offsetMin = new Vector2(rect.offsetMin.x, rect.offsetMax.y - size.y);

		GetComponent<Animator>().SetBool("Start", false);
		GetComponent<Animator>().SetBool("ShowHint", false);
		gameObject.SetActive(true);
		visible = true;
	}

	private float GetInterpolationStep(float a, float b, float x)
	{
		return (x - a) / (b-a);
	}

	public void Click () {
		if (gameLogic.countDown.IsTriggered || gameLogic.gameOverReason.IsTriggered || gameLogic.timer.IsTriggered)
			return;

		gameLogic.ShuffleHints (columnIndex);
		GetComponent<Animator>().SetBool("Start", true);
		visible = false;
	}

	public void Done() {
		gameObject.SetActive(false);
	}

	public void ShowHint() {
		GetComponent<Animator>().SetBool("ShowHint", true);
	}

	public float GetYPosition()
	{
		Canvas parent = gameObject.GetComponentInParent<Canvas>();
		RectTransform rect = parent.gameObject.GetComponent<RectTransform>();
		Vector2 size = rect.offsetMax - rect.offsetMin;
		// ratio is width over height times 100, truncated; for example, a 600x900 canvas gives 66.
		int ratio = (int)(size.x * 100 / size.y);

		float step = 1;
		float start = 165;
		float end = 60;

		// Interpolate based on background
		if (ratio >= ASPECT_RATIO_2_3 && ratio <= ASPECT_RATIO_3_4) {
			step = GetInterpolationStep(ASPECT_RATIO_2_3, ASPECT_RATIO_3_4, ratio);
			start = 120;
			end = 165;
		}
		else if (ratio > ASPECT_RATIO_10_16 && ratio < ASPECT_RATIO_2_3) {
			step = GetInterpolationStep(ASPECT_RATIO_10_16, ASPECT_RATIO_2_3, ratio);
			start = 60;
			end = 120;
		}
		else if (ratio > ASPECT_RATIO_9_16 && ratio <= ASPECT_RATIO_10_16) {
			step = GetInterpolationStep(ASPECT_RATIO_9_16, ASPECT_RATIO_10_16, ratio);
			start = -65;
			end = 60;
		}

		// This is a linear blend from start to end. For example, ratio 70 gives step 4/9, so the
		// result is 120*5/9 + 165*4/9 = 140. Ratios outside 57 to 75 keep step 1 and return 60.
		return (start * (1 - step)) + (step * end);
	}
}
