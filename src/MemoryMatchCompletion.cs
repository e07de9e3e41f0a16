/*
 * Builds the end-of-game screen for memory match, choosing between a scrolling list of captured
 * cards and a retry view with a counselor. Awake hides everything, takes the SceneStateManager
 * instance, fills localized labels, enables one container from the card count and tweens in the
 * matching buttons. Start then waits 0.3 s through DelayIntro and, on the card path only, fills
 * the scroll panel from SceneStateManager.Cards and plays the localized completion clip. The
 * enabled flag of each container is the shared state Start, DelayIntro and Show read to know which
 * path is running.
 */
using System;
using System.Collections;
using UnityEngine;

public class MemoryMatchCompletion : MonoBehaviour {

	#region Variables
	[SerializeField]
	private Counselor.CounselorType _counselorType;
	private Counselor _counselor;
	[SerializeField]
	private GameObject _counselorMountPoint;

	[SerializeField]
	private UILabel _titleLabel;
	[SerializeField]
	private UILabel _contentLabel;
	[SerializeField]
	private GameObject _continueBtn;
	[SerializeField]
	private UISprite _replayBtn;
	[SerializeField]
	private UISprite _tutorialBtn;
	[SerializeField]
	private UILabel _replayLabel;
	[SerializeField]
	private UILabel _tutorialLabel;
	[SerializeField]
	private UILabel _continueLabel;

	[SerializeField]
	private UILabel _toughOneLabel;
	[SerializeField]
	private UILabel _toughOneContentLabel;

	[SerializeField]
	private GameObject _cardNGUIPrefab;
	[SerializeField]
	private UIPanel _scrollPanel;
	[SerializeField]
	private UIWidget _captureContainer;
	[SerializeField]
	private UIWidget _noCaptureContainer;

	[SerializeField]
	private string _localizationPrefix;


	private UIScrollView _uiScrollView;
	private SceneStateManager _sceneStateManager;

	/// <summary>
	/// Horizontal spacing between card widgets and the y position each is placed at, in the scroll
	/// panel's local units.
	/// </summary>
	private float _prefabWidth = 350.0f;
	private float _prefabHeight = 50.0f;
	private float _delayIntro = 0.3f;

	#endregion

	private void Awake(){
		Hide ();

		// Grab scene manager variables before it gets reset by the NavUIController
		_sceneStateManager = SceneStateManager.Instance;

		// Initalize the content and buttons.
		InitContent ();

		// Show either the scroll view or the counselor and "try again" text.
		if( _sceneStateManager.Daldedor != null || _sceneStateManager.Cards != null)
		{
			// Reached when either list is non-null, yet only Cards is read here, so Cards must be
			// non-null whenever Daldedor is.
			if( _sceneStateManager.Cards.Count > 0 ){
				// At least one captured card shows the list; Show then pops in only the continue
				// button.
				_captureContainer.enabled = true;
				_captureContainer.alpha = 1.0f;
			}
			// No capture
			else
			{
				_noCaptureContainer.enabled = true;
				_noCaptureContainer.alpha = 1.0f;

				// An empty card list brings up the counselor's fail animation after its own 0.4 s
				// wait.
				StartCoroutine( ShowCounselor() );
			}
		}
		// No Daldedor data
		else
		{
			_noCaptureContainer.enabled = true;
			_noCaptureContainer.alpha = 1.0f;
		}


		// Must follow the container choice, because Show reads _captureContainer.enabled to pick
		// which buttons to scale in.
		Show ();
	}

	private void Start(){
		// Only the retry view, enabled in Awake, clears the modal requirement on the navigation
		// controller.
		if( _noCaptureContainer.enabled ) {
			NavUIController.Instance.SetRequireModalBool(false);
		}
		StartCoroutine ( DelayIntro () );
	}

	private IEnumerator DelayIntro(){
		yield return new WaitForSeconds( _delayIntro );

		// Skipped for the retry view, so neither the card list nor the completion clip is produced
		// there.
		if( !_noCaptureContainer.enabled ) {
			// Both Daldedor and Cards are read, so both must be non-null here.
			if( _sceneStateManager.Daldedor.Count > 0 || _sceneStateManager.Cards.Count > 0 ) {
				InitScrollView();
			}
			PlayAudio ();
		}
	}

	// Hide elements in anticipation of scroll pos reset and animations
	private void Hide(){
		// _noCaptureContainer is expected whenever _captureContainer is assigned. Buttons start at
		// zero scale so Show can grow them to full size.
		if( _captureContainer != null ) {
			_captureContainer.alpha = 0.0f;
			_noCaptureContainer.alpha = 0.0f;

			_captureContainer.enabled = false;
			_noCaptureContainer.enabled = false;
		}

		_continueBtn.transform.localScale = new Vector3( 0.0f, 0.0f, 0.0f );
		if( _replayBtn != null ) {
			_replayBtn.gameObject.transform.localScale = new Vector3( 0.0f, 0.0f, 0.0f );
			_tutorialBtn.gameObject.transform.localScale = new Vector3( 0.0f, 0.0f, 0.0f );
		}
	}

	private IEnumerator ShowCounselor(){
		yield return new WaitForSeconds (0.4f);

		// When CreateCounselor returns null nothing is shown and OnDestroy has no counselor to
		// release.
		_counselor = Counselor.CreateCounselor (_counselorType);
		if (_counselor != null) {
			_counselor.transform.parent = _counselorMountPoint.transform;
			_counselor.transform.localPosition = Vector3.zero;
			_counselor.transform.localScale = Vector3.one;
			_counselor.transform.forward = _counselorMountPoint.transform.forward;

			_counselor.PlayFailAnimation ();
		}
	}

	// Show
	private void Show(){
		// Show the scroll panel.
		TweenAlpha.Begin( _scrollPanel.gameObject, 0.4f, 1.0f );

		// Show scroll panel or alt buttons
		if( _captureContainer != null ) {
			if( _captureContainer.enabled ) {
				iTween.ScaleTo (_continueBtn, iTween.Hash ("scale", new Vector3 (1.0f, 1.0f, 1.0f), "time", 0.6f, "delay", 0.4f, "easeType", "easeOutBack"));
			}
			// Fail capture
			else {
				// Replay starts 0.2 s before tutorial, so the two 0.6 s pops are staggered.
				iTween.ScaleTo (_replayBtn.gameObject, iTween.Hash ("scale", new Vector3 (1.0f, 1.0f, 1.0f), "time", 0.6f, "delay", 0.4f, "easeType", "easeOutBack"));
				iTween.ScaleTo (_tutorialBtn.gameObject, iTween.Hash ("scale", new Vector3 (1.0f, 1.0f, 1.0f), "time", 0.6f, "delay", 0.6f, "easeType", "easeOutBack"));
			}
		}else{
			iTween.ScaleTo (_continueBtn, iTween.Hash ("scale", new Vector3 (1.0f, 1.0f, 1.0f), "time", 0.6f, "delay", 0.4f, "easeType", "easeOutBack"));
		}
	}

	private void PlayAudio(){
		AudioClip audioClip = LocalizationManager.Instance.GetAudioClipForKey( _localizationPrefix+"Completion" );
		AudioManager.Instance.PlayClip ( audioClip );
	}

	// Inits the content from the localization
	private void InitContent(){
		// GetInstance the localization instance
		LocalizationManager localizationInstance = LocalizationManager.Instance;

		// Set the button labels
		if( _continueLabel != null ) {
			_continueLabel.text = localizationInstance.GetStringForKey( "dictionaryContinue" ).ToUpper();
		}
		if( _tutorialLabel != null ) {
			_tutorialLabel.text = localizationInstance.GetStringForKey( "dictionaryTutorial" ).ToUpper();
		}
		if( _replayLabel != null ) {
			_replayLabel.text = localizationInstance.GetStringForKey( "dictionaryReplay" ).ToUpper();
		}

		if( _titleLabel != null ) {
			// The title is set only when SceneStateManager holds either list; otherwise it keeps
			// its scene text.
			if( _sceneStateManager.Daldedor != null || _sceneStateManager.Cards != null ) {
				_titleLabel.text = localizationInstance.GetStringForKey( "memoryMatchCompletionText" ).ToUpper();
			}
		}

		if( _contentLabel != null ) {
			_contentLabel.text = string.Empty;
		}

		if( _toughOneLabel != null ) {
			_toughOneLabel.text = localizationInstance.GetStringForKey( "dictionaryTryAgain" ).ToUpper();
		}

		if( _toughOneContentLabel != null ) {
			_toughOneContentLabel.text = string.Empty;
		}
	}

	private void InitScrollView(){
		// Get the scroll view
		_uiScrollView = _scrollPanel.gameObject.GetComponent<UIScrollView>();
		_uiScrollView.ResetPosition();

		GameObject childObj;
		Vector3 pos;
		CardScrollPanelWidget cardWidget;

		float animTime = 0.0f;

		// Item
		int itemLength = 0;
		Texture spriteTexture = null;
		if( _sceneStateManager.Cards.Count > 0 ) {
			itemLength = _sceneStateManager.Cards.Count;
		}

		// Fewer than three cards do not fill the panel, so the content is centred in it.
		if( itemLength < 3 ) {
			_uiScrollView.contentPivot = UIWidget.Pivot.Center;
		}
	
		for (int i = 0; i < itemLength; i++) {
			childObj = NGUITools.AddChild(_scrollPanel.gameObject,_cardNGUIPrefab);

			cardWidget = childObj.GetComponent<CardScrollPanelWidget>();
			
			spriteTexture = _sceneStateManager.Cards[i].CardImage;

			pos = childObj.transform.localPosition;
			// Cards run left to right from the prefab's own x, all at y 50: card 2 sits 700 units
			// right of card 0 and animates in with 1.2, a 0.1 step per card after 1.0.
			pos.x = pos.x+(_prefabWidth*i);
			pos.y = _prefabHeight;
			childObj.transform.localPosition = pos;
			animTime = 1.0f+(i*0.1f);
			
			cardWidget.SetCardTexture(spriteTexture);
			cardWidget.AnimIn(animTime);
		}

		// Reset again so the scroll position is recomputed with the new children in place.
		_uiScrollView.ResetPosition ();
	}

	private void TestObj( GameObject item ) {
		Debug.Log( item );
	}

	/// <summary>
	/// Left-pads to three digits after a hash: 7 gives "#007", 42 gives "#042", and 1234 stays
	/// "#1234".
	/// </summary>
	private string GetDaldedorNumber( int id ) {
		string tempId = id.ToString();
		if (tempId.Length == 1) {
			tempId = "00"+tempId;
		}
		else if (tempId.Length == 2) {
			tempId = "0"+tempId;
		}
		return "#"+tempId;
	}

	void OnDestroy( ) {
		_uiScrollView = null;
		_sceneStateManager = null;
		if ( _counselor != null ) {
			Destroy (_counselor);
			_counselor = null;
		}

		// After the references are dropped, Unity is asked to unload assets no longer referenced
		// and a garbage collection is forced, so the screen's textures can be released when it
		// closes.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
}
