/*
 * Drives one activity object: Start finds its LookFromPoint and LookAtPoint children, saves the
 * look-at point's local position and snaps that point to the world origin. Callers then tween the
 * look-at point, resize the capsule hit box, toggle the sparkle and recolour new content.
 */
using UnityEngine;

public class ActivityController : MonoBehaviour {
	public ParticleSystem BuildingSparkle;
	[HideInInspector]
	public Transform LookFromPoint { get; private set; }
	[HideInInspector]
	public Transform LookAtPoint { get; private set; }
	public Vector3 LookAtPointOrigin;
	public string SceneToLoad;
	public string LocalizationPrefix;

	public string ActivityTitle;

	public bool PinsActive;
	
	public float SmallHitBoxRadius;
	public float LargeHitBoxRadius;
	
	// Activities Content
	public GameObject[] NewContentGameObjects;
	public Material[] SpotlightMaterials;
	public Light[] NightLights;

	void Start() {
		LookFromPoint = transform.Find("LookFromPoint");
		LookAtPoint = transform.Find("LookAtPoint");
		// Captured before the move below, which would otherwise overwrite it.
		LookAtPointOrigin = LookAtPoint.localPosition;
		// Zero time and delay make the tween jump straight to world (0,0,0).
		MoveLookAtPosition(new Vector3(0,0,0), 0, 0);	
	}

	public void HideHitBox() {
		GetComponent<CapsuleCollider>().radius = 0f;
	}
	
	public void MakeHitBoxSmall() {
		GetComponent<CapsuleCollider>().radius = SmallHitBoxRadius;
	}
	
	public void MakeHitBoxLarge() {
		GetComponent<CapsuleCollider>().radius = LargeHitBoxRadius;
	}

	public void MoveLookAtLocalPosition(Vector3 destination, float time, float delay) {
		// With islocal, destination is relative to the parent, like LookAtPointOrigin.
		iTween.MoveTo(LookAtPoint.gameObject, iTween.Hash("position", destination, "easeType", "easeInOutQuad", "time", time, "delay", delay, "islocal", true));
	}

	public void MoveLookAtPosition(Vector3 destination, float time, float delay) {
		iTween.MoveTo(LookAtPoint.gameObject, iTween.Hash("position", destination, "easeType", "easeInOutQuad", "time", time, "delay", delay));
	}
	
	public void PlayBuildingSparkle() {
		if (BuildingSparkle != null) {
			BuildingSparkle.Play();
		}
	}

	public void StopBuildingSparkle() {
		if (BuildingSparkle != null) {
			BuildingSparkle.Stop();
		}
	}
	
	public void ActivateNewContent() {
		if (NewContentGameObjects != null) {									
			// Picked once, so every object gets the same material; with 3 materials the index is 0
			// to 2.
			int randSpotlightMaterial = Random.Range(0, SpotlightMaterials.Length);

			for (int i = 0; i < NewContentGameObjects.Length; i++) {
				try {					
					// An object without a MeshRenderer throws here and is skipped.
					NewContentGameObjects[i].GetComponent<MeshRenderer>().material = SpotlightMaterials[randSpotlightMaterial];
				} catch {}
			}
		}
	}

}
