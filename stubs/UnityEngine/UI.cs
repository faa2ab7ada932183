// Stand-in for the Unity engine: the UI components and events the game uses.
using System.Collections.Generic;

namespace UnityEngine.UI {

	public class Button : Behaviour {
		public Events.UnityEvent onClick = new Events.UnityEvent();
		public SpriteState spriteState;
	}

	public struct SpriteState {
		public Sprite highlightedSprite, pressedSprite;
	}

	public class Text : Behaviour {
		public string text = "";
	}

	public class Image : Behaviour {
		public Color color = new Color(1, 1, 1, 1);
		/// <summary>
		/// Starts at 0 and takes any value; Unity's starts at 1, clamped to 0–1.
		/// </summary>
		public float fillAmount;
	}
}

namespace UnityEngine.Events {

	public delegate void UnityAction();

	public class UnityEvent {
		private List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) {
			listeners.Add(call);
		}

		public void Invoke() {
			foreach (UnityAction call in listeners.ToArray())
				call();
		}
	}
}
