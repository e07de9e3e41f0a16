// Stand-in for NGUI's widget classes (UIRect, UIWidget, UILabel, UISprite, UITexture, UIPanel, UIRoot; NGUI plug-in,
// not in the repo). Nothing is drawn: widgets keep their state (text, colour, alpha, size, depth, sprite, texture).
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }

	/// <summary>Nearest UIRect above this one in the hierarchy (widget containers and panels).</summary>
	public UIRect parent
	{
		get
		{
			for (Transform t = transform.parent; t != null; t = t.parent)
			{
				UIRect r = t.GetComponent<UIRect>();
				if (r != null) return r;
			}
			return null;
		}
	}

	/// <summary>Alpha as seen on screen: own alpha times every enclosing rect's alpha.</summary>
	public virtual float finalAlpha { get { UIRect p = parent; return p != null ? alpha * p.finalAlpha : alpha; } }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;

	public virtual Color color { get => mColor; set => mColor = value; }
	public override float alpha { get => mColor.a; set { Color c = mColor; c.a = value; color = c; } }
	public virtual int width { get => mWidth; set => mWidth = Mathf.Max(2, value); }
	public virtual int height { get => mHeight; set => mHeight = Mathf.Max(2, value); }

	/// <summary>Offset of the pivot inside the rectangle: (0,0) bottom-left .. (1,1) top-right.</summary>
	public Vector2 pivotOffset => PivotOffset(mPivot);

	public static Vector2 PivotOffset(Pivot p)
	{
		int i = (int)p;
		return new Vector2((i % 3) * 0.5f, 1f - (i / 3) * 0.5f);
	}

	/// <summary>Corners in the widget's local space: bottom-left, top-left, top-right, bottom-right.</summary>
	public Vector3[] localCorners
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * mWidth, y0 = -po.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
			return new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
		}
	}
}

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }
	public enum Effect { None, Shadow, Outline, Outline8 }

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	public int spacingY;
	public Overflow overflowMethod = Overflow.ShrinkContent;
	public Effect effectStyle = Effect.None;

	public string text { get => mText; set => mText = value ?? ""; }
	/// <summary>Height of one printed line: font size plus line spacing.</summary>
	public float lineHeight => mFontSize + spacingY;

	/// <summary>
	/// Host helper (not NGUI): the labels a player can see now, in scene order: live, active in hierarchy, enabled,
	/// with non-empty text and, unless includeTransparent, a finalAlpha above zero.
	/// </summary>
	public static List<UILabel> VisibleLabels(bool includeTransparent = false)
	{
		var list = new List<UILabel>();
		foreach (GameObject go in HostLoop.SceneObjects)
		{
			if (go == null || !go.activeInHierarchy) continue;
			foreach (UILabel l in go.GetComponents<UILabel>())
				if (l.enabled && !string.IsNullOrEmpty(l.text) && (includeTransparent || l.finalAlpha > 0.001f)) list.Add(l);
		}
		return list;
	}
}

public class UISprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }

	[SerializeField] string mSpriteName;
	[SerializeField] float mFillAmount = 1f;
	public Type type = Type.Simple;

	public string spriteName { get => mSpriteName; set => mSpriteName = value; }
	public float fillAmount { get => mFillAmount; set => mFillAmount = Mathf.Clamp01(value); }
}

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;
	[SerializeField] Material mMat;

	public Texture mainTexture { get => mTexture != null ? mTexture : (mMat != null ? mMat.mainTexture : null); set => mTexture = value; }
	public Material material { get => mMat; set => mMat = value; }
}

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] Vector2 mClipOffset;
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);

	public override float alpha { get => mAlpha; set => mAlpha = Mathf.Clamp01(value); }
	public Vector2 clipOffset { get => mClipOffset; set => mClipOffset = value; }
	/// <summary>Clip rectangle: x,y centre and z,w size, in the panel's local space before clipOffset.</summary>
	public Vector4 baseClipRegion { get => mClipRange; set => mClipRange = value; }
}

public class UIRoot : MonoBehaviour
{
	public enum Scaling { Flexible, Constrained, ConstrainedOnMobiles }

	public Scaling scalingStyle = Scaling.Flexible;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	/// <summary>The virtual screen height that UI units are measured in.</summary>
	public int activeHeight => scalingStyle == Scaling.Flexible ? Mathf.Clamp(Screen.height, minimumHeight, maximumHeight) : manualHeight;

	/// <summary>UI units per screen pixel.</summary>
	public float pixelSizeAdjustment => Screen.height > 0 ? (float)activeHeight / Screen.height : 1f;

	public static float GetPixelSizeAdjustment(GameObject go)
	{
		UIRoot root = go != null ? go.GetComponentInParent<UIRoot>(true) : null;
		return root != null ? root.pixelSizeAdjustment : 1f;
	}
}
