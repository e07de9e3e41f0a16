/*
 * Shows the player's saved photos as a paged book. On wake it takes the photo list from
 * PhotoBookManager, splits it into pages sized by the number of photo slots, and a coroutine fills
 * the slots by loading each image file into a new texture. Tapping a filled slot opens a modal
 * from which the photo can be deleted, which reloads the list and the page, or exported to the
 * camera roll. Textures made for the slots are destroyed when a page reloads, when the book is
 * left and on destroy. A load counter makes a newer page load stop any older one.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Photobook : MonoBehaviour {

	[SerializeField] private UISprite 			_bookSprite;
	[SerializeField] private UIWidget 			_modalWidget;
	[SerializeField] private List<GameObject>	_photoItemList;
	[SerializeField] private ActivityScene 		CameraScene;
	[SerializeField] private UILabel			_daldedorPageLabel;
	[SerializeField] private UISprite			_daldedorPrevPageSprite;
	[SerializeField] private UISprite			_daldedorNextPageSprite;
	[SerializeField] private UIButton			_modalDeleteButton;
	[SerializeField] private Texture 			_emptyPhotoTexture;
	[SerializeField] private UILabel			_photoBookLabel;
	[SerializeField] private UILabel			_savedTitleLabel;
	[SerializeField] private UILabel			_savedContentLabel;
	[SerializeField] private UILabel 			_savedConfirm;
	[SerializeField] private UILabel			_deleteTitleLabel;
	[SerializeField] private UILabel			_deleteContentLabel;
	[SerializeField] private UILabel 			_deleteConfirm;
	[SerializeField] private UILabel 			_deleteCancel;
	[SerializeField] private UISprite			_topBtnSprite;
	[SerializeField] private UISprite			_topBtnSprite2; //AOP-329 - added for new background
	[SerializeField] private UISprite			_topBackgroundSprite;
	[SerializeField] private GameObject			_modalSaved;
	[SerializeField] private GameObject			_modalDelete;

	public delegate void OnCloseHandler();

	public event OnCloseHandler OnPBClose;

	/// <summary>
	/// Photos from PhotoBookManager in book order; photo index j appears on page j / per-page
	/// count.
	/// </summary>
	private List<Photo> 						_photoList;
	/// <summary>
	/// Equals the number of photo slots, and is set only when there is at least one photo.
	/// </summary>
	private int 								_daldedorPerPageInt;
	private int 								_curDaldedorPageInt;
	private int 								_totalDaldedorPagesInt;
	private Vector3 							_bookStartPos;

	private PhotoButton							_selectedPhoto;
	/// <summary>
	/// Raised at the start of each SetPhotoPage run so a running load can tell that it is stale.
	/// </summary>
	private int									_pageLoadInt;

	/// <summary>
	/// Hides the photo modal and builds the content before the labels are localized and the top
	/// button is chosen for the active scene.
	/// </summary>
	private void Awake() {
        HideModalWidget();
        InitContent();
        
        _photoBookLabel.text = Singleton<LocalizationManager>.Instance.GetStringForKey("photoboothPhotobook").ToUpper();
        _savedTitleLabel.text = Singleton<LocalizationManager>.Instance.GetStringForKey("photoboothSavedTitle");
        _savedContentLabel.text = Singleton<LocalizationManager>.Instance.GetStringForKey("photoboothSaved");
        _savedConfirm.text = Singleton<LocalizationManager>.Instance.GetStringForKey("dictionaryExitConfirm");
        _deleteTitleLabel.text = Singleton<LocalizationManager>.Instance.GetStringForKey("photoboothDeleteTitle");
        _deleteContentLabel.text = Singleton<LocalizationManager>.Instance.GetStringForKey("photoboothDelete");
        _deleteConfirm.text = Singleton<LocalizationManager>.Instance.GetStringForKey("dictionaryExitConfirm");
        _deleteCancel.text = Singleton<LocalizationManager>.Instance.GetStringForKey("dictionaryExitDecline");
        
        
        // In the CounselorCabin scene the second top sprite replaces the first; in other scenes
        // the second is hidden.
        if (_topBtnSprite != null && _topBackgroundSprite != null) 
        {
        	string sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        	if (sceneName == "CounselorCabin")
        	{
        		_topBtnSprite.enabled = false;
        		_topBtnSprite2.enabled = true; //AOP-329 Show counselor back btn instead of config back btn
        	}
        	else
        	{
        		_topBtnSprite2.enabled = false;
        	}
        }

        NavUIController.Instance.SetRequireModalBool(false);
    }
	
    /// <summary>
    /// Puts the book 700 units below its rest position and tweens it back over 0.5 s after a 0.4 s
    /// delay, using the position saved by InitContent.
    /// </summary>
    private void AnimIn(){
        _bookSprite.transform.localPosition = new Vector3(_bookStartPos.x,_bookStartPos.y - 700,_bookStartPos.z);                                               
        iTween.Stop(_bookSprite.gameObject);     
        iTween.MoveTo(_bookSprite.gameObject, iTween.Hash("position", new Vector3(_bookStartPos.x, _bookStartPos.y, _bookStartPos.z), "time", .5f, "easetype", "easeOutQuint", "delay", 0.4f, "isLocal", true));
    }

    private void InitContent(){
        // Saved before anything moves the book, so AnimIn has the rest position to return to.
        _bookStartPos = _bookSprite.transform.localPosition;
        InitPhotos();
        StartCoroutine(SetPhotoPage());

        // The StateManager key keeps the saved voice clip to one play ever, with the key set at
        // once. The clip plays one second later through Invoke by method name, so renaming
        // PlaySavedAudio stops it.
        if (Singleton<PhotoBookManager>.Instance.SavedToCameraRoll == true)
        {
        	_modalSaved.SetActive(true);
        	if ((Singleton<StateManager>.Instance.GetInt("PhotoBookPlayedSavedAudio")) <= 0) //check & make sure this audio has never been played before
        	{
        		Invoke("PlaySavedAudio",1f);
        		Singleton<StateManager>.Instance.SetInt("PhotoBookPlayedSavedAudio", 1); //istantly record that the photobook saved audio has been played
        	}
        }
        else
        {
        	_modalSaved.SetActive(false);
        }
        // Resetting the flag keeps the saved modal from showing again the next time the book
        // opens.
        Singleton<PhotoBookManager>.Instance.SavedToCameraRoll = false;

        // Reuses the cancel handler to hide the delete modal and stop any audio.
        OnDeleteModalCancelClick();
    }

    private void PlaySavedAudio()
    {
       Singleton<AudioManager>.Instance.PlayClip(Singleton<LocalizationManager>.Instance.GetAudioClipForKey("photoboothSaved"));
    }

    public void HideModalWidget(){
    	_modalWidget.gameObject.SetActive(false);
    }

    public void HideModalSaved(){
    	_modalSaved.SetActive(false);
    	Singleton<AudioManager>.Instance.Stop();
    }

    /// <summary>
    /// In CounselorCabin this just closes the book. Elsewhere it frees the slot textures,
    /// instantiates the camera scene and destroys the book.
    /// </summary>
    public void ReturnToCamera(){

    	if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "CounselorCabin")
    	{
    		ClosePhotobook();
    		return;
    	}
    	
    	// The true argument also stops tweens on child objects.
    	iTween.Stop(gameObject,true);

    	foreach(GameObject daldedorGO in _photoItemList) {
    		GameObject.Destroy(daldedorGO.GetComponent<UITexture>().mainTexture);
    	}
    	_photoItemList.Clear();	
		_photoList.Clear();

    	Instantiate(CameraScene);
    	Destroy(gameObject);
    }

    public void ClosePhotobook(){
        iTween.Stop(gameObject,true);

        foreach(GameObject daldedorGO in _photoItemList) {
            GameObject.Destroy(daldedorGO.GetComponent<UITexture>().mainTexture);
        }
        _photoItemList.Clear();	
		_photoList.Clear();

        // Listeners run while the book still exists, before its audio stops and the object is
        // destroyed.
        OnPBClose();
        Singleton<AudioManager>.Instance.Stop();
        Destroy(gameObject);
    }

    /// <summary>
    /// With no photos it returns before recomputing, so the per-page count, page total and current
    /// page keep their earlier values.
    /// </summary>
    private void InitPhotos() {
        _photoList = Singleton<PhotoBookManager>.Instance.GetPhotos();
        if (_photoList.Count <= 0) {
            return;
        }

        _daldedorPerPageInt = _photoItemList.Count;

        // Example with 3 slots: 7 photos gives 2.33, plus 1 for the remainder is 3.33, floored to
        // 3 pages; 6 photos gives 2.0 with no remainder, so 2 pages.
        double pagesDouble = (double)_photoList.Count / _daldedorPerPageInt;
        if (_photoList.Count % _daldedorPerPageInt > 0) {
            pagesDouble += 1;
        }
        _totalDaldedorPagesInt = Convert.ToInt32(Math.Floor(pagesDouble));
        // Clamps the page after a delete; on page index 2 of 3, losing the only photo there leaves
        // 2 pages, so the page becomes 1.
        if (_curDaldedorPageInt > _totalDaldedorPagesInt - 1) {
            _curDaldedorPageInt = Math.Max(0, _totalDaldedorPagesInt - 1);
        }
    }


    /// <summary>
    /// Loads the photos of the current page one file at a time, yielding on each, and then updates
    /// the page label and the arrows.
    /// </summary>
    IEnumerator SetPhotoPage() {

        // A later page load makes this one stale; it stops once its pending photo has been read.
        int pageLoad = ++_pageLoadInt;

        foreach(GameObject daldedorGO in _photoItemList) {
            GameObject.Destroy(daldedorGO.GetComponent<UITexture>().mainTexture);
        }

        // Example with 3 slots and 7 photos: page 1 shows photos 3 to 5, and page 2 ends at 9, cut
        // to 7, so it shows photo 6 only.
        int startingDaldedor = _curDaldedorPageInt * _daldedorPerPageInt;
        int endingDaldedor = startingDaldedor + _daldedorPerPageInt;
        int totalDaldedor = _photoList.Count;
        int counter = 0;

        if (endingDaldedor > totalDaldedor) {
            endingDaldedor = totalDaldedor;
        }

        // Clear pins
        for (int i=0; i<_daldedorPerPageInt; i++) {
            UITexture curDaldedorPin = _photoItemList[i].GetComponent<UITexture>();
            curDaldedorPin.mainTexture = null;
        }

        // Set pins by range
        for (int j=startingDaldedor; j<endingDaldedor; j++) {
            Photo curPhoto = _photoList[j];
            UITexture curDaldedorPin = _photoItemList[counter].GetComponent<UITexture>();
            PhotoButton button = _photoItemList[counter].GetComponent<PhotoButton>();
            button.Photo = curPhoto;

            using (WWW www = new WWW("file://" + curPhoto.Path)) {
                yield return www;
                // A page turn or delete during the load started a newer run, so this one stops
                // before it fills a slot.
                if (pageLoad != _pageLoadInt) {
                    yield break;
                }
                if(!string.IsNullOrEmpty(www.error)) {
					Debug.LogError("Unable to load photo: " + curPhoto.Path);
					// The slot counter is not advanced, so the next photo goes into the same slot.
					continue;
				} 
				else {
					// The 4x4 size is a placeholder; LoadImageIntoTexture resizes the texture to
					// the image.
					curDaldedorPin.mainTexture = new Texture2D(4, 4, TextureFormat.RGB24, false);
					www.LoadImageIntoTexture((Texture2D)curDaldedorPin.mainTexture);
					// The button holds the same texture instance as the slot, so destroying the
					// slot texture also frees the button's.
					button.PhotoTexture = (Texture2D)curDaldedorPin.mainTexture;
				}
            }                                                
            
            counter += 1;
        }
            
		string page = string.Empty;
		// The word "page" and its space are added only when a localized string exists.
		if (Singleton<LocalizationManager>.Instance.GetStringForKey("dictionaryPage") != null){
			page = Singleton<LocalizationManager>.Instance.GetStringForKey("dictionaryPage") + " ";
		}
		// The page is shown 1-based, e.g. index 2 of 3 pages reads "3/3".
		_daldedorPageLabel.text = page + (_curDaldedorPageInt + 1) + "/" + _totalDaldedorPagesInt;

        // First page: the back arrow is hidden and the next arrow shows only with more than one
        // page. Last page: only the back arrow shows. Middle pages show both. Active state and
        // alpha are set together.
        if (_curDaldedorPageInt == 0) {
            _daldedorPrevPageSprite.gameObject.SetActive(false);
            _daldedorPrevPageSprite.alpha = 0;
            _daldedorNextPageSprite.gameObject.SetActive(_totalDaldedorPagesInt > 1);
            _daldedorNextPageSprite.alpha = _totalDaldedorPagesInt > 1 ? 1 : 0;
        }
        else if (_curDaldedorPageInt >= _totalDaldedorPagesInt-1) {
            _daldedorPrevPageSprite.gameObject.SetActive(true);
            _daldedorPrevPageSprite.alpha = 1;
            _daldedorNextPageSprite.gameObject.SetActive(false);
            _daldedorNextPageSprite.alpha = 0;
        } else {
            _daldedorPrevPageSprite.gameObject.SetActive(true);
            _daldedorPrevPageSprite.alpha = 1;
            _daldedorNextPageSprite.gameObject.SetActive(true);
            _daldedorNextPageSprite.alpha = 1;
        }
    }

    /// <summary>
    /// Grays the passive label without effect and makes the active one white with an outline;
    /// either may be null.
    /// </summary>
    private void SetActivePassiveLabel(UILabel activeLabel,UILabel passiveLabel){

    	if (passiveLabel != null) {
	    	passiveLabel.color = new Vector4(0.5f,0.5f,0.5f,1);
	    	passiveLabel.effectStyle = UILabel.Effect.None;
    	}	

    	if (activeLabel != null) {
			activeLabel.color = new Vector4(1,1,1,1);
	    	activeLabel.effectStyle = UILabel.Effect.Outline;
    	}    	
    }

    /// <summary>
    /// The modal shows the slot's own texture, not a copy, in the child object named
    /// "PhotoTexture".
    /// </summary>
    private void ShowModalWidget(UITexture curPin){
    	_modalWidget.gameObject.SetActive(true);
    	GameObject modalImageContainer = _modalWidget.gameObject.transform.FindChild("PhotoTexture").gameObject;
    	modalImageContainer.GetComponent<UITexture>().mainTexture = curPin.mainTexture;     
    }

    // EVENT_HANDLERS
    public void OnDaldedorNextPageBtnClick(){
        // The bound keeps the page index valid; the new coroutine makes any earlier load stop
        // through the load counter.
        if (_curDaldedorPageInt < _totalDaldedorPagesInt-1){
            Singleton<AudioManager>.Instance.PlaySFX("activities_genericBtnPress");
            _curDaldedorPageInt += 1;
			StartCoroutine(SetPhotoPage());           
        }
    }

    public void OnDaldedorPrevPageBtnClick(){
        if (_curDaldedorPageInt > 0){
            Singleton<AudioManager>.Instance.PlaySFX("activities_genericBtnPress");
            _curDaldedorPageInt -= 1;
            StartCoroutine(SetPhotoPage());            
        }
    }

    /// <summary>
    /// UIButton.current is the button that fired this event; the PhotoButton kept here is the one
    /// DeletePhoto and ExportPhoto act on.
    /// </summary>
    public void OnDaldedorModalClick(){
        UITexture curDaldedorPin = UIButton.current.gameObject.GetComponent<UITexture>();
        if (curDaldedorPin != null && curDaldedorPin.mainTexture != null) {
			_selectedPhoto = UIButton.current.gameObject.GetComponent<PhotoButton>();
        	ShowModalWidget(curDaldedorPin);
    	}
    }

    public void OnDeleteModalClick() {
        Singleton<AudioManager>.Instance.PlaySFX("activities_safari_takePhoto");
    
        // Same one-time pattern as the saved clip, under its own StateManager key.
        if ((Singleton<StateManager>.Instance.GetInt("PhotoBookPlayedDeleteAudio")) <= 0) //check & make sure this audio has never been played before
        {
            Singleton<AudioManager>.Instance.PlayClip(Singleton<LocalizationManager>.Instance.GetAudioClipForKey("photoboothDelete"));
            Singleton<StateManager>.Instance.SetInt("PhotoBookPlayedDeleteAudio", 1); //istantly record that the photobook delete audio has been played
        }

        _modalDelete.SetActive(true);
    }

    public void OnDeleteModalCancelClick() {
        _modalDelete.SetActive(false);
        Singleton<AudioManager>.Instance.Stop();
    }

    /// <summary>
    /// Uses the photo kept by OnDaldedorModalClick, recomputes the pages, which may move back a
    /// page, and reloads before closing both modals.
    /// </summary>
    public void DeletePhoto() {
    	Singleton<PhotoBookManager>.Instance.DeletePhoto(_selectedPhoto.Photo);
    	InitPhotos();
        StartCoroutine(SetPhotoPage());            
    	_modalDelete.SetActive(false);
        Singleton<AudioManager>.Instance.Stop();
    	HideModalWidget();
    }

    /// <summary>
    /// Saves the selected photo to the camera roll, closes the photo modal and shows the saved
    /// message.
    /// </summary>
    public void ExportPhoto() {
    	Singleton<PhotoBookManager>.Instance.SaveToCameraRoll(_selectedPhoto.Photo);
    	HideModalWidget();
    	_modalSaved.SetActive(true);
    }

    /// <summary>
    /// After the slot textures are destroyed, it forces a garbage collection and unloads unused
    /// assets.
    /// </summary>
    private void OnDestroy() {
    	// Clean up old textures
      foreach(GameObject daldedorGO in _photoItemList) {
    		GameObject.Destroy(daldedorGO.GetComponent<UITexture>().mainTexture);
    	}
    	_photoItemList.Clear();	
    	_photoList.Clear();
        GC.Collect();
        Resources.UnloadUnusedAssets();
    }
}
