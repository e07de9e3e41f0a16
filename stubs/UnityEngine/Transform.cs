// Stand-in for UnityEngine.Transform and RectTransform (Unity engine, not in the repo): parent/children hierarchy with
// local and world position, rotation and scale, Find by child path.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World = 0, Self = 1 }

	public class Transform : Component, IEnumerable
	{
		internal Transform parent0;
		internal readonly List<Transform> children = new();
		Vector3 lp = Vector3.zero, ls = Vector3.one;
		Quaternion lr = Quaternion.identity;
		/// <summary>
		/// Set only by this transform's own local setters, so moving an ancestor leaves a child's
		/// flag unchanged, whereas Unity also sets it on the children.
		/// </summary>
		public bool hasChanged { get; set; }

		internal void CopyFrom(Transform o)
		{
			lp = o.lp; lr = o.lr; ls = o.ls; parent0 = o.parent0;
			if (parent0 != null) parent0.children[parent0.children.IndexOf(o)] = this;
			children.AddRange(o.children);
			foreach (var c in children) c.parent0 = this;
		}

		public Vector3 localPosition { get => lp; set { lp = value; hasChanged = true; } }
		public Quaternion localRotation { get => lr; set { lr = value; hasChanged = true; } }
		public Vector3 localScale { get => ls; set { ls = value; hasChanged = true; } }
		public Vector3 position
		{
			get => parent0 == null ? lp : parent0.TransformPoint(lp);
			set => localPosition = parent0 == null ? value : parent0.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => parent0 == null ? lr : parent0.rotation * lr;
			set => localRotation = parent0 == null ? value : Quaternion.Inverse(parent0.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => lr.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => parent0 == null ? ls : Vector3.Scale(parent0.lossyScale, ls);
		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
		public Matrix4x4 localToWorldMatrix => parent0 == null ? Matrix4x4.TRS(lp, lr, ls) : parent0.localToWorldMatrix * Matrix4x4.TRS(lp, lr, ls);
		public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

		public Vector3 TransformPoint(Vector3 p)
		{
			var v = lp + lr * Vector3.Scale(ls, p);
			return parent0 == null ? v : parent0.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var v = parent0 == null ? p : parent0.InverseTransformPoint(p);
			return Div(Quaternion.Inverse(lr) * (v - lp), ls);
		}
		public Vector3 TransformDirection(Vector3 d) => rotation * d;
		public Vector3 TransformVector(Vector3 v) => TransformPoint(v) - TransformPoint(Vector3.zero);
		static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

		// ---- hierarchy ----
		public Transform parent { get => parent0; set => SetParent(value, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == this || (p != null && p.IsChildOf(this))) { Debug.LogError("Cannot make a transform a child of itself or of its descendants."); return; }
			if (ReferenceEquals(p, parent0)) return;
			var wp = position; var wr = rotation; var ws = lossyScale;
			bool was = go.activeInHierarchy;
			parent0?.children.Remove(this);
			parent0 = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = wp; rotation = wr;
				localScale = p == null ? ws : Div(ws, p.lossyScale);
			}
			if (p != null) go.dontDestroy = false;
			if (was != go.activeInHierarchy) HostLoop.HierarchyActiveChanged(go, !was);
		}
		public Transform root { get { var t = this; while (t.parent0 != null) t = t.parent0; return t; } }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public Transform Find(string n)
		{
			var t = this;
			foreach (var part in n.Split('/'))
			{
				if (part.Length == 0) continue;
				t = part == ".." ? t.parent0 : t.children.Find(c => c.go.objName == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string n) => Find(n);
		public void DetachChildren() { foreach (var c in children.ToArray()) c.SetParent(null, true); }
		public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parent0) if (t == p) return true; return false; }
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		// ---- motion ----
		public void Translate(Vector3 t, Space relativeTo) => position += relativeTo == Space.World ? t : TransformDirection(t);
		public void Rotate(Vector3 euler, Space relativeTo = Space.Self)
		{
			var q = Quaternion.Euler(euler);
			if (relativeTo == Space.Self) localRotation = lr * q; else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(new Vector3(x, y, z), relativeTo);
		public void LookAt(Transform target) { if (target != null) LookAt(target.position, Vector3.up); }
		public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			var d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
		}
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100), pivot = new Vector2(0.5f, 0.5f);
		/// <summary>
		/// Taken as the x and y of localPosition with no offset from anchors or the parent's rect,
		/// unlike Unity, whose anchoredPosition is measured from the anchor reference point.
		/// </summary>
		public Vector2 anchoredPosition { get => new Vector2(localPosition.x, localPosition.y); set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
		/// <summary>
		/// Built from sizeDelta and pivot alone, so the size is always sizeDelta; in Unity
		/// sizeDelta is added to the distance between the anchors and equals the size only when the
		/// anchors coincide.
		/// </summary>
		public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
	}
}
