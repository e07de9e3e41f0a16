/*
 * Runs the photo editing screen that opens after a capture. It shows the captured photo and lets
 * the user layer stickers and decorations, toggle one frame, and then save the composed image.
 * Start wires up the UI and, one second later, fills the sticker strip from the awarded pins.
 * Sticker stacking is kept in the _stickers list, whose order sets depth. Saving reads the
 * composed render texture, and leaving either way unsubscribes the pop-up handler, instantiates
 * the next scene and destroys this object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Prime31;

public class CameraEditManager : MonoBehaviour 
{
	public GameObject PhotoDisplay;
	public GameObject PhotoTextureDisplay;
	public Camera SceneCamera;
	public ActivityScene CameraScene;
	public ActivityScene PhotoBookScene;

	public GameObject DaldedorPanel;
	public GameObject StickerPanel;
	public GameObject FramePanel;
	public GameObject DecorationPanel;
	public GameObject ConfirmButtonPanel;
	public GameObject EditButtonPanel;
	public GameObject ConfirmButton;
	public GameObject BackButton;

	public UIButton ClearFramesButton;
	public UIButton ClearDecorationsButton;
	public UIButton ClearStickersButton;

	public GameObject ModalStickers;
	public UILabel ModalStickersTitle;
	public UILabel ModalStickersContent;
	public UILabel ModalStickersOk;

	public UIScrollView DaldedorScrollView;
	public UIScrollView FramesScrollView;
	public UIScrollView StickersScrollView;
	public UIScrollView DecorationScrollView;

	public GameObject DaldedorStickerPrefab;
	public GameObject ClearButtonPrefab;
	public GameObject[] PictureFrames;
	public GameObject FramesParent;
    public UITexture[] Decorations;

	/// <summary>
	/// The slide-up panel currently raised; null means none is open, which each Show method
	/// requires before raising another.
	/// </summary>
	private GameObject _activePanel;
	private Texture2D _photoTexture;
	private List<Sticker> _stickers;
	private List<CreaturePin> _creaturePins;
	private List<EnergyPin> _energyPins;
    /// <summary>
    /// Gates sticker picking in Update; cleared while the confirm buttons are shown so taps on the
    /// photo select nothing.
    /// </summary>
    private bool _editing = false;
    
    void Start()
    {
        // A new list is created per screen, so stickers never carry over between edits.
        _photoTexture = PhotoBookManager.Instance.CapturedPhoto;
        _stickers = new List<Sticker>();
        _editing = true;

        PhotoDisplay.GetComponent<Renderer>().material.mainTexture = _photoTexture;
		
        ModalStickersTitle.text = LocalizationManager.Instance.GetStringForKey("photoboothStickerTitle");
        ModalStickersContent.text = LocalizationManager.Instance.GetStringForKey("photoboothSticker");
        ModalStickersOk.text = LocalizationManager.Instance.GetStringForKey("dictionaryExitConfirm");

		// Removed again in ReturnToCamera and Continue before this object is destroyed.
		NavUIController.Instance.PopUpShown += HandlePopUpShown;
		
		DaldedorScrollView.ResetPosition();
		
		// The pin-based sticker strip is built one second later, so _creaturePins and _energyPins
		// stay null until then.
		Invoke("LoadCapturedDaldedor", 1f);
		
		if (PhotoBookManager.Instance.CapturedPhotoInverted)
			EffectUtil.FlipQuadUV( false, true, PhotoDisplay );
		
		PhotoBookManager.Instance.SavedToCameraRoll = false;
		
        string screen = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + ":Edit";
        AnalyticsHelper.Instance.LogScreen(screen);

        // Allows multi-touch while editing; OnDestroy turns it back off.
        Input.multiTouchEnabled = true;
         NavUIController.Instance.SetRequireModalBool(true);

        LoadLocalizedContent();
    }
	
	/// <summary>
	/// Any navigation pop-up closes the sticker help modal and stops its narration, just as
	/// HideModal does.
	/// </summary>
	void HandlePopUpShown(object sender, EventArgs e)
	{
		ModalStickers.SetActive(false);
		AudioManager.Instance.Stop();
	}

    void Update()
    {
        if (_editing)
        {
            // While the button or touch is held, a ray of up to 1000 units is cast against the
            // "Water" layer, the layer AddSticker and AddDecoration assign, so only placed
            // stickers can be hit.
            if (Input.GetMouseButton(0))
            {
                RaycastHit hit;
                Ray ray = SceneCamera.ScreenPointToRay(Input.mousePosition);

                if (Physics.Raycast(ray, out hit, 1000, LayerMask.GetMask("Water")))
                {
                    var stickerToSelect = _stickers.Find(obj => obj.gameObject == hit.collider.gameObject);
                    // Selection is refused while any sticker is scaling, so a pinch in progress is
                    // not interrupted.
                    if (stickerToSelect != null && StickerAllowedToBeSelected(stickerToSelect))
                    {
                        stickerToSelect.SetSelected(true);
                        StickerSelected(stickerToSelect);
                    }
                }
            }
        }
    }

	public void SavePhotoToPhotoBook()
	{
		AudioManager.Instance.PlaySFX( "activities_safari_savePhoto" );
		
		// Reads a 1280x720 region of the render texture showing the composed photo, stickers and
		// frame included; the camera roll save below reads the same way.
		RenderTexture currentRenderTexture = PhotoTextureDisplay.GetComponent<Renderer>().material.mainTexture as RenderTexture;
        RenderTexture.active = currentRenderTexture;
	    Texture2D texture = new Texture2D(1280, 720, TextureFormat.RGB24, false);
	    texture.ReadPixels(new Rect(0, 0, 1280, 720), 0, 0);

		Photo photo = PhotoBookManager.Instance.CreatePhotoFromTexture(texture);
		PhotoBookManager.Instance.SavePhoto (photo);

		PhotoBookManager.Instance.SavedToCameraRoll = false;
		
		// Only the photo's texture is destroyed here, after it has been saved.
		GameObject.Destroy( photo.PhotoTexture );
		
		Continue();
	}
	
	public void SavePhotoToCameraRoll()
	{
		AudioManager.Instance.PlaySFX( "activities_safari_savePhoto" );
		
		RenderTexture currentRenderTexture = PhotoTextureDisplay.GetComponent<Renderer>().material.mainTexture as RenderTexture;
        RenderTexture.active = currentRenderTexture;
	    Texture2D texture = new Texture2D(1280, 720, TextureFormat.RGB24, false);
	    texture.ReadPixels(new Rect(0, 0, 1280, 720), 0, 0);

		Photo photo = PhotoBookManager.Instance.CreatePhotoFromTexture(texture);
	    // Prime31's threading callback helper is created before the camera roll save is started.
	    Prime31.AbstractManager.createThreadingCallbackHelper();
		PhotoBookManager.Instance.SaveToCameraRoll(photo);
		PhotoBookManager.Instance.SavePhoto (photo);

		// The flag records that this photo also went to the camera roll; Start and the other save
		// path reset it to false.
		PhotoBookManager.Instance.SavedToCameraRoll = true;
		
		GameObject.Destroy( photo.PhotoTexture );
		
		Continue();
	}
	
	public void ReturnToCamera()
	{
		NavUIController.Instance.PopUpShown -= HandlePopUpShown;
		
		AudioManager.Instance.PlaySFX( "activities_genericBtnPress" );
		
		iTween.Stop(gameObject, true);
		
		Instantiate(CameraScene);
		Destroy( gameObject );
	}
	
	public void Continue()
	{
		NavUIController.Instance.PopUpShown -= HandlePopUpShown;
		
		AudioManager.Instance.PlaySFX( "activities_genericBtnPress" );
		
		iTween.Stop(gameObject, true);
		
		PhotoBookManager.Instance.CapturedPhoto = null;
		
		_stickers.Clear();
		// The pin lists are null-checked because they exist only after the delayed
		// LoadCapturedDaldedor call has run.
		_energyPins?.Clear();
		_creaturePins?.Clear();
		
		Instantiate(PhotoBookScene);
		Destroy( gameObject );
	}
	
	public void ShowStickers()
	{
		if (_activePanel == null)
		{
			AudioManager.Instance.PlaySFX( "activities_genericBtnPress" );
			_activePanel = StickerPanel;
			ShowPanel();
		}
	}
	
	public void ShowDecorations()
	{
		if (_activePanel == null)
		{
			AudioManager.Instance.PlaySFX( "activities_genericBtnPress" );
			_activePanel = DecorationPanel;
			ShowPanel();
		}
	}
	
	public void ShowDaldedor()
	{
		if (_activePanel == null)
		{
			AudioManager.Instance.PlaySFX( "activities_genericBtnPress" );
			_activePanel = DaldedorPanel;
			ShowPanel();
			
			// Shows the sticker help modal on the first visit only; the stored flag is set to 1 so
			// later visits skip it, and the narration starts one second later.
			if (StateManager.Instance.GetInt("PhotoBoothFirstLaunch") <= 0)
			{
				StateManager.Instance.SetInt("PhotoBoothFirstLaunch", 1);

				ModalStickers.SetActive(true);
				Invoke("PlayModalAudio", 1.0f);
			}
		}
	}
	
	public void ShowFrames()
	{
		if (_activePanel == null)
		{
			AudioManager.Instance.PlaySFX( "activities_genericBtnPress" );
			_activePanel = FramePanel;
			ShowPanel();
		}
	}
	
	public void HidePanel()
	{
		// Slides the open panel down by the same 0.84 that ShowPanel raised it, then clears it so
		// another panel may open.
		iTween.MoveBy(_activePanel.gameObject, new Vector3(0, -0.84f, 0), 1);
		_activePanel = null;
	}
	
	public void ShowPanel()
	{
		iTween.MoveBy(_activePanel.gameObject, new Vector3(0, 0.84f, 0), 1);
	}

    public void ShowConfirmButtons()
    {
        foreach (Sticker sticker in _stickers)
        {
            sticker.SetSelected(false);
        }
        // Edit buttons drop while the confirm panel rises a quarter second later, and the confirm
        // and back buttons slide in sideways; ShowEditButtons plays the exact reverse.
        iTween.MoveBy(EditButtonPanel, iTween.Hash("amount", new Vector3(0 ,-0.5f, 0), "time", 0.5f, "delay", 0.0f, "easetype", "easeInOutCubic", "isLocal", true));
        iTween.MoveBy(ConfirmButtonPanel, iTween.Hash("amount", new Vector3(0, 0.5f, 0), "time", 0.5f, "delay", 0.25f, "easetype", "easeInOutCubic", "isLocal", true));
        iTween.MoveBy(ConfirmButton, iTween.Hash("amount", new Vector3(0.5f, 0, 0), "time", 0.5f, "delay", 0.0f, "easetype", "easeInOutCubic", "isLocal", true));
        iTween.MoveBy(BackButton, iTween.Hash("amount", new Vector3(-0.5f, 0, 0), "time", 0.5f, "delay", 0.0f, "easetype", "easeInOutCubic", "isLocal", true));

        _editing = false;
    }

    public void ShowEditButtons()
    {
        iTween.MoveBy(EditButtonPanel, iTween.Hash("amount", new Vector3(0, 0.5f, 0), "time", 0.5f, "delay", 0.25f, "easetype", "easeInOutCubic", "isLocal", true));
        iTween.MoveBy(ConfirmButtonPanel, iTween.Hash("amount", new Vector3(0, -0.5f, 0), "time", 0.5f, "delay", 0.0f, "easetype", "easeInOutCubic", "isLocal", true));
        iTween.MoveBy(ConfirmButton, iTween.Hash("amount", new Vector3(-0.5f, 0, 0), "time", 0.5f, "delay", 0.0f, "easetype", "easeInOutCubic", "isLocal", true));
        iTween.MoveBy(BackButton, iTween.Hash("amount", new Vector3(0.5f, 0, 0), "time", 0.5f, "delay", 0.0f, "easetype", "easeInOutCubic", "isLocal", true));

        _editing = true;
	}
	
	public void ShowFrame()
	{
		// The pressed button's name is its frame index. Pressing a shown frame hides it, and
		// pressing another hides all and shows that one, so at most one frame is visible.
		int index = int.Parse(UIButton.current.name);
		if (PictureFrames[index].GetComponent<Renderer>().enabled)
		{
			PictureFrames[index].GetComponent<Renderer>().enabled = false;
		}
		else
		{
			foreach (GameObject frame in PictureFrames)
			{
				frame.GetComponent<Renderer>().enabled = false;
			}
			PictureFrames[index].GetComponent<Renderer>().enabled = true;
		}
	}

    public void StickerSelected(Sticker sticker)
    {
        // Moves the sticker to the end of the list, then restacks by index. With three stickers,
        // indexes 0, 1 and 2 get z offsets of 0, -0.001 and -0.002 from the photo, so the selected
        // one has the smallest z. All others are deselected.
        _stickers.Remove(sticker);
        _stickers.Insert(_stickers.Count, sticker);
        for (int i = 0; i < _stickers.Count; i++)
        {
            Vector3 pos = _stickers[i].transform.position;
            pos.z = PhotoDisplay.transform.position.z - (i * 0.001f);
            _stickers[i].transform.position = pos;
            if (_stickers[i] != sticker)
            {
                _stickers[i].SetSelected(false);
            }
        }
    }

    public void StickerDeleted(Sticker sticker)
    {
        _stickers.Remove(sticker);
    }

    public bool StickerAllowedToBeSelected(Sticker s)
    {
        for (int i = 0; i < _stickers.Count; i++)
        {
            if (_stickers[i].IsScaling)
                return false;
        }
        return true;
    }

	public void AddSticker()
	{
		UITexture button = UIButton.current.gameObject.GetComponent<UITexture>();
		GameObject sticker = Instantiate(Resources.Load<GameObject>("PreFabs/DaldedorSticker"));
		sticker.transform.parent = gameObject.transform;
		// Each new sticker starts at the photo's centre with a z offset of -0.001 times the
		// current count, so it lies past every existing one in that direction.
		sticker.transform.position = new Vector3(PhotoDisplay.transform.position.x, PhotoDisplay.transform.position.y, PhotoDisplay.transform.position.z - (_stickers.Count * 0.001f));
		// The sticker shows the same texture as the button that was pressed.
		sticker.GetComponent<Renderer>().material.mainTexture = button.mainTexture;
		sticker.gameObject.layer = LayerMask.NameToLayer("Water");
		sticker.GetComponent<Sticker>().SetSelected(true);
		sticker.GetComponent<Sticker>().Type = Sticker.StickerType.Sticker;
        sticker.GetComponent<Sticker>().SetScale();
		_stickers.Add(sticker.GetComponent<Sticker>());
	}

    public void ClearStickers()
	{
        // Deletes from a copy of the list, so a call back into StickerDeleted during DeleteSticker
        // cannot disturb the loop, then empties the list.
        Sticker[] stickersCopy = new Sticker[_stickers.Count];
        _stickers.CopyTo(stickersCopy);
        foreach (Sticker sticker in stickersCopy)
        {
            sticker.DeleteSticker();
        }
        _stickers.Clear();
	}

	public void ClearFrames()
	{
		foreach (GameObject frame in PictureFrames)
		{
			frame.GetComponent<Renderer>().enabled = false;
		}
	}

    public void AddDecoration()
    {
        // The button's name selects both the prefab, for example "Sticker3", and the localized
        // label texture key.
        int index = int.Parse(UIButton.current.name);
		GameObject sticker = Instantiate(Resources.Load<GameObject>("PreFabs/Photobooth/Sticker" + index));
		sticker.transform.parent = gameObject.transform;
		sticker.transform.position = new Vector3(PhotoDisplay.transform.position.x, PhotoDisplay.transform.position.y, PhotoDisplay.transform.position.z - (_stickers.Count * 0.001f));
		sticker.gameObject.layer = LayerMask.NameToLayer("Water");
		
		// The prefab's "Label" child gets the localized texture for this decoration index.
		sticker.transform.FindChild("Label").GetComponent<Renderer>().material.mainTexture = LocalizationManager.Instance.GetTextureForKey("photoboothDecoration" + index);
		
		sticker.GetComponent<Sticker>().SetSelected(true);
		sticker.GetComponent<Sticker>().Type = Sticker.StickerType.Decoration;
		sticker.GetComponent<Sticker>().SetScale();
		_stickers.Add(sticker.GetComponent<Sticker>());
    }

	public void HideModal()
	{
		ModalStickers.SetActive(false);
		AudioManager.Instance.Stop();
	}

    private void LoadCapturedDaldedor()
    {
        // Achieved creature pins are kept, except the one whose Daldedor id is 25; that pin is
        // fetched by id and inserted first whether or not it is achieved.
        _creaturePins = PinAwardStateManager.Instance.GetAllPins().OfType<CreaturePin>().Where(p => p.Achieved && p.Daldedor.Id != 25).ToList();
        _creaturePins.Insert(0, PinAwardStateManager.Instance.GetPinByDaldedorId(25));

        _energyPins = PinAwardStateManager.Instance.GetAllPins().OfType<EnergyPin>().Where(p => p.Achieved).ToList();

        // One counter runs through both loops, so energy pins continue the same row after creature
        // pins. Each x is the child's local x plus 175 times the counter minus 85; from a local x
        // of 0 the first sticker lands at 90 and the second at 265.
        int count = 1;
		Vector3 pos = new Vector3();
        foreach (CreaturePin pin in _creaturePins)
        {
            GameObject sticker = NGUITools.AddChild(DaldedorScrollView.gameObject, DaldedorStickerPrefab);
            pos = sticker.transform.localPosition;
            pos.x = ( pos.x + 175 * (count++)) - 85;
            pos.y = -10;
            sticker.transform.localPosition = pos;
            sticker.GetComponent<UITexture>().mainTexture = Resources.Load<Texture>(pin.GetTexturePath());
        }

        foreach (EnergyPin pin in _energyPins)
        {
            GameObject sticker = NGUITools.AddChild(DaldedorScrollView.gameObject, DaldedorStickerPrefab);
            // Energy pin stickers are resized to 140 by 140.
            sticker.gameObject.GetComponent<UITexture>().height = 140;
            sticker.gameObject.GetComponent<UITexture>().width = 140;
            pos = sticker.transform.localPosition;
            pos.x = (pos.x + 175 * (count++)) - 85;
            pos.y = -10;
            sticker.transform.localPosition = pos;
            sticker.GetComponent<UITexture>().mainTexture = Resources.Load<Texture>(pin.GetTexturePath());
        }
        // With the strip filled, each scroll view is reset, the sticker strip aligned to its left
        // edge.
        DaldedorScrollView.contentPivot = UIWidget.Pivot.Left;
        DaldedorScrollView.ResetPosition();
        FramesScrollView.ResetPosition();
        DecorationScrollView.ResetPosition();
        StickersScrollView.ResetPosition();
    }

    void PlayModalAudio()
    {
        AudioManager.Instance.PlayClip(LocalizationManager.Instance.GetAudioClipForKey("photoboothSticker"));
    }

    void LoadLocalizedContent()
    {
        // Decoration button i gets the localized texture "photoboothDecoration" + i, the same key
        // AddDecoration uses for a decoration's label.
        for (int i = 0; i < Decorations.Length; i++)
        {
            Decorations[i].mainTexture = LocalizationManager.Instance.GetTextureForKey("photoboothDecoration" + i);
        }
    }

    void OnDestroy()
	{
        // Frees assets no longer in use, disables multi-touch again and clears the active render
        // texture that the save methods set.
        Resources.UnloadUnusedAssets();
        GC.Collect();
        Input.multiTouchEnabled = false;
		RenderTexture.active = null;
	}
}
