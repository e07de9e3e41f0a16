/*
 * Makes a sticker editable in an edit view. While it is selected, a mouse press on its Done child
 * deselects it, a press on Delete removes it through the parent's CameraEditManager, and a press
 * on its own collider starts a drag that follows the pointer. EasyTouch twist and pinch events,
 * subscribed in Start and removed in OnDestroy, rotate and scale it only while it is selected. The
 * parent must carry a CameraEditManager, and Done and Delete children with renderers and colliders
 * must exist.
 */
using UnityEngine;

public class Sticker : MonoBehaviour {

	public enum StickerType{Sticker, Decoration, Daldedor};

	bool _grabbed;
	bool _selected;
	bool _scaling;
	CameraEditManager _manager;
	StickerType _type;


	/// <summary>
	/// Stays true until one second after the last pinch ends.
	/// </summary>
	public bool IsScaling {get{return _scaling;}}



	public StickerType Type {
		get {
			return _type;
		}
		set {
			_type = value;
		}
	}

	// Use this for initialization
	void Start () {
		// Hides Done and Delete unless SetSelected(true) was already called before Start.
		if(!_selected) {
			SetSelected(false);
		}
		_manager = transform.parent.gameObject.GetComponent<CameraEditManager>();
		EasyTouch.On_Twist += HandleOn_Twist;
		EasyTouch.On_PinchIn += HandleOn_PinchIn;
		EasyTouch.On_PinchOut += HandleOn_PinchOut;
		EasyTouch.On_PinchEnd += HandleOn_PinchEnd;
	}
	
	// Update is called once per frame
	void Update () {

		if(_selected) {
			if(Input.GetMouseButtonDown(0)) {
				RaycastHit hit;
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				
				// Done and Delete are tested before the sticker's own collider, so pressing either
				// button never starts a drag.
				if(transform.FindChild("Done").GetComponent<Collider>().Raycast(ray, out hit, 1000)) {
					SetSelected(false);
					return;
				} else if(transform.FindChild("Delete").GetComponent<Collider>().Raycast(ray, out hit, 1000)) {
					DeleteSticker();
					return;
				} else if(GetComponent<Collider>().Raycast(ray, out hit, 1000)) {
					_grabbed = true;
				} 
			}
		
			if(_grabbed && Input.GetMouseButton(0)) {

				Vector3 objectPos = Camera.main.WorldToScreenPoint(gameObject.transform.position);
				// Converting at the object's own screen depth keeps the pointer on the sticker's
				// depth plane, and the world z is then kept unchanged.
				Vector3 newPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, objectPos.z));
				
				transform.position = new Vector3(newPos.x, newPos.y, transform.position.z);

			} else {
				// Releasing the button ends the drag.
				_grabbed = false;
			}
		}

	}

	public void SetScale() {
		if(Type == StickerType.Decoration) {
			transform.localScale = new Vector3(2f, 2f, 1f);
		} else {
			transform.localScale = new Vector3(3f, 3f, 1f);
		}

	}

	public void SetSelected(bool selected) {
		_selected = selected;
		if(selected) {
			transform.FindChild("Done").GetComponent<Renderer>().enabled = true;
			transform.FindChild("Delete").GetComponent<Renderer>().enabled = true;
		} else {
			transform.FindChild("Done").GetComponent<Renderer>().enabled = false;
			transform.FindChild("Delete").GetComponent<Renderer>().enabled = false;
		}
	}

	public void DeleteSticker() {
		// The manager is told while this component is still valid, before the object is destroyed.
		_manager.StickerDeleted(this);
		Destroy(gameObject);
	}


	private void HandleOn_Twist(Gesture gesture) {
		if(!_selected) return;

		transform.Rotate(new Vector3(0, 0, gesture.twistAngle));
	}

	private void HandleOn_PinchIn(Gesture gesture) {
		if(!_selected) return;

		_scaling = true;
		// The step scales with frame time; for example, deltaPinch 50 at 0.02 s gives 0.04.
		float newScale = Time.deltaTime * gesture.deltaPinch / 25;
		Vector3 currentScale = transform.localScale;
		float minScale = 0f;
		if(Type == StickerType.Decoration) {
			minScale = 1.2f;
		}  else {
			minScale = 2f;
		}
		// Shrinks only if the result stays above the minimum; for example, a Decoration at 1.22
		// with a step of 0.04 stays unchanged.
		if(currentScale.x - newScale > minScale) {
			transform.localScale = new Vector3(currentScale.x - newScale, currentScale.y - newScale, 1);
		}


	}


	private void HandleOn_PinchOut(Gesture gesture) {
		if(!_selected) return;
		_scaling = true;
		float newScale = Time.deltaTime * gesture.deltaPinch / 25;
		Vector3 currentScale = transform.localScale;
		float maxScale = 0f;
		if(Type == StickerType.Decoration) {
			maxScale = 8;
		} else {
			maxScale = 8f;
		}
		// Both types share a cap of 8.
		if(currentScale.x + newScale < maxScale) {
			transform.localScale = new Vector3(currentScale.x + newScale, currentScale.y + newScale, 1);
		}
	}

	private void HandleOn_PinchEnd(Gesture gesture) {
		// Cancelling first means only the latest pinch end counts, restarting the one-second wait.
		CancelInvoke("DisableScaling");
		Invoke("DisableScaling", 1);
	}

	void DisableScaling() {
		_scaling = false;
	}
	
	void OnDestroy() {
		// The events are static, so without unsubscribing they would keep calling this destroyed
		// sticker.
		EasyTouch.On_Twist -= HandleOn_Twist;
		EasyTouch.On_PinchIn -= HandleOn_PinchIn;
		EasyTouch.On_PinchOut -= HandleOn_PinchOut;
		EasyTouch.On_PinchEnd -= HandleOn_PinchEnd;
	}
}
