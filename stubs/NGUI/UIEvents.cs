// Stand-in for NGUI's event plumbing (EventDelegate, UICamera, UIButton, UIEventListener; NGUI plug-in, not in the repo).
// The host delivers input with UICamera.Notify, which sends OnPress/OnClick/OnDrag like NGUI does.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[NonSerialized] Callback mCallback;   // only for callbacks that are not a method of a MonoBehaviour
	public bool oneShot;

	public EventDelegate() { }   // Instantiate copies [Serializable] objects through it
	public EventDelegate(Callback call) { Set(call); }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	public void Set(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; mCallback = null; }

	public void Set(Callback call)
	{
		// A method of a MonoBehaviour is kept as target + name (as NGUI serializes it), so copies made by
		// Instantiate re-point to the copied component.
		if (call != null && call.Target is MonoBehaviour mb && call.GetInvocationList().Length == 1) { Set(mb, call.Method.Name); }
		else { mTarget = null; mMethodName = null; mCallback = call; }
	}

	public bool Execute()
	{
		if (mCallback != null) { mCallback(); return true; }
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
		MethodInfo best = null;
		for (Type t = mTarget.GetType(); t != null && best == null; t = t.BaseType)
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (m.Name == mMethodName && (best == null || m.GetParameters().Length < best.GetParameters().Length)) best = m;
		if (best == null) { Debug.LogError("EventDelegate: " + mTarget.GetType().Name + " has no method " + mMethodName); return false; }
		ParameterInfo[] ps = best.GetParameters();
		var args = new object[ps.Length];
		for (int i = 0; i < ps.Length; i++)
			args[i] = ps[i].HasDefaultValue ? ps[i].DefaultValue : (ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null);
		try { best.Invoke(best.IsStatic ? null : mTarget, args); }
		catch (TargetInvocationException e) when (e.InnerException != null) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		return true;
	}

	bool Matches(Callback call)
	{
		if (call == null) return false;
		if (mCallback != null) return mCallback == call;
		return ReferenceEquals(call.Target, mTarget) && call.Method.Name == mMethodName;
	}

	/// <summary>Runs every delegate of the list in order; one-shot delegates are removed after running.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count;)
		{
			EventDelegate d = list[i];
			if (d == null) { list.RemoveAt(i); continue; }
			d.Execute();
			if (i >= list.Count || list[i] != d) continue;   // the list was changed by the call
			if (d.oneShot) { list.RemoveAt(i); continue; }
			i++;
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) => Add(list, callback, false);

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (EventDelegate d in list) if (d != null && d.Matches(callback)) return d;
		var ed = new EventDelegate(callback) { oneShot = oneShot };
		list.Add(ed);
		return ed;
	}

	public override string ToString() => mCallback != null ? mCallback.Method.Name : (mTarget != null ? mTarget.GetType().Name + "." + mMethodName : "(none)");
}

public class UICamera : MonoBehaviour
{
	/// <summary>
	/// Sends funcName(obj) to go's components, like NGUI's event delivery: only to active objects. Returns whether
	/// it was delivered.
	/// </summary>
	public static bool Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy) return false;
		if (obj == null) go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
		else go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		return true;
	}

	/// <summary>NGUI only reaches objects whose collider is on (when they have one).</summary>
	public static bool IsTouchable(GameObject go)
	{
		if (go == null || !go.activeInHierarchy || go.transform.lossyScale.x == 0f || go.transform.lossyScale.y == 0f) return false;
		Collider col = go.GetComponent<Collider>();
		return col == null || col.enabled;
	}
}

public class UIButton : MonoBehaviour
{
	/// <summary>The button whose onClick delegates are running.</summary>
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	public GameObject tweenTarget;
	public string normalSprite, pressedSprite, disabledSprite;
	[NonSerialized] bool mPressed;

	UISprite TargetSprite => (tweenTarget != null ? tweenTarget : gameObject).GetComponent<UISprite>();

	void Awake()
	{
		UISprite s = TargetSprite;
		if (string.IsNullOrEmpty(normalSprite) && s != null) normalSprite = s.spriteName;
		if (!isEnabled) ShowState();
	}

	/// <summary>Whether the button reacts: the component is enabled and its collider (if any) is on.</summary>
	public bool isEnabled
	{
		get { if (!enabled) return false; Collider col = GetComponent<Collider>(); return col == null || col.enabled; }
		set
		{
			if (isEnabled == value) return;
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value; else enabled = value;
			mPressed = false;
			ShowState();
		}
	}

	void ShowState()
	{
		UISprite s = TargetSprite;
		if (s == null) return;
		string name = !isEnabled ? disabledSprite : (mPressed ? pressedSprite : normalSprite);
		if (string.IsNullOrEmpty(name)) name = normalSprite;
		if (!string.IsNullOrEmpty(name)) s.spriteName = name;
	}

	void OnPress(bool pressed)
	{
		if (!isEnabled) return;
		mPressed = pressed;
		ShowState();
	}

	void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void BoolDelegate(GameObject go, bool state);

	public BoolDelegate onPress;

	void OnPress(bool pressed) => onPress?.Invoke(gameObject, pressed);

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener l = go.GetComponent<UIEventListener>();
		return l != null ? l : go.AddComponent<UIEventListener>();
	}
}
