// Stand-in for UnityEngine.UI: graphics, text, images, buttons and scroll views that keep what is set.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	public class Graphic : UIBehaviour {
		public Color color = Color.white;
		public Material material;
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
	}
	public class MaskableGraphic : Graphic { public bool maskable = true; }
	public class Text : MaskableGraphic {
		public string text = "";
		public int fontSize = 14;
		public Font font;
	}
	public class Image : MaskableGraphic {
		public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
		public Sprite sprite;
		public Type type;
		public float fillAmount = 1;
	}
	public class RawImage : MaskableGraphic { public Texture texture; public Rect uvRect = new Rect(0, 0, 1, 1); }
	public class Selectable : UIBehaviour { public bool interactable = true; public Graphic targetGraphic; public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } } }
	public class Button : Selectable, IPointerClickHandler {
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		/// <summary>
		/// This stub ignores which pointer button was pressed and whether the component is active.
		/// Unity reacts only to the left button on an active, interactable button.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData) { if(interactable) onClick.Invoke(); }
	}
	public class ScrollRect : UIBehaviour {
		[Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
		public RectTransform content;
		public RectTransform viewport;
		public bool horizontal = true, vertical = true, inertia = true;
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();
		Vector2 _normalized;
		public Vector2 velocity;
		/// <summary>Setting it moves the content across the part of it that overflows the view (0 left or bottom, 1 right or top).</summary>
		public Vector2 normalizedPosition {
			get { return _normalized; }
			set {
				if(_normalized == value) return;
				_normalized = value;
				if(content != null) {
					Vector2 view = (viewport != null ? viewport : (RectTransform)transform).sizeDelta;
					Vector2 over = new Vector2(Mathf.Max(0, content.sizeDelta.x - view.x), Mathf.Max(0, content.sizeDelta.y - view.y));
					content.anchoredPosition = new Vector2(horizontal ? -value.x * over.x : content.anchoredPosition.x, vertical ? -value.y * over.y : content.anchoredPosition.y);
				}
				onValueChanged.Invoke(value);
			}
		}
		public float horizontalNormalizedPosition { get { return _normalized.x; } set { normalizedPosition = new Vector2(value, _normalized.y); } }
		public float verticalNormalizedPosition { get { return _normalized.y; } set { normalizedPosition = new Vector2(_normalized.x, value); } }
	}
	public class Shadow : UIBehaviour { public Color effectColor = new Color(0, 0, 0, 0.5f); public Vector2 effectDistance = new Vector2(1, -1); }
}

namespace UnityEngine {
	public class Canvas : Behaviour { }
}
