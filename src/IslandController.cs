using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs the island: starts its music and hands a tapped activity building to the zoom UI. The camera
/// flies to the building's LookFromPoint and turns to its LookAtPoint.
/// </summary>
public class IslandController : MonoBehaviour
{
	public BuildingZoomUIController ZoomUI;
	public float ZoomTime = 1f;

	void Start()
	{
		string scene = SceneManager.GetActiveScene().name;
		(BGAudio.Instance != null ? BGAudio.Instance : BGAudio.CreateBGAudio()).InitBackgroundAudio(scene);
	}

	void OnEnable()
	{
		EasyTouch.On_SimpleTap += OnSimpleTap;
	}

	void OnDisable()
	{
		EasyTouch.On_SimpleTap -= OnSimpleTap;
	}

	void OnSimpleTap(Gesture gesture)
	{
		ActivityController building = gesture.pickObject != null ? gesture.pickObject.GetComponent<ActivityController>() : null;
		if (building == null || ZoomUI.Zoomed)
		{
			return;
		}
		GameObject cam = Camera.main.gameObject;
		iTween.MoveTo(cam, iTween.Hash("position", building.LookFromPoint.position, "looktarget", building.LookAtPoint.position, "time", ZoomTime, "easeType", "easeInOutQuad"));
		building.PlayBuildingSparkle();
		ZoomUI.SceneToLoad = building.SceneToLoad;
		ZoomUI.PinsEnabled = building.PinsActive;
		ZoomUI.EnableClickEater();
		ZoomUI.ShowZoomedUI(Singleton<LocalizationManager>.Instance.GetStringForKey(building.ActivityTitle));
	}
}
