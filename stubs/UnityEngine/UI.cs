// Stand-in for UnityEngine.UI: graphics, text, images, buttons and scroll views that keep what is set.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	public class Graphic : UIBehaviour {
		public Color color = Color.white;
		public Material material;
		public bool raycastTarget = true;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { color.a = alpha; }
		public void CrossFadeColor(Color c, float duration, bool ignoreTimeScale, bool useAlpha) { color = c; }
		public virtual void SetAllDirty() { }
		public virtual void SetNativeSize() { }
	}
	public class MaskableGraphic : Graphic { public bool maskable = true; }
	public class Text : MaskableGraphic {
		public string text = "";
		public int fontSize = 14;
		public Font font;
		public TextAnchor alignment;
		public bool supportRichText = true;
		public float lineSpacing = 1;
	}
	public class Image : MaskableGraphic {
		public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
		public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }
		public Sprite sprite;
		public Sprite overrideSprite;
		public Type type;
		public FillMethod fillMethod;
		public float fillAmount = 1;
		public bool fillClockwise = true;
		public int fillOrigin;
		public bool preserveAspect;
	}
	public class RawImage : MaskableGraphic { public Texture texture; public Rect uvRect = new Rect(0, 0, 1, 1); }
	public class Selectable : UIBehaviour { public bool interactable = true; public Graphic targetGraphic; public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } } }
	public class Button : Selectable, IPointerClickHandler {
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		public void OnPointerClick(PointerEventData eventData) { if(interactable) onClick.Invoke(); }
	}
	public class Toggle : Selectable {
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		bool _isOn;
		public bool isOn { get { return _isOn; } set { if(_isOn != value) { _isOn = value; onValueChanged.Invoke(value); } } }
	}
	public class Slider : Selectable {
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue = 0, maxValue = 1;
		float _value;
		public float value { get { return _value; } set { float v = Mathf.Clamp(value, minValue, maxValue); if(v != _value) { _value = v; onValueChanged.Invoke(v); } } }
	}
	public class ScrollRect : UIBehaviour {
		[Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
		public RectTransform content;
		public RectTransform viewport;
		public bool horizontal = true, vertical = true, inertia = true;
		public float decelerationRate = 0.135f;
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
		public void StopMovement() { velocity = Vector2.zero; }
	}
	public class Shadow : UIBehaviour { public Color effectColor = new Color(0, 0, 0, 0.5f); public Vector2 effectDistance = new Vector2(1, -1); }
	public class Outline : Shadow { }
	public class Mask : UIBehaviour { public bool showMaskGraphic = true; }
	public class LayoutElement : UIBehaviour { public float preferredWidth, preferredHeight; }
	public class CanvasScaler : UIBehaviour { }
	public class GraphicRaycaster : UIBehaviour { }
	public static class LayoutRebuilder { public static void ForceRebuildLayoutImmediate(RectTransform r) { } }
}

namespace UnityEngine {
	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }
	public class Canvas : Behaviour { public RenderMode renderMode; public int sortingOrder; public Camera worldCamera; public float scaleFactor = 1; public static void ForceUpdateCanvases() { } }
	public class CanvasGroup : Behaviour { public float alpha = 1; public bool interactable = true; public bool blocksRaycasts = true; }
}
