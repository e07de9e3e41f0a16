using UnityEngine;

/// <summary>
/// Full-screen colour cover kept across scenes: FadeOut covers the screen, FadeIn uncovers it.
/// </summary>
public class SceneFade : MonoBehaviour
{
	private static SceneFade _instance;
	private Color _color = Color.black;
	private float _alpha;
	private float _targetAlpha;
	private float _speed;
	private bool _fadeBackIn;

	public static void FadeOut(Color color)
	{
		FadeOut(color, false, 0.5f);
	}

	/// <summary>
	/// Covers the screen with color over time seconds; with fadeBackIn it uncovers again at once
	/// after, otherwise it stays covered until FadeIn.
	/// </summary>
	public static void FadeOut(Color color, bool fadeBackIn, float time)
	{
		SceneFade fade = GetInstance();
		fade._color = color;
		fade._fadeBackIn = fadeBackIn;
		fade.StartFade(1f, time);
	}

	public static void FadeIn(float time)
	{
		SceneFade fade = GetInstance();
		fade._fadeBackIn = false;
		fade.StartFade(0f, time);
	}

	private static SceneFade GetInstance()
	{
		if (_instance == null)
		{
			GameObject go = new GameObject("SceneFade");
			DontDestroyOnLoad(go);
			_instance = go.AddComponent<SceneFade>();
		}
		return _instance;
	}

	private void StartFade(float target, float time)
	{
		_targetAlpha = target;
		_speed = time > 0f ? 1f / time : float.MaxValue;
		if (time <= 0f)
		{
			_alpha = target;
		}
	}

	private void Update()
	{
		_alpha = Mathf.MoveTowards(_alpha, _targetAlpha, _speed * Time.deltaTime);
		if (_fadeBackIn && _alpha >= 1f)
		{
			_fadeBackIn = false;
			_targetAlpha = 0f;
		}
	}
}
