using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs the island: starts its music, lights the buildings' night lights at night and hands a tapped
/// activity building to the zoom UI. The camera flies to the building's LookFromPoint and turns to its
/// LookAtPoint; a tap on the click eater flies it back.
/// </summary>
public class IslandController : MonoBehaviour
{
	public BuildingZoomUIController ZoomUI;
	public float ZoomTime = 1f;

	private ActivityController _building;
	private Vector3 _cameraStart;
	private Vector3 _cameraLookStart;

	void Start()
	{
		string scene = SceneManager.GetActiveScene().name;
		(BGAudio.Instance != null ? BGAudio.Instance : BGAudio.CreateBGAudio()).InitBackgroundAudio(scene);
		Transform cam = Camera.main.transform;
		_cameraStart = cam.position;
		_cameraLookStart = cam.position + cam.forward;
		bool night = Singleton<DayNightManager>.Instance.GetMode() == DayNightManager.DayNightMode.Night;
		foreach (ActivityController building in FindObjectsOfType<ActivityController>())
		{
			foreach (Light nightLight in building.NightLights)
			{
				nightLight.enabled = night;
			}
		}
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
		_building = building;
		ZoomUI.SceneToLoad = building.SceneToLoad;
		ZoomUI.PinsEnabled = building.PinsActive;
		ZoomUI.EnableClickEater();
		ZoomUI.ShowZoomedUI(Singleton<LocalizationManager>.Instance.GetStringForKey(building.ActivityTitle));
	}

	/// <summary>The click eater's tap: hides the zoomed UI and flies the camera back to where it started.</summary>
	public void ZoomOut()
	{
		ZoomUI.HideZoomedUI();
		ZoomUI.BuildingZoomUIClickEater.gameObject.SetActive(false);
		_building.StopBuildingSparkle();
		iTween.MoveTo(Camera.main.gameObject, iTween.Hash("position", _cameraStart, "looktarget", _cameraLookStart, "time", ZoomTime, "easeType", "easeInOutQuad"));
	}
}
