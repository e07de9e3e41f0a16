// Stand-in for Unity's uGUI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems; Unity engine, not in the repo):
// graphics keep their text/colour/sprite/texture and a canvas alpha that CrossFadeAlpha moves over time; Button.onClick
// carries clicks (the host invokes it); EventSystem.current knows the last clicked object.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
	public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
	public sealed class Font : Object { public Font() { } public Font(string name) { objName = name; } }

	// Alpha of a UI element; a cross-fade runs from one alpha to another over a duration.
	public sealed class CanvasRenderer : Component
	{
		float from = 1f, to = 1f, start, duration; bool unscaled;
		float Now => unscaled ? Time.unscaledTime : Time.time;
		public float GetAlpha() => duration <= 0 || Now - start >= duration ? to : Mathf.Lerp(from, to, (Now - start) / duration);
		public void SetAlpha(float a) { from = to = a; duration = 0; }
		internal void Fade(float target, float time, bool ignoreTimeScale)
		{
			from = GetAlpha(); to = target; unscaled = ignoreTimeScale; start = Now; duration = time;
		}
		public Color GetColor() => Color.white;
	}
	public sealed class Canvas : Behaviour
	{
		public int sortingOrder { get; set; }
		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public float scaleFactor { get; set; } = 1f;
	}
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }
	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	// Serializable, so each instantiated copy gets an event of its own.
	[Serializable] public class UnityEvent
	{
		readonly List<UnityAction> listeners = new();
		public void AddListener(UnityAction call) => listeners.Add(call);
		public void RemoveListener(UnityAction call) => listeners.Remove(call);
		public void RemoveAllListeners() => listeners.Clear();
		public int GetListenerCount() => listeners.Count;
		public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
	}
	[Serializable] public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> listeners = new();
		public void AddListener(UnityAction<T0> call) => listeners.Add(call);
		public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
		public void RemoveAllListeners() => listeners.Clear();
		public void Invoke(T0 arg) { foreach (var l in listeners.ToArray()) l(arg); }
	}
}

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		public bool IsActive() => isActiveAndEnabled;
	}
	public class BaseEventData { public GameObject selectedObject { get; set; } }
	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) { }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public GameObject pointerPress { get; set; }
		public int clickCount { get; set; } = 1;
		public int pointerId { get; set; }
	}
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }
		public GameObject currentSelectedGameObject { get; private set; }
		public GameObject firstSelectedGameObject { get; set; }
		public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
		void OnEnable() { current = this; }
		void OnDisable() { if (current == this) current = null; }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	[RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
	public abstract class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
		public bool raycastTarget { get; set; } = true;
		public virtual Material material { get; set; }
		public RectTransform rectTransform => transform as RectTransform;
		public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => canvasRenderer.Fade(alpha, duration, ignoreTimeScale);
		public void CrossFadeColor(Color target, float duration, bool ignoreTimeScale, bool useAlpha) { var a = color.a; color = useAlpha ? target : new Color(target.r, target.g, target.b, a); }
		public virtual void SetAllDirty() { }
		public virtual void SetVerticesDirty() { }
		public virtual void SetMaterialDirty() { }
	}
	public abstract class MaskableGraphic : Graphic { public bool maskable { get; set; } = true; }
	public class Text : MaskableGraphic
	{
		public virtual string text { get; set; } = "";
		public int fontSize { get; set; } = 14;
		public TextAnchor alignment { get; set; }
		public Font font { get; set; }
		public FontStyle fontStyle { get; set; }
		public bool supportRichText { get; set; } = true;
		public bool resizeTextForBestFit { get; set; }
		public float lineSpacing { get; set; } = 1f;
	}
	public class Image : MaskableGraphic
	{
		public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
		public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }
		Sprite _override;
		public Sprite sprite { get; set; }
		public Sprite overrideSprite { get => _override ?? sprite; set => _override = value; }
		public Type type { get; set; }
		public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
		float _fill = 1f;
		public float fillAmount { get => _fill; set => _fill = Mathf.Clamp01(value); }
		public bool preserveAspect { get; set; }
		public Texture mainTexture => overrideSprite != null ? overrideSprite.texture : null;
		public void SetNativeSize() { if (overrideSprite != null && rectTransform != null) rectTransform.sizeDelta = overrideSprite.rect.size; }
	}
	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
		public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
		public Texture mainTexture => texture;
		public void SetNativeSize() { if (texture != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(texture.width, texture.height); }
	}
	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
		public Graphic targetGraphic { get; set; }
		public virtual bool IsInteractable() => interactable;
		public virtual void Select() { if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject); }
	}
	public class Button : Selectable, IPointerClickHandler
	{
		// Invoking the click event selects the button first, as a real click does.
		[Serializable] public class ButtonClickedEvent : UnityEvent
		{
			internal Button owner;
			public new void Invoke() { if (owner != null && owner.gameObject != null) owner.Select(); base.Invoke(); }
		}
		ButtonClickedEvent _onClick;
		public ButtonClickedEvent onClick { get { if (_onClick == null) _onClick = new ButtonClickedEvent(); _onClick.owner = this; return _onClick; } set => _onClick = value; }
		// A real press: only when the button is active, enabled and interactable.
		public void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) onClick.Invoke(); }
		public void Press() => OnPointerClick(null);
	}
}
