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
		internal bool awoken, started, enableNotified, ended;
		public GameObject gameObject => go;
		public Transform transform => go?.transform;
		internal override string GetName() => go != null ? go.objName : objName;
		internal override void SetName(string v) { if (go != null) go.objName = v; else objName = v; }
		internal virtual bool IsEnabled => true;

		public T GetComponent<T>() => go.GetComponent<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
		public T GetComponentInParent<T>(bool includeInactive = false) => go.GetComponentInParent<T>(includeInactive);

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
		public void StopCoroutine(IEnumerator routine) => HostLoop.StopCoroutines(this, c => c.routine == routine);
		public void StopCoroutine(string methodName) => HostLoop.StopCoroutines(this, c => c.methodName == methodName);
		public void StopAllCoroutines() => HostLoop.StopCoroutines(this, c => true);

		public void Invoke(string methodName, float time) => HostLoop.AddInvoke(this, methodName, time, -1f);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => HostLoop.AddInvoke(this, methodName, time, repeatRate);
		public void CancelInvoke(string methodName) => HostLoop.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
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
	public class AsyncOperation : YieldInstruction, IYieldWait
	{
		internal bool done;
		/// <summary>
		/// A handler added after Complete has run is never called in this stub. Unity calls a
		/// handler that is registered after completion straight away.
		/// </summary>
		public event Action<AsyncOperation> completed;
		internal void Complete() { done = true; completed?.Invoke(this); }
		bool IYieldWait.KeepWaiting => !done;
	}
}
