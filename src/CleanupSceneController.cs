using UnityEngine;

/// <summary>
/// The script of the "CleanupScene" that SceneTransitionController passes through: once the old
/// scene is gone it has the transition load the new scene and open the pokeball.
/// </summary>
public class CleanupSceneController : MonoBehaviour
{
	public float OpenDelay = 0.1f;

	void Start()
	{
		Resources.UnloadUnusedAssets();
		Singleton<SceneTransitionController>.Instance.FinishLoadingLevel(OpenDelay);
	}
}
