// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity engine, not in the repo): component passthroughs,
// enabled -> OnEnable/OnDisable, coroutines, Invoke by method name.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, started, enableNotified;
		public GameObject gameObject => go;
		public Transform transform => go?.transform;
		public string tag { get => go.tag; set => go.tag = value; }
		internal override string GetName() => go != null ? go.objName : objName;
		internal override void SetName(string v) { if (go != null) go.objName = v; else objName = v; }
		internal virtual bool IsEnabled => true;

		public Component GetComponent(Type type) => go.GetComponent(type);
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(string type) => go.GetComponent(type);
		public bool TryGetComponent<T>(out T component) => go.TryGetComponent(out component);
		public Component[] GetComponents(Type type) => go.GetComponents(type);
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public void GetComponents<T>(List<T> results) => go.GetComponents(results);
		public Component GetComponentInChildren(Type t, bool includeInactive = false) => go.GetComponentInChildren(t, includeInactive);
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) => go.GetComponentsInChildren(t, includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) => go.GetComponentsInChildren(includeInactive, result);
		public void GetComponentsInChildren<T>(List<T> result) => go.GetComponentsInChildren(false, result);
		public Component GetComponentInParent(Type t, bool includeInactive = false) => go.GetComponentInParent(t, includeInactive);
		public T GetComponentInParent<T>(bool includeInactive = false) => go.GetComponentInParent<T>(includeInactive);
		public T[] GetComponentsInParent<T>(bool includeInactive = false) => go.GetComponentsInParent<T>(includeInactive);
		public Component[] GetComponentsInParent(Type t, bool includeInactive = false) => go.GetComponentsInParent(t, includeInactive);
		public bool CompareTag(string tag) => go.tag == tag;

		public void SendMessage(string methodName) => go.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
		public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
		public void BroadcastMessage(string methodName) => go.BroadcastMessage(methodName);
		public void BroadcastMessage(string methodName, object parameter) => go.BroadcastMessage(methodName, parameter);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => go.BroadcastMessage(methodName, options);
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => go.BroadcastMessage(methodName, parameter, options);
		public void SendMessageUpwards(string methodName) => go.SendMessageUpwards(methodName);
		public void SendMessageUpwards(string methodName, object value) => go.SendMessageUpwards(methodName, value);
		public void SendMessageUpwards(string methodName, SendMessageOptions options) => go.SendMessageUpwards(methodName, options);
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) => go.SendMessageUpwards(methodName, value, options);

		internal override void DestroyNow() => HostLoop.DestroyComponent(this);
	}

	public class Behaviour : Component
	{
		internal bool enabled0 = true;
		internal override bool IsEnabled => enabled0;
		public bool enabled
		{
			get => enabled0;
			set
			{
				if (enabled0 == value) return;
				enabled0 = value;
				if (go == null || !go.IsLive || !go.activeInHierarchy || !awoken) return;
				if (value && !enableNotified) { enableNotified = true; HostLoop.Call(this, "OnEnable"); }
				else if (!value && enableNotified) { enableNotified = false; HostLoop.Call(this, "OnDisable"); }
			}
		}
		public bool isActiveAndEnabled => enabled0 && go != null && go.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout { get; set; } = true;
		public static void print(object message) => Debug.Log(message);

		public Coroutine StartCoroutine(IEnumerator routine) => HostLoop.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = HostLoop.FindMethod(GetType(), methodName, value != null ? 1 : 0);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			// As in Unity, a method that is no coroutine is simply run.
			var result = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
			return result is IEnumerator routine ? HostLoop.StartCoroutine(this, routine, methodName) : null;
		}
		public Coroutine StartCoroutine_Auto(IEnumerator routine) => StartCoroutine(routine);
		public void StopCoroutine(IEnumerator routine) => HostLoop.StopCoroutines(this, c => c.routine == routine);
		public void StopCoroutine(Coroutine routine) => HostLoop.StopCoroutines(this, c => c == routine);
		public void StopCoroutine(string methodName) => HostLoop.StopCoroutines(this, c => c.methodName == methodName);
		public void StopAllCoroutines() => HostLoop.StopCoroutines(this, c => true);

		public void Invoke(string methodName, float time) => HostLoop.AddInvoke(this, methodName, time, -1f);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => HostLoop.AddInvoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => HostLoop.invokes.RemoveAll(i => i.owner == this);
		public void CancelInvoke(string methodName) => HostLoop.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
		public bool IsInvoking() => HostLoop.invokes.Exists(i => i.owner == this);
		public bool IsInvoking(string methodName) => HostLoop.invokes.Exists(i => i.owner == this && i.method == methodName);
	}

	// ---- yield instructions ----
	/// <summary>Anything yielded from a coroutine that keeps it waiting while KeepWaiting is true (WWW, AsyncOperation ...).</summary>
	public interface IYieldWait { bool KeepWaiting { get; } }

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new();
		internal object wait;
		internal int yieldFrame;
		internal float until;
		internal bool done;
	}
	public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}
	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float end;
		public WaitForSecondsRealtime(float time) { end = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting => Time.realtimeSinceStartup < end;
	}
	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> pred;
		public WaitUntil(Func<bool> predicate) { pred = predicate; }
		public override bool keepWaiting => !pred();
	}
	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> pred;
		public WaitWhile(Func<bool> predicate) { pred = predicate; }
		public override bool keepWaiting => pred();
	}
	public class AsyncOperation : YieldInstruction, IYieldWait
	{
		internal bool done;
		public bool isDone => done;
		public float progress => done ? 1f : 0f;
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }
		public event Action<AsyncOperation> completed;
		internal void Complete() { done = true; completed?.Invoke(this); }
		bool IYieldWait.KeepWaiting => !done;
	}
}
