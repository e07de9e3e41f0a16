/*
 * Drives a photo-capture screen that either opens the Android album chooser or shows a live webcam
 * feed, then hands the resulting texture to PhotoBookManager and swaps to the edit scene. Awake
 * mounts a counselor figure, and Start localizes the labels and fades them in. SelectPhoto and
 * TakePhoto each fade the counselor and labels out, then finish one second later through Invoke.
 * Both paths meet in HandleHandleImagePickerTextureLoaded, which stores the photo, enables the
 * next button and calls Continue. The album events are subscribed in OnEnable and removed in
 * OnDestroy, and webcamTexture is shared by the take, capture and cancel methods.
 */
using UnityEngine;
using System.Collections;
using System.Runtime.InteropServices;
using Prime31;

public class CameraCaptureManager : MonoBehaviour
{
	public GameObject CameraFeedDisplay;
	public ActivityScene EditScene;
	public ActivityScene PhotoBookScene;
	
	public UIButton NextButton;
	public GameObject TakePhotoHolderSprite;
	public GameObject SwapCamweraHolderSprite;
	public GameObject SwapCameraButton;
	public GameObject TakePictureButton;
	public GameObject PhotobookButton;
	public GameObject BackButtonSprite;
	public GameObject FlashImage;
	[SerializeField]
	private GameObject _counselorMountPoint;
	private Counselor _counselor;

	/// <summary>
	/// Bound through the "__Internal" library name, so it resolves to a native function linked into
	/// the app binary itself.
	/// </summary>
	[DllImport("__Internal")]
	private static extern bool sd_camera_permission();
	
	//Capture Setting
	private WebCamTexture webcamTexture;

	public UILabel TitleLabel;
	public UILabel WelcomeLabel;
	
	public UILabel ImportLabel;
	
	/// <summary>
	/// Subscribes to the album chooser events so the picker result comes back into this object;
	/// OnDestroy removes the same three handlers. It also hides the take-photo holder and centres
	/// the swap holder horizontally while keeping its y.
	/// </summary>
	void OnEnable ()
	{
		EtceteraAndroidManager.albumChooserSucceededEvent += HandleImagePickerChoseImageEvent;
		EtceteraAndroidManager.albumChooserCancelledEvent += HandleImagePickerCancelEvent;
		EtceteraAndroidManager.albumChooserFailedEvent += HandleHandleImagePickerTextureFailed;
		Debug.Log("successfully attaching events");
		TakePhotoHolderSprite.SetActive(false);
		SwapCamweraHolderSprite.transform.localPosition 
			= new Vector3(0, SwapCamweraHolderSprite.transform.localPosition.y, 0);
	}

	/// <summary>
	/// Unloads leftover assets before creating the counselor. The counselor gets zero offset, unit
	/// scale and the mount point's facing; without a mount point, _counselor stays null.
	/// </summary>
	void Awake()
	{
		Resources.UnloadUnusedAssets();
		if(_counselorMountPoint != null)
		{
			_counselor = Counselor.CreateCounselor(Counselor.CounselorType.Female);
			if(_counselor != null)
			{
				_counselor.transform.parent = _counselorMountPoint.transform;
				_counselor.transform.localPosition = Vector3.zero;
				_counselor.transform.localScale = Vector3.one;
				_counselor.transform.forward = _counselorMountPoint.transform.forward;
			}
			else
			{
				Debug.LogError("[CameraCaptureManager] Failed to Instantiate couselor!",  this);
			}
		}
		else
		{
			Debug.LogError("[CameraCaptureManager] Counselor mountpoint is not set, can't load counselor!", this);
		}
	}
	
	/// <summary>
	/// BtnNext starts disabled, so Continue does nothing until a photo is loaded. The labels start
	/// at alpha zero, LoadText fades them in after one second, and the intro audio waits 1.5
	/// seconds.
	/// </summary>
	void Start()
	{
		Debug.Log("instantiating camera scene");
		
		NextButton.transform.FindChild("BtnNext").GetComponent<UIButton>().isEnabled = false;
		
		CameraFeedDisplay.GetComponent<Renderer>().enabled = false;
		
		if(TitleLabel != null)
		{
			TitleLabel.text = Singleton<LocalizationManager>.Instance.GetStringForKey("photoboothTutorial2");
		}
		else
		{
			Debug.LogError("[CameraCaptureManager] Title label not set", this);
		}
		
		if(WelcomeLabel != null)
		{
			WelcomeLabel.text = Singleton<LocalizationManager>.Instance.GetStringForKey("photoboothStartAndroid");
		}
		else
		{
			Debug.LogError("[CameraCaptureManager] Welcome label not set", this);
		}
		
		NavUIController.Instance.SetRequireModalBool(false);
		
		ImportLabel.text = Singleton<LocalizationManager>.Instance.GetStringForKey("photoboothImportTitle");

		ImportLabel.alpha = 0.0f;
		TitleLabel.alpha = 0.0f;
		WelcomeLabel.alpha = 0.0f;
		Invoke("LoadText", 1);
		StartCoroutine(PlayIntroAudio());
	}

	/// <summary>
	/// Plays the intro clip only while the stored value is zero or less, then stores 1 so later
	/// visits skip it.
	/// </summary>
	IEnumerator PlayIntroAudio()
	{
		yield return new WaitForSeconds(1.5f);
		if(Singleton<StateManager>.Instance.GetInt("PhotoBookPlayedIntroAudio") <= 0)
		{
			Singleton<AudioManager>.Instance.PlayClip(Singleton<LocalizationManager>.Instance.GetAudioClipForKey("photoboothIntro"));
			Singleton<StateManager>.Instance.SetInt("PhotoBookPlayedIntroAudio", 1);
		}
	}
	
	void LoadText()
	{	
		TweenAlpha.Begin(TitleLabel.gameObject, 0.5f, 1.0f);
		TweenAlpha.Begin(WelcomeLabel.gameObject, 0.5f, 1.0f);
		TweenAlpha.Begin(ImportLabel.gameObject, 0.5f, 1.0f);
	}

	/// <summary>
	/// BtnNext is turned on only by HandleHandleImagePickerTextureLoaded, so the scene change is
	/// scheduled, 1.25 seconds later, only once a photo exists.
	/// </summary>
	public void Continue()
	{
		if(!NextButton.transform.FindChild("BtnNext").GetComponent<UIButton>().isEnabled)
		{
			return;
		}
		Invoke("TransitionToEditScene", 1.25f);
	}
	
	/// <summary>
	/// Stops iTween animations on this object and its children before it is destroyed, which also
	/// runs OnDestroy's cleanup.
	/// </summary>
	void TransitionToEditScene()
	{
		iTween.Stop(gameObject, true);
		Instantiate(EditScene);

		Destroy(this.gameObject);
	}
	
	public void ShowPhotoBook()
	{
		PhotobookButton.gameObject.SetActive(false);
		
		Singleton<AudioManager>.Instance.PlaySFX("activities_genericBtnPress");
		iTween.Stop(gameObject, true);
		Instantiate(PhotoBookScene);
		
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// Delays the album chooser by one second so the fade-out finishes first; the result arrives
	/// through the events bound in OnEnable.
	/// </summary>
	public void SelectPhoto()
	{
		_counselor.FadeOut(0.4f, 0.0f);
		TweenAlpha.Begin(TitleLabel.gameObject, 0.5f, 0.0f);
		TweenAlpha.Begin(WelcomeLabel.gameObject, 0.5f, 0.0f);
		Singleton<AudioManager>.Instance.Stop();
		Invoke("SelectPhoto2", 1);
	}
	void SelectPhoto2()
	{
		_counselor.gameObject.SetActive(false);
		Singleton<AudioManager>.Instance.PlaySFX("activities_safari_savePhoto");
		EtceteraAndroid.promptForPictureFromAlbum("photo");
	}
	
	/// <summary>
	/// Same fade as SelectPhoto, also hiding the photobook and swap buttons; the camera starts one
	/// second later in TakePhoto2.
	/// </summary>
	public void TakePhoto()
	{
		_counselor.FadeOut(0.4f, 0.0f);
		TweenAlpha.Begin(TitleLabel.gameObject, 0.5f, 0.0f);
		TweenAlpha.Begin(WelcomeLabel.gameObject, 0.5f, 0.0f);
		PhotobookButton.SetActive(false);
		SwapCameraButton.SetActive(false);
		Invoke("TakePhoto2", 1);
	}
	void TakePhoto2()
	{
		Debug.Log("Taking Photo");
		_counselor.gameObject.SetActive(false);
		Singleton<AudioManager>.Instance.PlaySFX("activities_safari_takePhoto");
		const int fps = 60;

		// Requests 1280x720 at 60 fps; the device may deliver another size, which is why the
		// capture reads the texture's own dimensions.
		webcamTexture = new WebCamTexture(1280, 720, fps);

		Renderer renderer = CameraFeedDisplay.GetComponent<Renderer>();
		renderer.material.mainTexture = webcamTexture;

		webcamTexture.Play();
		StartCoroutine(WaitForCamera());
	}
	
	IEnumerator WaitForCamera()
	{
		// Polls once per frame until the texture reports a width of at least 100, so the feed and
		// capture button appear only after the camera has a usable size.
		while(webcamTexture.width < 100)
		{
			yield return null;
		}
		Renderer renderer = CameraFeedDisplay.GetComponent<Renderer>();
		renderer.enabled = true;
		TakePictureButton.SetActive(true);
		BackButtonSprite.SetActive(true);
	}

	/// <summary>
	/// Handler for the capture button, which WaitForCamera makes visible.
	/// </summary>
	public void TakePhoto3()
	{
		StartCoroutine(TakePicture());
	}

	/// <summary>
	/// Pausing first freezes the frame that gets captured, while the flash and shutter play; after
	/// one second the paused pixels are copied and the camera is stopped.
	/// </summary>
	IEnumerator TakePicture()
	{
		FlashImage.SetActive(true);
		SwapCamweraHolderSprite.SetActive(false);
		
		webcamTexture.Pause();
		
		TweenAlpha.Begin(FlashImage, 0.0f, 1.0f);
		TweenAlpha.Begin(FlashImage, 1.0f, 0.0f);
		
		Singleton<AudioManager>.Instance.PlaySFX("camera_shutter");
		yield return new WaitForSeconds(1.0f);

		FlashImage.SetActive(false);
		Renderer renderer = CameraFeedDisplay.GetComponent<Renderer>();
		Texture2D pictureTexture = new Texture2D(renderer.material.mainTexture.width,
        renderer.material.mainTexture.height);
		// GetPixels yields width times height colours, matching the new texture; for example,
		// 1280x720 gives 921,600 pixels. Apply uploads them.
		pictureTexture.SetPixels((renderer.material.mainTexture as WebCamTexture).GetPixels());
		pictureTexture.Apply();
		
		webcamTexture.Stop();
		
		HandleHandleImagePickerTextureLoaded(pictureTexture);
	}
	
	/// <summary>
	/// Reverses TakePhoto: it restores the counselor and labels, hides and stops the feed, and
	/// swaps the buttons back.
	/// </summary>
	public void CancelTakePhoto()
	{	
		_counselor.gameObject.SetActive(true);
		_counselor.FadeIn(0.4f, 0.0f);
		TweenAlpha.Begin(TitleLabel.gameObject, 0.5f, 1.0f);
		TweenAlpha.Begin(WelcomeLabel.gameObject, 0.5f, 1.0f);
		Renderer renderer = CameraFeedDisplay.GetComponent<Renderer>();
		renderer.enabled = false;
		webcamTexture.Stop();
		BackButtonSprite.SetActive(false);
		PhotobookButton.SetActive(true);
		SwapCameraButton.SetActive(true);
		TakePictureButton.SetActive(false);
	}
	
	public void HandleImagePickerChoseImageEvent (string obj)
	{
		Debug.Log("Made it to HandleImagePickerChoseImageEvent path:" +obj);
		HandleHandleImagePickerTextureLoaded(EtceteraAndroid.textureFromFileAtPath(obj));
	}
	
	/// <summary>
	/// Shared end of both paths: once BtnNext is enabled, the Continue call passes its check and
	/// schedules the edit scene.
	/// </summary>
	void HandleHandleImagePickerTextureLoaded (Texture2D obj)
	{
		Singleton<PhotoBookManager>.Instance.CapturedPhoto = obj;
		NextButton.transform.FindChild("BtnNext").GetComponent<UIButton>().isEnabled = true;
		Continue();
	}

	void HandleHandleImagePickerTextureFailed (string error)
	{
		Debug.LogError("Failed to load photo from camera roll: " + error);
	}

	/// <summary>
	/// Restores the counselor and labels faded out by SelectPhoto; audio stopped there is not
	/// restarted.
	/// </summary>
	void HandleImagePickerCancelEvent ()
	{
		Debug.Log("Image Picker Canceled");
		_counselor.gameObject.SetActive(true);
		_counselor.FadeIn(0.4f, 0.0f);
		TweenAlpha.Begin(TitleLabel.gameObject, 0.5f, 1.0f);
		TweenAlpha.Begin(WelcomeLabel.gameObject, 0.5f, 1.0f);
	}

	/// <summary>
	/// Unsubscribes the static album events so they no longer call into this destroyed object. It
	/// then stops audio if the manager still exists, releases the counselor, forces a collection
	/// and unloads unused assets.
	/// </summary>
	void OnDestroy ()
	{
		EtceteraAndroidManager.albumChooserSucceededEvent -= HandleImagePickerChoseImageEvent;
		EtceteraAndroidManager.albumChooserCancelledEvent -= HandleImagePickerCancelEvent;
		EtceteraAndroidManager.albumChooserFailedEvent -= HandleHandleImagePickerTextureFailed;
		Debug.Log("Image picker bindings destroyed");
		if(Singleton<AudioManager>.Instance)
		{
			Singleton<AudioManager>.Instance.Stop();
		}
		
		if(_counselor != null)
		{
			Destroy(_counselor);
			_counselor = null;
		}
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
	}
}
