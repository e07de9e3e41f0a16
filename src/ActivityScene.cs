using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Sits on the root of each activity screen prefab and hands the screen's buttons to the
/// ActivityManager.
/// </summary>
public class ActivityScene : MonoBehaviour
{
	/// <summary>
	/// Continue: the screen is done, go to the next one.
	/// </summary>
	public void OnContinueButtonClicked()
	{
		if (ActivityManager.Instance != null)
		{
			ActivityManager.Instance.OnSceneComplete(this);
		}
		else
		{
			Debug.LogError("[ActivityScene] No ActivityManager in the scene, can't continue", this);
		}
	}

	/// <summary>
	/// Play or replay: straight to the game, through the tutorial on a first visit.
	/// </summary>
	public void OnPlayButtonClicked()
	{
		string playedKey = SceneManager.GetActiveScene().name + "played";
		bool played = Singleton<StateManager>.Instance.GetInt(playedKey) == 1;
		Singleton<StateManager>.Instance.SetInt(playedKey, 1);
		ShowScreen(played ? ActivityManager.ActivityScreen.Game : ActivityManager.ActivityScreen.Tutorial);
	}

	public void OnTutorialButtonClicked()
	{
		ShowScreen(ActivityManager.ActivityScreen.Tutorial);
	}

	private void ShowScreen(ActivityManager.ActivityScreen screen)
	{
		if (ActivityManager.Instance != null)
		{
			ActivityManager.Instance.ShowScreen(screen, this);
		}
		else
		{
			Debug.LogError("[ActivityScene] No ActivityManager in the scene, can't show " + screen, this);
		}
	}
}
