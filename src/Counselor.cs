/*
 * Loads and spawns the counselor from Resources by type, then animates it. It plays a punch
 * rotation on failure and fades the alpha of every child renderer's material colour in coroutines,
 * where each new fade stops any running one.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The counselor character shown on intro and completion screens, built from the prefab
/// "Prefabs/Counselor/<type>".
/// </summary>
public class Counselor : MonoBehaviour
{
	public enum CounselorType { Male, Female }

	private const string _prefabPath = "Prefabs/Counselor/";

	/// <summary>
	/// Null when the prefab is missing.
	/// </summary>
	public static Counselor CreateCounselor(CounselorType type)
	{
		GameObject prefab = Resources.Load<GameObject>(_prefabPath + type.ToString());
		if (prefab == null)
		{
			Debug.LogError("[Counselor] Unable to load counselor prefab " + _prefabPath + type);
			return null;
		}

		GameObject go = (GameObject)Instantiate(prefab);
		Counselor counselor = go.GetComponent<Counselor>();
		// A prefab without a Counselor component still gets one, so once the prefab loads the
		// caller never receives null.
		return counselor != null ? counselor : go.AddComponent<Counselor>();
	}

	public void PlayFailAnimation()
	{
		iTween.PunchRotation(gameObject, new Vector3(0, 0, 15f), 1.2f);
	}

	public void FadeOut(float time)
	{
		FadeOut(time, 0f);
	}

	public void FadeOut(float time, float delay)
	{
		// Stopping all coroutines first makes a new fade replace a running one.
		StopAllCoroutines();
		StartCoroutine(DoFade(0f, time, delay));
	}

	public void FadeIn(float time, float delay)
	{
		StopAllCoroutines();
		StartCoroutine(DoFade(1f, time, delay));
	}

	/// <summary>
	/// Moves the alpha of every renderer's material colour to alpha over time seconds.
	/// </summary>
	private IEnumerator DoFade(float alpha, float time, float delay)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}

		// The renderers and their starting alphas are read after the delay.
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		float[] from = new float[renderers.Length];
		for (int i = 0; i < renderers.Length; i++)
		{
			from[i] = renderers[i].material.color.a;
		}

		float t = 0f;
		// A time of 0 or less skips the loop, and the final call sets the exact target. With time
		// 1 going from alpha 1 to 0, alpha is 0.75 at t 0.25.
		while (t < time)
		{
			t += Time.deltaTime;
			SetAlpha(renderers, from, alpha, Mathf.Clamp01(t / time));
			yield return null;
		}
		SetAlpha(renderers, from, alpha, 1f);
	}

	private void SetAlpha(Renderer[] renderers, float[] from, float to, float step)
	{
		for (int i = 0; i < renderers.Length; i++)
		{
			if (renderers[i] == null) continue;
			Color c = renderers[i].material.color;
			c.a = Mathf.Lerp(from[i], to, step);
			renderers[i].material.color = c;
		}
	}
}
