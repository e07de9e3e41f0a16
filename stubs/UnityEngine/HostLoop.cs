// Stand-in for the Unity player loop (Unity engine, not in the repo): the registry of live objects, the frame loop that
// calls Awake/OnEnable/Start/FixedUpdate/Update/LateUpdate/OnGUI/OnDisable/OnDestroy, coroutines, Invoke, destroys and scene loads.
// The host program drives it (HostLoop.Frame/Run) and supplies the scene and prefab builders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class HostLoop
	{
		public static Action<string> SceneBuilder;
		public static Func<string, GameObject> PrefabBuilder;
		public static string DataPath = DefaultDataPath();
		public static string ResourcesPath = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
		public static float FixedDeltaTime = 0.02f;
		public static event Action<string> SceneLoaded;
		public static IReadOnlyList<GameObject> SceneObjects => liveObjects.Where(g => !g.destroyed).ToList();

		internal static readonly List<GameObject> liveObjects = new();
		internal static readonly List<(Object obj, float at)> pendingDestroys = new();
		internal static readonly List<Coroutine> coroutines = new();
		internal static readonly List<Invocation> invokes = new();
		internal static int assetDepth, suspendLifecycle;
		internal static bool InAssetMode => assetDepth > 0;
		internal static string pendingScene;
		internal static AsyncOperation pendingSceneOp;
		internal static bool inFixed;
		static float fixedAccum;

		internal sealed class Invocation { public MonoBehaviour owner; public string method; public float at, rate; public int frame; }

		static string DefaultDataPath()
		{
			var e = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
			return string.IsNullOrEmpty(e) ? System.IO.Path.Combine(AppContext.BaseDirectory, "SaveData") : e;
		}

		// ---------- frame loop ----------
		public static void Run(float seconds, float deltaTime = 1f / 30f)
		{
			int n = Math.Max(1, (int)Math.Ceiling(seconds / deltaTime - 1e-4));
			for (int i = 0; i < n; i++) Frame(deltaTime);
		}

		public static void Frame(float deltaTime = 1f / 30f)
		{
			Time.BeginFrame(deltaTime);
			Input.BeginFrame();
			RunStarts();
			fixedAccum += Time.deltaTime;
			while (fixedAccum >= FixedDeltaTime - 1e-6f && FixedDeltaTime > 0)
			{
				fixedAccum -= FixedDeltaTime;
				inFixed = true;
				Time.fixedTime += FixedDeltaTime;
				try
				{
					Broadcast("FixedUpdate");
					try { Physics.Step(FixedDeltaTime); } catch (Exception e) { Debug.LogException(e); }
					RunCoroutines(2);
				}
				finally { inFixed = false; }
			}
			RunStarts();
			Broadcast("Update");
			RunInvokes();
			RunCoroutines(0);
			Broadcast("LateUpdate");
			// OnGUI is broadcast once per frame here, while Unity calls it at least twice per
			// frame, once for layout and once for repaint, plus once per input event.
			GUI.BeginPass(); Broadcast("OnGUI"); GUI.EndPass();
			RunCoroutines(1);
			RunDestroys();
			if (pendingScene != null) DoLoadScene();
			Input.EndFrame();
		}

		public static void Reset()
		{
			pendingScene = null; pendingSceneOp = null;
			foreach (var g in liveObjects.ToList()) if (!g.destroyed && g.transform.parent0 == null) DestroyGameObject(g);
			liveObjects.Clear(); pendingDestroys.Clear(); coroutines.Clear(); invokes.Clear();
			assetDepth = 0; suspendLifecycle = 0; fixedAccum = 0; inFixed = false;
			Resources.ClearCache();
			Time.ResetClock();
			Input.ResetState();
			SceneManagement.SceneManager.activeName = "";
			PlayerPrefs.Unload();
		}

		// ---------- reflection messages ----------
		static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new();
		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			var key = (type, name, argCount);
			lock (methodCache)
			{
				if (methodCache.TryGetValue(key, out var m)) return m;
				for (var t = type; m == null && t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				{
					var ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(x => x.Name == name && !x.IsGenericMethodDefinition).ToList();
					m = ms.FirstOrDefault(x => x.GetParameters().Length == argCount) ?? ms.FirstOrDefault(x => x.GetParameters().Length <= 1);
				}
				return methodCache[key] = m;
			}
		}

		/// <summary>Calls a message method by name on a component; false if it has none. Exceptions are logged.</summary>
		internal static bool Call(Component c, string name, object arg = null, bool withArg = false)
		{
			var m = FindMethod(c.GetType(), name, withArg && arg != null ? 1 : 0);
			if (m == null) return false;
			var ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				var pt = ps[0].ParameterType;
				object a = arg;
				if (a == null && pt.IsValueType) a = Activator.CreateInstance(pt);
				else if (a != null && !pt.IsInstanceOfType(a))
				{
					try { a = Convert.ChangeType(a, pt); }
					catch { Debug.LogError("Failed to call function " + name + " of class " + c.GetType().Name + ": parameter type mismatch"); return true; }
				}
				args = new[] { a };
			}
			try
			{
				var r = m.Invoke(c, args);
				// Any message method that returns IEnumerator is run as a coroutine here, Update
				// included, whereas Unity rejects an Update that is a coroutine with an error.
				if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e, null);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, c); }
			catch (Exception e) { Debug.LogException(e, c); }
			return true;
		}

		static readonly Dictionary<(Type, string), bool> hasCache = new();
		static bool Has(Type t, string name)
		{
			lock (hasCache)
			{
				if (!hasCache.TryGetValue((t, name), out var h)) hasCache[(t, name)] = h = FindMethod(t, name, 0) != null;
				return h;
			}
		}

		static void Broadcast(string msg)
		{
			foreach (var g in liveObjects.ToList())
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				foreach (var c in g.components.ToList())
					if (!c.destroyed && c.started && c.IsEnabled && c.go == g && g.activeInHierarchy && Has(c.GetType(), msg)) Call(c, msg);
			}
		}

		static void RunStarts()
		{
			for (int guard = 0; guard < 10; guard++)
			{
				var todo = new List<Component>();
				foreach (var g in liveObjects.ToList())
					if (!g.destroyed && g.activeInHierarchy)
						foreach (var c in g.components)
							if (!c.started && c.awoken && !c.destroyed && c.IsEnabled) todo.Add(c);
				if (todo.Count == 0) return;
				foreach (var c in todo)
				{
					if (c.started || c.destroyed || !c.IsEnabled || !c.go.activeInHierarchy) continue;
					c.started = true;
					if (Has(c.GetType(), "Start")) Call(c, "Start");
				}
			}
		}

		// ---------- activation ----------
		internal static void OnComponentAdded(Component c)
		{
			if (suspendLifecycle > 0 || !c.go.IsLive || !c.go.activeInHierarchy) return;
			Awaken(c);
		}

		static void Awaken(Component c)
		{
			if (c.destroyed) return;
			if (!c.awoken) { c.awoken = true; if (Has(c.GetType(), "Awake")) Call(c, "Awake"); }
			if (!c.destroyed && c.IsEnabled && !c.enableNotified && c.go.activeInHierarchy)
			{
				c.enableNotified = true;
				if (Has(c.GetType(), "OnEnable")) Call(c, "OnEnable");
			}
		}

		/// <summary>Awake/OnEnable for freshly instantiated objects (parents before children).</summary>
		internal static void Activate(List<GameObject> gos)
		{
			foreach (var g in gos)
				if (g.IsLive && g.activeInHierarchy)
					foreach (var c in g.components.ToList()) Awaken(c);
		}

		internal static void HierarchyActiveChanged(GameObject root, bool nowActive)
		{
			if (!root.IsLive || suspendLifecycle > 0) return;
			foreach (var g in Subtree(root).ToList())
			{
				if (g != root && !g.activeSelf0) continue;
				if (g.activeInHierarchy != nowActive) continue;
				foreach (var c in g.components.ToList())
				{
					if (nowActive) Awaken(c);
					else
					{
						if (c.enableNotified) { c.enableNotified = false; if (Has(c.GetType(), "OnDisable")) Call(c, "OnDisable"); }
						if (c is MonoBehaviour mb) StopCoroutines(mb, _ => true);
					}
				}
			}
		}

		static IEnumerable<GameObject> Subtree(GameObject g)
		{
			yield return g;
			foreach (var ch in g.transform.children.ToList())
				foreach (var x in Subtree(ch.gameObject)) yield return x;
		}

		// ---------- destruction ----------
		internal static void DestroyGameObject(GameObject g)
		{
			if (g.destroyed) return;
			// As in Unity, the whole hierarchy is still there while its OnDisable/OnDestroy messages run.
			var all = Subtree(g).ToList();
			foreach (var x in all) foreach (var c in x.components.ToList()) if (!(c is Transform)) EndComponent(c);
			foreach (var x in all)
			{
				if (x.destroyed) continue;
				foreach (var c in x.components.ToList()) if (!(c is Transform)) DestroyComponent(c);
				x.transform.destroyed = true;
				x.destroyed = true;
				liveObjects.Remove(x);
			}
			g.transform.parent0?.children.Remove(g.transform);
		}

		static void EndComponent(Component c)
		{
			if (c.destroyed || c.ended) return;
			c.ended = true;
			if (c.enableNotified) { c.enableNotified = false; if (Has(c.GetType(), "OnDisable")) Call(c, "OnDisable"); }
			if (c.awoken && Has(c.GetType(), "OnDestroy")) Call(c, "OnDestroy");
		}

		internal static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			// Destroying a Transform here destroys its whole game object, whereas Unity refuses to
			// destroy a Transform and logs an error asking for the game object to be destroyed
			// instead.
			if (c is Transform) { DestroyGameObject(c.go); return; }
			EndComponent(c);
			c.destroyed = true;
			c.go?.components.Remove(c);
			if (c is MonoBehaviour mb) { StopCoroutines(mb, _ => true); invokes.RemoveAll(i => i.owner == mb); }
		}

		static void RunDestroys()
		{
			var due = pendingDestroys.Where(p => p.at <= Time.time + 1e-5f).ToList();
			pendingDestroys.RemoveAll(p => p.at <= Time.time + 1e-5f);
			foreach (var (obj, _) in due) if (!obj.destroyed) obj.DestroyNow();
		}

		// ---------- scenes ----------
		internal static void DoLoadScene()
		{
			var name = pendingScene; var op = pendingSceneOp;
			pendingScene = null; pendingSceneOp = null;
			foreach (var g in liveObjects.ToList())
				if (!g.destroyed && g.transform.parent0 == null && !g.dontDestroy) DestroyGameObject(g);
			pendingDestroys.RemoveAll(p => p.obj.destroyed);
			SceneManagement.SceneManager.activeName = name;
			Time.timeSinceLevelLoad = 0;
			try { SceneBuilder?.Invoke(name); } catch (Exception e) { Debug.LogException(e); }
			op?.Complete();
			SceneLoaded?.Invoke(name);
		}

		// ---------- assets ----------
		internal static GameObject BuildPrefab(string path)
		{
			if (PrefabBuilder == null) return null;
			assetDepth++;
			try { return PrefabBuilder(path); }
			catch (Exception e) { Debug.LogException(e); return null; }
			finally { assetDepth--; }
		}

		// ---------- coroutines ----------
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
			if (owner.go == null || !owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			c.stack.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (var c in coroutines.ToList()) if (c.owner == owner && !c.done && which(c)) { c.done = true; coroutines.Remove(c); }
		}

		static void Step(Coroutine c)
		{
			c.wait = null;
			while (!c.done)
			{
				var top = c.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e, c.owner); Finish(c); return; }
				if (c.done) return;
				if (!moved) { c.stack.Pop(); if (c.stack.Count == 0) { Finish(c); return; } continue; }
				var y = top.Current;
				if (y is IEnumerator ie && !(y is IYieldWait)) { c.stack.Push(ie); continue; }
				c.wait = y;
				c.yieldFrame = Time.frameCount;
				if (y is WaitForSeconds w) c.until = Time.time + w.seconds;
				return;
			}
		}
		static void Finish(Coroutine c) { c.done = true; coroutines.Remove(c); }

		// phase 0 = after Update, 1 = end of frame, 2 = after a fixed step
		static void RunCoroutines(int phase)
		{
			foreach (var c in coroutines.ToList())
			{
				if (c.done) continue;
				if (c.owner.destroyed || c.owner.go == null || c.owner.go.destroyed) { Finish(c); continue; }
				if (!c.owner.go.activeInHierarchy) continue;
				bool ready = c.wait switch
				{
					WaitForEndOfFrame => phase == 1,
					WaitForFixedUpdate => phase == 2,
					WaitForSeconds => phase == 0 && Time.frameCount > c.yieldFrame && Time.time >= c.until - 1e-5f,
					Coroutine other => phase == 0 && other.done,
					IYieldWait yw => phase == 0 && !yw.KeepWaiting,
					_ => phase == 0 && Time.frameCount > c.yieldFrame,
				};
				if (ready) Step(c);
			}
		}

		// ---------- Invoke ----------
		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
		{
			if (FindMethod(owner.GetType(), method, 0) == null) { Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called."); return; }
			invokes.Add(new Invocation { owner = owner, method = method, at = Time.time + time, rate = rate, frame = Time.frameCount });
		}

		static void RunInvokes()
		{
			foreach (var i in invokes.ToList())
			{
				if (!invokes.Contains(i)) continue;
				if (i.owner.destroyed) { invokes.Remove(i); continue; }
				if (Time.frameCount <= i.frame || Time.time < i.at - 1e-5f) continue;
				if (i.rate > 0) { i.at += i.rate; i.frame = Time.frameCount; } else invokes.Remove(i);
				Call(i.owner, i.method);
			}
		}
	}

	public static class Time
	{
		static float dt;
		/// <summary>
		/// During FixedUpdate Unity's Time.time returns fixedTime; here time keeps the frame's
		/// value, because only deltaTime checks HostLoop.inFixed.
		/// </summary>
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float fixedTime { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static float deltaTime => HostLoop.inFixed ? HostLoop.FixedDeltaTime : dt;
		public static float unscaledDeltaTime { get; private set; }
		public static float fixedDeltaTime { get => HostLoop.FixedDeltaTime; set => HostLoop.FixedDeltaTime = value; }
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		public static float realtimeSinceStartup { get; private set; }

		internal static void BeginFrame(float delta)
		{
			unscaledDeltaTime = delta;
			dt = Math.Min(delta, maximumDeltaTime) * timeScale;
			// realtimeSinceStartup advances only by the delta the host passes to each frame,
			// unlike Unity, where it reads the real clock and changes even within a frame.
			time += dt; unscaledTime += delta; timeSinceLevelLoad += dt; realtimeSinceStartup += delta;
			frameCount++;
		}
		internal static void ResetClock()
		{
			dt = 0; time = unscaledTime = fixedTime = timeSinceLevelLoad = realtimeSinceStartup = unscaledDeltaTime = 0;
			frameCount = 0; timeScale = 1f;
		}
	}
}
