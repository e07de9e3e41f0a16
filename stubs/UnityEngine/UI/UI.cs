// Stand-in for Unity's uGUI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems; Unity engine, not in the repo):
// graphics keep their text/colour/sprite/texture and a canvas alpha that CrossFadeAlpha moves over time; Button.onClick
// carries clicks (the host invokes it); EventSystem.current knows the last clicked object.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	// Alpha of a UI element; a cross-fade runs from one alpha to another over a duration.
	public sealed class CanvasRenderer : Component
	{
		float from = 1f, to = 1f, start, duration; bool unscaled;
		float Now => unscaled ? Time.unscaledTime : Time.time;
		public float GetAlpha() => duration <= 0 || Now - start >= duration ? to : Mathf.Lerp(from, to, (Now - start) / duration);
		internal void Fade(float target, float time, bool ignoreTimeScale)
		{
			from = GetAlpha(); to = target; unscaled = ignoreTimeScale; start = Now; duration = time;
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	// Serializable, so each instantiated copy gets an event of its own.
	[Serializable] public class UnityEvent
	{
		readonly List<UnityAction> listeners = new();
		public void AddListener(UnityAction call) => listeners.Add(call);
		public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
	}
}

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		public bool IsActive() => isActiveAndEnabled;
	}
	public class BaseEventData { }
	public class PointerEventData : BaseEventData
	{
	}
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }
		public GameObject currentSelectedGameObject { get; private set; }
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
		public RectTransform rectTransform => transform as RectTransform;
		public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => canvasRenderer.Fade(alpha, duration, ignoreTimeScale);
	}
	public abstract class MaskableGraphic : Graphic { }
	public class Text : MaskableGraphic
	{
		public virtual string text { get; set; } = "";
	}
	public class Image : MaskableGraphic
	{
	}
	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
	}
	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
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
