using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A marble. Normal is the bottom marble of a column, the only clickable one there; Skeleton the
/// marbles above it; Hint the dragon's two active side slots (clickable); HintBackground the outer
/// slots. Its type, selection and multiplier show through its Animator.
/// </summary>
public class Bead : MonoBehaviour {

	public enum BeadType { Normal, Skeleton, Hint, HintBackground }

	private GameLogic gameLogic;
	private int beadValue;
	private int column;
	private BeadType type;
	private bool isMultiplier;
	private bool selected;

	public int Value {
		get { return beadValue; }
		set {
			beadValue = value;
			GetComponent<Text>().text = value.ToString();
		}
	}

	public BeadType Type {
		get { return type; }
	}

	public int Column {
		get { return column; }
	}

	public bool IsMultiplier {
		get { return isMultiplier; }
	}

	public void SetUp(GameLogic gameLogic, Vector2 position, int value, int column, BeadType type, bool isMultiplier, Vector2 size) {
		this.gameLogic = gameLogic;
		this.isMultiplier = isMultiplier;
		GetComponent<Animator>().SetBool("Multiplier", isMultiplier);
		Value = value;
		UpdateColumn(column);
		UpdateType(type);
		UpdatePosition(position, size);
	}

	public void UpdateType(BeadType type) {
		this.type = type;
		GetComponent<Animator>().SetInteger("Type", (int)type);
	}

	public void UpdateColumn(int column) {
		this.column = column;
	}

	// Offsets are the centre plus or minus half the size.
	public void UpdatePosition(Vector2 centre, Vector2 size) {
		RectTransform rect = GetComponent<RectTransform>();
		rect.offsetMin = centre - size / 2;
		rect.offsetMax = centre + size / 2;
	}

	// called when the button is pushed: a clickable marble toggles its selection
	public void Click() {
		if (type == BeadType.Skeleton || type == BeadType.HintBackground)
			return;
		SetSelected(!selected);
		if (selected) {
			gameLogic.settings.PlaySound(GlobalSettings.SoundType.Select);
			gameLogic.ProcessClick(this);
		}
		else {
			gameLogic.settings.PlaySound(GlobalSettings.SoundType.Deselect);
			gameLogic.RemoveSelection(this);
		}
	}

	private void SetSelected(bool value) {
		selected = value;
		GetComponent<Animator>().SetBool("Selected", value);
	}

	public void Unselected() {
		SetSelected(false);
	}

	// A selection over 7 is cancelled
	public void Reset() {
		SetSelected(false);
	}

	// The marble was part of a match
	public void Done() {
		SetSelected(false);
	}

	public void Destroy() {
		Destroy(gameObject);
	}

	public void PlayRemoveSound(bool sound) {
		if (sound)
			gameLogic.settings.PlaySound(beadValue == 7 ? GlobalSettings.SoundType.Seven : GlobalSettings.SoundType.RemoveBead);
	}
}
