/*
 * Builds the end-of-round results screen for a capture scene from the shared SceneStateManager.
 * Awake hides all buttons and containers, fills the localized labels, then enables one of two
 * containers depending on whether any Daldedor or Cards were collected, and starts the button
 * tweens. If nothing was collected, a counselor is spawned after a short wait and plays its fail
 * animation, and Start clears the modal requirement. Otherwise, after _delayIntro seconds,
 * DelayIntro lays out one scroll tile per collected item and plays the localized completion clip.
 * Wherever both lists are checked, Daldedor entries take precedence over Cards.
 */
using UnityEngine;
using System.Collections;

public class PokeCaptureCompletion : MonoBehaviour {

	[SerializeField]
	Counselor.CounselorType _counselorType;
	/// <summary>
	/// Created only by ShowCounselor on the no-capture path; OnDestroy destroys it if it exists.
	/// </summary>
	Counselor _counselor;
	[SerializeField]
	GameObject _counselorMountPoint;

	[SerializeField]
	UILabel _titleLabel;
	[SerializeField]
	UILabel _contentLabel;
	[SerializeField]
	GameObject _continueBtn;
	[SerializeField]
	UISprite _replayBtn;
	[SerializeField]
	UISprite _tutorialBtn;

	[SerializeField]
	UILabel _replayLabel;
	[SerializeField]
	UILabel _tutorialLabel;

	[SerializeField]
	UILabel _continueLabel;

	[SerializeField]
	UILabel _toughOneLabel;
	[SerializeField]
	UILabel _toughOneContentLabel;

	//
	// SCROLL PANEL
	//
	[SerializeField]
	GameObject _DaldedorNGUIPrefab;

	[SerializeField]
	UIPanel _scrollPanel;

	[SerializeField]
	UIWidget _captureContainer;
	[SerializeField]
	UIWidget _noCaptureContainer;

	/// <summary>
	/// Keys are built by appending to this prefix, e.g. a prefix of "capture" gives
	/// "captureCompletion" for the audio clip and "captureCompletionContent" for the content label.
	/// </summary>
	[SerializeField]
	string _localizationPrefix;

	UIScrollView _uiScrollView;
	SceneStateManager _sceneStateManager;

	/// <summary>
	/// Horizontal spacing between scroll tiles, and the downward offset applied to every tile.
	/// </summary>
	float _prefabWidth = 400f;
	float _prefabHeight = 130f;

	float _delayIntro = 0.3f;
	
	/// <summary>
	/// Hide must run before a container is enabled, because Show branches on the enabled flag that
	/// Hide resets. _sceneStateManager must be assigned before InitContent, which reads its lists.
	/// </summary>
	void Awake() {
		Hide();
		_sceneStateManager = Singleton<SceneStateManager>.Instance;
		InitContent();

		// nocapture pinpanel bg for boss lv. and uncaught daldedors
		if(_sceneStateManager.Daldedor != null || _sceneStateManager.Cards != null) {
			// One or more collected Daldedor or cards selects the capture container. Two empty
			// lists show the no-capture container and the counselor.
			if(_sceneStateManager.Daldedor.Count > 0 || _sceneStateManager.Cards.Count > 0) {
				_captureContainer.enabled = true;
				_captureContainer.alpha = 1f;
			} else {
				_noCaptureContainer.enabled = true;
				_noCaptureContainer.alpha = 1f;
				StartCoroutine(ShowCounselor());
			}
		} else {
			_noCaptureContainer.enabled = true;
			_noCaptureContainer.alpha = 1f;
		}

		Show();
	}

	void Start() {
		// The no-capture container is enabled only when nothing was collected, so only that case
		// turns off the modal requirement.
		if(_noCaptureContainer.enabled) {
			NavUIController.Instance.SetRequireModalBool(false);
		}

		StartCoroutine(DelayIntro());
	}

	System.Collections.IEnumerator DelayIntro() {
		yield return new WaitForSeconds(_delayIntro);
		// On the no-capture path, both the tile layout and the completion audio are skipped.
		if(!_noCaptureContainer.enabled) {
			if(_sceneStateManager.Daldedor.Count > 0 || _sceneStateManager.Cards.Count > 0) {
				InitScrollView();
			}

			PlayAudio();
		}
	}

	/// <summary>
	/// Buttons are scaled to zero so that Show's tweens grow them from nothing. The null checks let
	/// this component run on a layout that has no capture containers or no replay button.
	/// </summary>
	void Hide() {
		if(_captureContainer != null) {
			_captureContainer.alpha = 0f;
			_noCaptureContainer.alpha = 0f;
			_captureContainer.enabled = false;
			_noCaptureContainer.enabled = false;
		}

		_continueBtn.transform.localScale = new Vector3(0f, 0f, 0f);
		if(_replayBtn != null) {
			_replayBtn.gameObject.transform.localScale = new Vector3(0f, 0f, 0f);
			_tutorialBtn.gameObject.transform.localScale = new Vector3(0f, 0f, 0f);
		}
	}

	/// <summary>
	/// The 0.4 s wait matches the delay of Show's first button tween. The counselor is parented to
	/// the mount point, its local position and scale are reset, and it is turned to face along the
	/// mount point's forward axis.
	/// </summary>
	IEnumerator ShowCounselor() {
		yield return new WaitForSeconds(0.4f);

		// instantiate a counselor character
		_counselor = Counselor.CreateCounselor(_counselorType);
		if (_counselor != null) {
			_counselor.transform.parent = _counselorMountPoint.transform;
			_counselor.transform.localPosition = Vector3.zero;
			_counselor.transform.localScale = Vector3.one;
			_counselor.transform.forward = _counselorMountPoint.transform.forward;
			_counselor.PlayFailAnimation();
		}
	}

	/// <summary>
	/// If the capture container is enabled, only the continue button appears. Otherwise the replay
	/// button appears, then the tutorial button 0.2 s later. A layout without _captureContainer
	/// always gets the continue button.
	/// </summary>
	void Show() {
		TweenAlpha.Begin(_scrollPanel.gameObject, 0.4f, 1f);
		if(_captureContainer != null) {
			if(_captureContainer.enabled) {
				iTween.ScaleTo(_continueBtn, iTween.Hash("scale", new Vector3(1, 1, 1), "time", .6f, "delay", 0.4f, "easeType", "easeOutBack"));
			} else {
				iTween.ScaleTo(_replayBtn.gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "time", .6f, "delay", 0.4f, "easeType", "easeOutBack"));
				iTween.ScaleTo(_tutorialBtn.gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "time", .6f, "delay", 0.6f, "easeType", "easeOutBack"));
			}
		} else {
			iTween.ScaleTo(_continueBtn, iTween.Hash("scale", new Vector3(1, 1, 1), "time", .6f, "delay", 0.4f, "easeType", "easeOutBack"));
		}
	}
	
	void PlayAudio () {
		AudioClip audio =  Singleton<LocalizationManager>.Instance.GetAudioClipForKey(_localizationPrefix+"Completion");
		Singleton<AudioManager>.Instance.PlayClip(audio);
	}

	/// <summary>
	/// Label setup runs in Awake, before Show, so the text is in place before anything becomes
	/// visible.
	/// </summary>
	void InitContent() {
		LocalizationManager localizationManager = Singleton<LocalizationManager>.Instance;

		UnityEngine.SceneManagement.Scene currentScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
		string name = currentScene.name;

		if(_continueLabel != null) {
			_continueLabel.text = localizationManager.GetStringForKey("dictionaryContinue").ToUpper();
		}

		if(_tutorialLabel != null) {
			_tutorialLabel.text = localizationManager.GetStringForKey("dictionaryTutorial").ToUpper();
		}

		if(_replayLabel != null) {
			_replayLabel.text = localizationManager.GetStringForKey("dictionaryReplay").ToUpper();
		}

		// title label
		if(_titleLabel != null) {
			// The default title is the "you got" string, then " 0 ", then the plural pins string.
			// It stays only if neither list has entries.
			string str = localizationManager.GetStringForKey("dictionaryYouGot").ToUpper() + " 0 " + localizationManager.GetStringForKey("dictionaryPins").ToUpper();
			if(_sceneStateManager.Daldedor != null || _sceneStateManager.Cards != null) {
				// The Labyrinth title replaces the default, but a nonzero count below overwrites
				// it again.
				if(name == "Labyrinth") {
					str = localizationManager.GetStringForKey("labyrinthCompletionTitle").ToUpper();
				}
				
				// The count picks the singular or plural key. With 1 Daldedor, the title is youGot
				// + " 1 " + the "dictionaryPin" string. With 3, it uses "dictionaryPins". Cards
				// are counted only when the Daldedor list is empty.
				if(_sceneStateManager.Daldedor.Count > 0) {
					if(_sceneStateManager.Daldedor.Count > 1) {
						str = localizationManager.GetStringForKey("dictionaryYouGot").ToUpper() + " " + _sceneStateManager.Daldedor.Count.ToString() + " " + localizationManager.GetStringForKey("dictionaryPins").ToUpper();			
					} else {
						str = localizationManager.GetStringForKey("dictionaryYouGot").ToUpper() + " " + _sceneStateManager.Daldedor.Count.ToString() + " " + localizationManager.GetStringForKey("dictionaryPin").ToUpper();
					}
				} else if(_sceneStateManager.Cards.Count > 0) {
					if(_sceneStateManager.Cards.Count > 1) {
						str = localizationManager.GetStringForKey("dictionaryYouGotCards").ToUpper() + " " + _sceneStateManager.Cards.Count.ToString() + " " + localizationManager.GetStringForKey("dictionaryCards").ToUpper();			
					} else {
						str = localizationManager.GetStringForKey("dictionaryYouGotCards").ToUpper() + " " + _sceneStateManager.Cards.Count.ToString() + " " + localizationManager.GetStringForKey("dictionaryCard").ToUpper();
					}
				}
			}
			_titleLabel.text = str; 
		}
		
		// content label
		if(_contentLabel != null) {
			_contentLabel.text = string.Empty;
			_contentLabel.text = localizationManager.GetStringForKey(_localizationPrefix+"CompletionContent").ToUpper();
		}

		if(_toughOneLabel != null) {
			_toughOneLabel.text = localizationManager.GetStringForKey("dictionaryTryAgain").ToUpper();
		}

		if(_toughOneContentLabel != null) {
			// The tough-one content label is always left blank.
			_toughOneContentLabel.text = string.Empty;
		}
	}

	
	//
	// SCROLL VIEW
	// 
	void InitScrollView() {
		// ResetPosition is called once before the tiles are added and again after the loop, so the
		// view settles on the final content bounds.
		_uiScrollView = _scrollPanel.gameObject.GetComponent<UIScrollView>();
		_uiScrollView.ResetPosition();
		
		// A placeholder instance. The card branch reads its Id because that branch never reassigns
		// it.
		Daldedor daldedor = new Daldedor();
		Pin pin;
		GameObject item;
		Vector3 pos;
		ScrollPanelWidget scrollPanelWidget;
		
		float animationDelay =0f;
		
		int count = 0;
		string number = string.Empty;
		Texture texture = null;
		string name = string.Empty;

		if(_sceneStateManager.Daldedor.Count > 0) {
			count = _sceneStateManager.Daldedor.Count;
		} else if(_sceneStateManager.Cards.Count > 0) {
			count = _sceneStateManager.Cards.Count;
		}

		// With fewer than 3 tiles, the content is centered. With 3 or more, the pivot set on the
		// scroll view is kept.
		if(count < 3) {
			_uiScrollView.contentPivot = UIWidget.Pivot.Center;
		}
		
		for (int i=0; i<count; i++) {
			item = NGUITools.AddChild(_scrollPanel.gameObject, _DaldedorNGUIPrefab);
			scrollPanelWidget = item.GetComponent<ScrollPanelWidget>();
			
			if(_sceneStateManager.Daldedor.Count > 0) {
				daldedor = _sceneStateManager.Daldedor[i];
				pin = Singleton<PinAwardStateManager>.Instance.GetPinForDaldedor(daldedor);
				name = Singleton<LocalizationManager>.Instance.GetStringForKey(daldedor.NameLocalizationKey);
				number = GetDaldedorNumber(daldedor.Id);
				texture = Resources.Load(daldedor.TexturePathForType(Daldedor.TextureType.Pin)) as Texture;
				// The "new" tag is shown only when the pin was not yet achieved. SetAchieved must
				// come after that read, or the tag would never show.
				scrollPanelWidget.SetNewTagActive(pin.Achieved ? false:true);
				Singleton<PinAwardStateManager>.Instance.SetAchieved(daldedor);
			} else if(_sceneStateManager.Cards.Count > 0) {
				name = Singleton<LocalizationManager>.Instance.GetStringForKey(_sceneStateManager.Cards[i].Name);
				// Card tiles reuse the number of the Daldedor created above, since daldedor is not
				// assigned in this branch.
				number = GetDaldedorNumber(daldedor.Id);
				texture = _sceneStateManager.Cards[i].CardImage;
			}
			
			pos = item.transform.localPosition;
			// Tile i is shifted i × 400 to the right and 130 down. For example, i = 2 gives x +
			// 800 and y − 130.
			pos.x = pos.x + _prefabWidth * i;
			pos.y = pos.y - _prefabHeight;
			item.transform.localPosition = pos;
			// The entry animations are staggered by 0.1 s: tile 0 starts at 1.0 s, tile 3 at 1.3
			// s.
			animationDelay = 1.0f + i * 0.1f;
			
			scrollPanelWidget.setName(name.ToUpper());
			scrollPanelWidget.setNumber(number);
			scrollPanelWidget.SetTextureStr(texture);
			scrollPanelWidget.AnimIn(animationDelay);
		}
		_uiScrollView.ResetPosition();
	}
	
	void TestObj ( GameObject item ) {
		Debug.Log(item);
	}
	
	/// <summary>
	/// Left-pads the id to three digits and adds "#". For example, 7 gives "#007", 42 gives "#042",
	/// 123 gives "#123", and 1234 stays "#1234".
	/// </summary>
	string GetDaldedorNumber(int id) {
		string s = id.ToString();
		if(s.Length == 1) {
			s = "00"+s;
		} else if(s.Length == 2) {
			s = "0"+s;
		}
		return "#"+s;
	}
	
	void OnDestroy() {
		_uiScrollView = null;
		_sceneStateManager = null;
		if(_counselor != null) {
			Destroy(_counselor);
			_counselor = null;
		}
	}
}
