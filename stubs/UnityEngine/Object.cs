// Stand-in for UnityEngine.Object (Unity engine, not in the repo): names, instance ids, fake null once destroyed,
// Instantiate (deep copy of a GameObject hierarchy with re-pointed references), Destroy, DontDestroyOnLoad, FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		internal readonly int instanceId = ++nextId;
		internal bool destroyed;
		internal string objName = "";

		/// <summary>
		/// A destroyed object still gives its name here, while Unity throws a
		/// MissingReferenceException when a destroyed object's name is read.
		/// </summary>
		public string name { get => GetName(); set => SetName(value); }
		internal virtual string GetName() => objName;
		internal virtual void SetName(string v) => objName = v;
		public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";
		public override bool Equals(object o) => o is Object other ? this == other : (o == null && destroyed);
		public override int GetHashCode() => instanceId;

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);

		// ---- Instantiate ----
		public static Object Instantiate(Object original) => Clone(original, null, false, default, default, false);
		public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false, default, default, false);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, true, position, rotation, false);
		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);

		static Object Clone(Object original, Transform parent, bool placed, Vector3 pos, Quaternion rot, bool worldStays)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				var copy = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(original.GetType());
				var map0 = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [original] = copy };
				CopyFields(original, copy, map0, true);
				copy.objName = original.objName + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var newGos = new List<GameObject>();
			GameObject root;
			HostLoop.suspendLifecycle++;
			try
			{
				root = CloneGo(srcGo, null, map, newGos);
				root.objName = srcGo.objName + "(Clone)";
				foreach (var kv in map.ToList())
					if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, map, false);
				if (parent != null) root.transform.SetParent(parent, worldStays);
				if (placed) { root.transform.position = pos; root.transform.rotation = rot; }
			}
			finally { HostLoop.suspendLifecycle--; }
			if (!HostLoop.InAssetMode) HostLoop.Activate(newGos);
			return original is GameObject ? root : (Object)map[original];
		}

		static GameObject CloneGo(GameObject src, Transform parent, Dictionary<object, object> map, List<GameObject> made)
		{
			var go = new GameObject(src.objName);
			made.Add(go);
			map[src] = go;
			go.activeSelf0 = src.activeSelf0; go.tag = src.tag; go.layer = src.layer;
			var st = src.transform;
			if (st is RectTransform && !(go.transform is RectTransform)) go.ReplaceTransform(typeof(RectTransform));
			var t = go.transform;
			map[st] = t;
			if (st is RectTransform srt) CopyFields(srt, t, map, true);
			if (parent != null) t.SetParent(parent, false);
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			foreach (var c in src.components)
				if (!(c is Transform)) { var nc = go.AddComponentRaw(c.GetType()); map[c] = nc; if (c is Behaviour b) ((Behaviour)nc).enabled0 = b.enabled0; }
			foreach (var ch in st.children.ToList()) CloneGo(ch.gameObject, t, map, made);
			return go;
		}

		static readonly Dictionary<(Type, bool), FieldInfo[]> fieldCache = new();
		static FieldInfo[] CopyableFields(Type t, bool all)
		{
			lock (fieldCache)
			{
				if (fieldCache.TryGetValue((t, all), out var fs)) return fs;
				var list = new List<FieldInfo>();
				for (var ty = t; ty != null && ty != typeof(object) && ty != typeof(Object) && ty != typeof(Component) && ty != typeof(Behaviour) && ty != typeof(MonoBehaviour) && ty != typeof(Transform); ty = ty.BaseType)
					foreach (var f in ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
						bool own = ty.Assembly == typeof(Object).Assembly;
						if (own || all || ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && Serializable(f.FieldType))) list.Add(f);
					}
				return fieldCache[(t, all)] = list.ToArray();
			}
		}

		// The field types Unity serializes (others keep the value their initializer gives the copy).
		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) return false;
			return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Assembly == typeof(Object).Assembly);
		}

		// Copies serialized fields (Unity copies public and [SerializeField] fields; stand-in types copy all their fields).
		internal static void CopyFields(object src, object dst, Dictionary<object, object> map, bool all)
		{
			foreach (var f in CopyableFields(src.GetType(), all)) f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null || depth > 20) return v;
			var t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (v is Object) return map.TryGetValue(v, out var m) ? m : v;
			// In this copy, two fields that shared one [Serializable] object still point at one
			// shared copy, and a null field stays null. Unity's serializer gives each field its
			// own copy and fills a null field with a new instance.
			if (map.TryGetValue(v, out var done)) return done;
			if (v is Array arr && arr.Rank == 1)
			{
				var na = Array.CreateInstance(t.GetElementType(), arr.Length);
				map[v] = na;
				for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				map[v] = nl;
				foreach (var e in (IList)v) nl.Add(CopyValue(e, map, depth + 1));
				return nl;
			}
			if (t.IsValueType) return v;
			if (t.IsDefined(typeof(SerializableAttribute), false) && t.IsClass && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null && !(v is IEnumerable))
			{
				var n = Activator.CreateInstance(t);
				map[v] = n;
				CopyFields(v, n, map, false);
				return n;
			}
			return v;
		}

		// ---- Destroy ----
		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
			HostLoop.pendingDestroys.Add((obj, Time.time + t));
		}
		public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
		/// <summary>
		/// allowDestroyingAssets is ignored here, so any object is destroyed at once. Unity refuses
		/// to destroy an asset unless that argument is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { if (!IsNull(obj)) obj.DestroyNow(); }

		internal virtual void DestroyNow() { destroyed = true; }

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			// A child object marks the root of its hierarchy here, with no message. Unity warns
			// that DontDestroyOnLoad only works for root GameObjects or components on them.
			go.transform.root.gameObject.dontDestroy = true;
		}

		// ---- Find ----
		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object[] FindObjectsOfType(Type type)
		{
			var res = new List<Object>();
			foreach (var go in HostLoop.liveObjects.ToList())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) res.Add(go);
				foreach (var c in go.components)
					if (type.IsInstanceOfType(c) && !c.destroyed) res.Add(c);
			}
			return res.ToArray();
		}
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
	}
}
