// Stand-in for NGUI's UIScrollView, UIProgressBar and NGUITools (NGUI plug-in, not in the repo).
using System.Collections.Generic;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

	public Movement movement = Movement.Horizontal;
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;

	UIPanel mPanel;
	public UIPanel panel => mPanel != null ? mPanel : (mPanel = GetComponent<UIPanel>());

	/// <summary>Bounds of the active widgets below this object, in this object's local space (null if none).</summary>
	public Bounds? ContentBounds()
	{
		Bounds? b = null;
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled) continue;
			foreach (Vector3 c in w.localCorners)
			{
				Vector3 p = transform.InverseTransformPoint(w.transform.TransformPoint(c));
				if (b == null) b = new Bounds(p, Vector3.zero);
				else { Bounds bb = b.Value; bb.Encapsulate(p); b = bb; }
			}
		}
		return b;
	}

	/// <summary>Moves the content so that its contentPivot point lines up with the same point of the clip region.</summary>
	public void ResetPosition()
	{
		Bounds? content = ContentBounds();
		UIPanel p = panel;
		if (content == null || p == null) return;
		Vector4 r = p.baseClipRegion;
		Vector2 off = p.clipOffset;
		Vector2 po = UIWidget.PivotOffset(contentPivot);
		Bounds b = content.Value;
		float regionX = r.x + off.x - r.z * 0.5f + r.z * po.x, regionY = r.y + off.y - r.w * 0.5f + r.w * po.y;
		float contentX = b.min.x + b.size.x * po.x, contentY = b.min.y + b.size.y * po.y;
		Vector3 move = new Vector3(regionX - contentX, regionY - contentY, 0f);
		if (movement == Movement.Horizontal) move.y = 0f;
		else if (movement == Movement.Vertical) move.x = 0f;
		MoveRelative(move);
	}

	/// <summary>Scrolls the content by a local offset: the panel object moves and its clip region stays on screen.</summary>
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel p = panel;
		if (p != null) p.clipOffset -= new Vector2(relative.x, relative.y);
	}
}

public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	[SerializeField] float mValue = 1f;
	public UIWidget foregroundWidget;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	/// <summary>Progress 0..1; shown through the foreground widget (a filled sprite's fillAmount) when there is one.</summary>
	public float value
	{
		get => mValue;
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mValue) return;
			mValue = v;
			if (foregroundWidget is UISprite s && s.type == UISprite.Type.Filled) s.fillAmount = v;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = null; }
		}
	}
}

public static class NGUITools
{
	/// <summary>A copy of prefab placed at parent's origin (identity rotation, unit scale) on the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		if (parent != null)
		{
			Transform t = go.transform;
			t.SetParent(parent.transform, false);
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			SetLayer(go, parent.layer);
		}
		return go;
	}

	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		foreach (Transform child in go.transform) SetLayer(child.gameObject, layer);
	}
}
