// Stand-in for the Unity engine: uGUI (RectTransform, Text, Image, Button, ScrollRect); holds values, draws nothing.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		public Vector2 anchoredPosition
		{
			// Unity measures anchoredPosition from the anchors; this stub just uses
			// localPosition's x and y.
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }

	public class PointerEventData { }

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; private set; }
		public GameObject currentSelectedGameObject { get; private set; }
		public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
		void OnEnable() { current = this; }
		void OnDisable() { if (current == this) current = null; }
	}
}

namespace UnityEngine.UI
{
	public struct SpriteState
	{
		public Sprite highlightedSprite, pressedSprite, disabledSprite;
	}

	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
		public int fontSize = 14;
		public TextAnchor alignment;
	}

	public class Image : Graphic
	{
		public enum Type { Simple, Filled = 3 }
		public Sprite sprite;
		public Type type;
		public float fillAmount = 1f;
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public SpriteState spriteState;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		// A player's tap: selects the button and calls the listeners when it is active and interactable.
		public void OnPointerClick(PointerEventData eventData)
		{
			// eventData is ignored here, while Unity acts only on a left click; Unity selects on
			// pointer down, this stub at the click.
			if (!isActiveAndEnabled || !interactable) return;
			if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
			onClick.Invoke();
		}
	}

	public class ScrollRect : UIBehaviour
	{
		public enum MovementType { Elastic = 1, Clamped }
		public RectTransform content;
		public bool horizontal = true, vertical = true;
		public MovementType movementType = MovementType.Elastic;
		public float verticalNormalizedPosition;
	}
}
