// Stand-in for UnityEngine.GameObject (Unity engine, not in the repo): component list, activation (Awake/OnEnable/OnDisable),
// Find by name/path, and SendMessage by reflection.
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
		/// <summary>
		/// Any string is accepted as a tag in this stub. Unity throws a UnityException when the tag
		/// is not defined.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			objName = name;
			isAsset = HostLoop.InAssetMode;
			t = (Transform)AddComponentRaw(typeof(Transform));
			if (!isAsset) HostLoop.liveObjects.Add(this);
		}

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
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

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
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => SelfAndDescendants(includeInactive).SelectMany(g => g.components).OfType<T>().ToArray();
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public Component GetComponentInParent(Type type, bool includeInactive = false) => SelfAndAncestors(includeInactive).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
		public T GetComponentInParent<T>(bool includeInactive = false) => (T)(object)GetComponentInParent(typeof(T), includeInactive);

		// ---- messages ----
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => Send(new[] { this }, methodName, value, options);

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

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			var go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			// Every type except Sphere gets a BoxCollider here. Unity gives a CapsuleCollider to
			// Capsule and Cylinder, and a MeshCollider to Plane and Quad.
			if (type == PrimitiveType.Sphere) go.AddComponent<SphereCollider>(); else go.AddComponent<BoxCollider>();
			return go;
		}

		internal override void DestroyNow() => HostLoop.DestroyGameObject(this);
	}
}
