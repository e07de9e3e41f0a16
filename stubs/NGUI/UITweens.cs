// Stand-in for NGUI's tweens (UITweener, TweenAlpha) and TypewriterEffect (NGUI plug-in, not in the repo): they are
// MonoBehaviours advanced in Update by the frame loop, set their values on the widget and fire onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
	public enum Style { Once, Loop, PingPong }

	/// <summary>The tween whose onFinished delegates are running.</summary>
	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public bool ignoreTimeScale = true;
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;
	float mDirection = 1f;
	bool mStarted;
	float mDelayLeft;

	/// <summary>Change of tweenFactor per second, signed by direction.</summary>
	public float amountPerDelta => (duration > 0f ? 1f / duration : 1000f) * mDirection;

	protected virtual void Start() { Update(); }

	protected virtual void Update()
	{
		float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!mStarted) { mStarted = true; mDelayLeft = delay; dt = 0f; }
		if (mDelayLeft > 0f) { mDelayLeft -= dt; if (mDelayLeft > 0f) return; dt = -mDelayLeft; mDelayLeft = 0f; }

		mFactor += amountPerDelta * dt;
		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
			else if (mFactor < 0f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f) { mFactor = 1f - (mFactor - Mathf.Floor(mFactor)); mDirection = -mDirection; }
			else if (mFactor < 0f) { mFactor = -mFactor; mFactor -= Mathf.Floor(mFactor); mDirection = -mDirection; }
		}

		if (style == Style.Once && (duration <= 0f || mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			if (current != this)
			{
				UITweener before = current;
				current = this;
				try { EventDelegate.Execute(onFinished); }
				finally { current = before; }
			}
		}
		else Sample(mFactor, false);
	}

	/// <summary>Applies the eased value of factor (0..1) to the target.</summary>
	public void Sample(float factor, bool isFinished)
	{
		float f = Mathf.Clamp01(factor);
		switch (method)
		{
			case Method.EaseIn: f = 1f - Mathf.Cos(f * Mathf.PI * 0.5f); break;
			case Method.EaseOut: f = Mathf.Sin(f * Mathf.PI * 0.5f); break;
			case Method.EaseInOut: f = 0.5f - 0.5f * Mathf.Cos(f * Mathf.PI); break;
			case Method.BounceIn: f = 1f - Bounce(1f - f); break;
			case Method.BounceOut: f = Bounce(f); break;
		}
		OnUpdate(f, isFinished);
	}

	// Falling ball: three rebounds of decreasing height, landing at 1.
	static float Bounce(float x)
	{
		const float k = 7.5625f;
		if (x < 1f / 2.75f) return k * x * x;
		if (x < 2f / 2.75f) { x -= 1.5f / 2.75f; return k * x * x + 0.75f; }
		if (x < 2.5f / 2.75f) { x -= 2.25f / 2.75f; return k * x * x + 0.9375f; }
		x -= 2.625f / 2.75f; return k * x * x + 0.984375f;
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	/// <summary>Gets (or adds) a T on go and sets it up to play forward once over duration seconds.</summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.mDelayLeft = 0f;
		comp.duration = duration;
		comp.delay = 0f;
		comp.style = Style.Once;
		comp.method = Method.Linear;
		comp.onFinished.Clear();
		comp.enabled = true;
		return comp;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	// The widget/panel on this object, else its renderer's material, else the first widget below it.
	UIRect Rect(out Material mat)
	{
		mat = null;
		UIRect r = GetComponent<UIRect>();
		if (r != null) return r;
		Renderer ren = GetComponent<Renderer>();
		if (ren != null) mat = ren.material;
		return mat == null ? GetComponentInChildren<UIRect>(true) : null;
	}

	public float value
	{
		get { UIRect r = Rect(out Material m); return r != null ? r.alpha : (m != null ? m.color.a : 1f); }
		set
		{
			UIRect r = Rect(out Material m);
			if (r != null) r.alpha = value;
			else if (m != null) { Color c = m.color; c.a = value; m.color = c; }
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) => value = Mathf.Lerp(from, to, factor);

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}

/// <summary>Reveals its UILabel's text a character at a time (colour/format codes in [brackets] are revealed whole).</summary>
public class TypewriterEffect : MonoBehaviour
{
	public static TypewriterEffect current;

	public int charsPerSecond = 20;
	public bool keepFullDimensions;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	UILabel mLabel;
	string mFullText = "";
	int mOffset;
	float mNextChar;
	bool mReset = true;
	bool mActive;

	public bool isActive => mActive;

	void OnEnable() { mReset = true; mActive = true; }

	/// <summary>Shows the whole text now and fires onFinished.</summary>
	public void Finish() => Finish(true);

	void Finish(bool notify)
	{
		if (!mActive) return;
		if (mReset) Begin();
		mActive = false;
		mOffset = mFullText.Length;
		if (mLabel != null) mLabel.text = mFullText;
		if (notify) Fire();
	}

	void Begin()
	{
		mReset = false;
		mLabel = GetComponent<UILabel>();
		mFullText = mLabel != null ? mLabel.text : "";
		mOffset = 0;
		mNextChar = 0f;
	}

	void Update()
	{
		if (!mActive) return;
		if (mReset) { Begin(); if (mLabel != null) mLabel.text = ""; }
		if (mLabel == null) { mActive = false; return; }

		mNextChar -= Time.deltaTime;
		float step = charsPerSecond > 0 ? 1f / charsPerSecond : 0f;
		while (mOffset < mFullText.Length && mNextChar <= 0f)
		{
			mOffset = NextOffset(mFullText, mOffset);
			mNextChar += step;
			if (step <= 0f) mOffset = mFullText.Length;
		}
		mLabel.text = mFullText.Substring(0, mOffset);
		if (mOffset >= mFullText.Length) { mActive = false; Fire(); }
	}

	static int NextOffset(string s, int i)
	{
		// An encoding symbol such as [ff0000], [-], [b] or [/b] is skipped over with the next visible character.
		while (i < s.Length && s[i] == '[')
		{
			int end = s.IndexOf(']', i);
			if (end < 0 || end - i > 8) break;
			i = end + 1;
		}
		return Mathf.Min(i + 1, s.Length);
	}

	void Fire()
	{
		current = this;
		try { EventDelegate.Execute(onFinished); }
		finally { current = null; }
	}
}
