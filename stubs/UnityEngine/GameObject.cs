// Stand-in for UnityEngine.GameObject (Unity engine, not in the repo): component list, activation (Awake/OnEnable/OnDisable),
// Find by name/path/tag, and SendMessage/BroadcastMessage/SendMessageUpwards by reflection.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new();
		internal bool activeSelf0 = true, isAsset, dontDestroy;
		Transform t;
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool isStatic { get; set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			objName = name;
			isAsset = HostLoop.InAssetMode;
			t = (Transform)AddComponentRaw(typeof(Transform));
			if (!isAsset) HostLoop.liveObjects.Add(this);
		}
		public GameObject(string name, params Type[] components) : this(name) { foreach (var c in components) AddComponent(c); }

		public Transform transform => t;
		public GameObject gameObject => this;
		public bool activeSelf => activeSelf0;
		public bool activeInHierarchy => activeSelf0 && !destroyed && (t.parent0 == null || t.parent0.gameObject.activeInHierarchy);
		internal bool IsLive => !isAsset && !destroyed;

		public void SetActive(bool value)
		{
			if (activeSelf0 == value) return;
			bool was = activeInHierarchy;
			activeSelf0 = value;
			if (was != activeInHierarchy) HostLoop.HierarchyActiveChanged(this, !was);
		}
		[Obsolete] public bool active { get => activeInHierarchy; set => SetActive(value); }

		internal void ReplaceTransform(Type rectType)
		{
			var old = t;
			var nt = (Transform)Activator.CreateInstance(rectType, true);
			nt.go = this;
			nt.CopyFrom(old);
			components[components.IndexOf(old)] = nt;
			t = nt;
			old.destroyed = true;
		}

		internal Component AddComponentRaw(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			return c;
		}

		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return t;
			if (typeof(Transform).IsAssignableFrom(type)) { if (!type.IsInstanceOfType(t)) ReplaceTransform(type); return t; }
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var rt in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (rt != null && GetComponent(rt) == null) AddComponent(rt);
			var c = AddComponentRaw(type);
			HostLoop.OnComponentAdded(c);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		// ---- GetComponent family ----
		public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c));
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type || c.GetType().FullName == type);
		public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
		public Component[] GetComponents(Type type) => components.Where(type.IsInstanceOfType).ToArray();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(components.OfType<T>()); }

		internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (var ch in t.children.ToList())
				foreach (var g in ch.gameObject.SelfAndDescendants(includeInactive)) yield return g;
		}
		internal IEnumerable<GameObject> SelfAndAncestors(bool includeInactive)
		{
			for (var x = t; x != null; x = x.parent0)
				if (includeInactive || x.gameObject.activeInHierarchy) yield return x.gameObject;
		}
		public Component GetComponentInChildren(Type type, bool includeInactive = false) => SelfAndDescendants(includeInactive).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
		public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => SelfAndDescendants(includeInactive).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => SelfAndDescendants(includeInactive).SelectMany(g => g.components).OfType<T>().ToArray();
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
		public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
		public Component GetComponentInParent(Type type, bool includeInactive = false) => SelfAndAncestors(includeInactive).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
		public T GetComponentInParent<T>(bool includeInactive = false) => (T)(object)GetComponentInParent(typeof(T), includeInactive);
		public T[] GetComponentsInParent<T>(bool includeInactive = false) => SelfAndAncestors(includeInactive).SelectMany(g => g.components).OfType<T>().ToArray();
		public Component[] GetComponentsInParent(Type type, bool includeInactive = false) => SelfAndAncestors(includeInactive).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();

		public bool CompareTag(string tag) => this.tag == tag;

		// ---- messages ----
		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => Send(new[] { this }, methodName, value, options);
		public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => Send(SelfAndDescendants(false).ToList(), methodName, parameter, options);
		public void SendMessageUpwards(string methodName) => SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessageUpwards(string methodName, object value) => SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessageUpwards(string methodName, SendMessageOptions options) => SendMessageUpwards(methodName, null, options);
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) => Send(SelfAndAncestors(false).ToList(), methodName, value, options);

		void Send(IList<GameObject> gos, string method, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (var g in gos)
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				foreach (var c in g.components.ToList())
					if (!c.destroyed && HostLoop.Call(c, method, value, true)) received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}

		// ---- static finds ----
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			var live = HostLoop.liveObjects.Where(g => !g.destroyed && g.activeInHierarchy).ToList();
			if (!name.Contains('/')) return live.FirstOrDefault(g => g.objName == name);
			bool rooted = name.StartsWith("/");
			var parts = name.Trim('/').Split('/', 2);
			foreach (var g in live)
			{
				if (g.objName != parts[0] || (rooted && g.t.parent0 != null)) continue;
				if (parts.Length == 1) return g;
				var f = g.t.Find(parts[1]);
				if (f != null && f.gameObject.activeInHierarchy) return f.gameObject;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		public static GameObject[] FindGameObjectsWithTag(string tag) => HostLoop.liveObjects.Where(g => !g.destroyed && g.activeInHierarchy && g.tag == tag).ToArray();

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			var go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			if (type == PrimitiveType.Sphere) go.AddComponent<SphereCollider>(); else go.AddComponent<BoxCollider>();
			return go;
		}

		internal override void DestroyNow() => HostLoop.DestroyGameObject(this);
	}
}
