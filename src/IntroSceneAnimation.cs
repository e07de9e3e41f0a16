/*
 * Runs an activity's intro screen: a counselor character is spawned at a mount point, the UI is
 * snapped off-screen in Awake and tweened back in after a one-second delay, and localized blurbs
 * are typed out one at a time in a word bubble. Each tap on the full-screen advance button either
 * finishes the current typing, swaps to the next blurb, or, once the last blurb is shown, starts
 * the game. CurrentIntroText holds the text one step ahead, so null means the blurb on screen is
 * the last. Play, tutorial and the final tap share isCounselorFading, so only the first of them
 * hides the UI and hands control to ActivityScene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;

public class IntroSceneAnimation : MonoBehaviour 
{
	[SerializeField] private Counselor.CounselorType _counselorType;
	private Counselor _counselor;
	[SerializeField] private GameObject _counselorMountPoint;
	[SerializeField] private GameObject _content;
	[SerializeField] private UIWidget _wordBubbleContainer;
	[SerializeField] private UIButton _nextIntroStringBtn;
	private BoxCollider _introButtonBoxCollider;
	[SerializeField] private GameObject _wordBubble;
	[SerializeField] private UISprite _playBtn;
	[SerializeField] private UISprite _playSprite;
	[SerializeField] private UISprite _tutorialBtn;
	[SerializeField] private UISprite _tutorialSprite;
	[SerializeField] private string _localizationPrefix;
	[SerializeField] private Transform _camera;
	[SerializeField] private Transform _lookPoint;
	[SerializeField] private GameObject _UIRoot;
	/// <summary>
	/// Seconds that Start waits before Show tweens the UI in.
	/// </summary>
	private float _delayIntro = 1.0f;
	private ActivityScene _sceneController;
	private UnityEngine.Vector3 _startingTrainerPos;
	private UnityEngine.Vector3 _startingWordBubblePos;
	private UnityEngine.Vector3 _startingPlayBtnPos;
	private UnityEngine.Vector3 _startingTutorialBtnPos;
	private UnityEngine.Vector3 _startingNextIntroStringPos;
	private UIPanel _uiPanel;
	
	/// <summary>
	/// One-based index into the localization keys: with prefix P, the visible blurb is key P +
	/// "Intro" + IntroIndex.
	/// </summary>
	private int IntroIndex = 1;
	private TypewriterEffect _typeEffect;
	private bool _playGame = false;
	private UILabel _labelContent; 
	private AudioClip CurrentAudioClip;
	/// <summary>
	/// Holds the text of the next blurb, not the one shown; null marks the shown blurb as the last,
	/// which switches taps from advancing to playing.
	/// </summary>
	private string CurrentIntroText;
	[SerializeField] private bool _fadeOutOnPlay;
	private bool isCounselorFading = false;
	
	
	private void Awake() 
	{
		// A zero-time Hide records the designed positions of the bubble and buttons before moving
		// them off-screen, so Show can tween them back.
		Hide(0.0f);
		InitContent();
		if(_camera && _lookPoint)
		{
		   _camera.LookAt(_lookPoint);
		}
	}
	
	private void Start() 
	{
		isCounselorFading = false;
		_counselor = Counselor.CreateCounselor(_counselorType);

		if(_counselor != null)
		{
			_counselor.transform.parent = _counselorMountPoint.transform;
			_counselor.transform.localPosition = Vector3.zero;
			_counselor.transform.localScale = Vector3.one;
			_counselor.transform.forward = _counselorMountPoint.transform.forward;
		}
		else
		{
			Debug.LogError("[IntroSceneAnimation]Failed to load counselor", this);
		}

		StartCoroutine(DelayIntro());
	}
	
	//Delay intro so menu scene can load.
	private IEnumerator DelayIntro()
	{
		yield return new WaitForSeconds(_delayIntro);
		Show();
	}
	
	private void Hide(float time) 
	{
		// _uiPanel is only fetched here, so Show depends on Hide having run first.
		_uiPanel = _UIRoot.GetComponent<UIPanel>();
		TweenAlpha.Begin(_uiPanel.gameObject, time, 0.0f);
		TweenAlpha.Begin(_wordBubbleContainer.gameObject, time, 0.0f);

		// Positions are re-read on every call; on the later 0.4s exit call they hold wherever Show
		// left the widgets.
		_startingWordBubblePos  = _wordBubble.transform.localPosition;
		_startingPlayBtnPos = _playBtn.transform.localPosition;
		_startingTutorialBtnPos = _tutorialBtn.transform.localPosition;

		// Offsets are in local units: the bubble drops 200, the play button goes 200 right and 200
		// down, the tutorial button 200 left and 200 down.
		iTween.MoveTo(_wordBubble, iTween.Hash("position", new Vector3(_startingWordBubblePos.x, 
		                               _startingWordBubblePos.y-200, _startingWordBubblePos.z), "time", time, "islocal", true));
		iTween.MoveTo(_playBtn.gameObject, iTween.Hash("position", new Vector3(_startingPlayBtnPos.x+200, 
		                               _startingPlayBtnPos.y-200, _startingPlayBtnPos.z), "time", time, "islocal", true));
		iTween.MoveTo(_tutorialBtn.gameObject, iTween.Hash("position", new Vector3(_startingTutorialBtnPos.x-200, 
		                               _startingTutorialBtnPos.y-200, _startingTutorialBtnPos.z), "time", time, "islocal", true));
		
		// Sprites collapse to zero scale only after a 0.6s delay, with zero tween time.
		AnimButtonsOut(_tutorialSprite.gameObject, 0.6f, 0.0f);
		AnimButtonsOut(_playSprite.gameObject, 0.6f, 0.0f);
	}
	
	private void InitContent()
	{
		_sceneController = this.transform.GetComponent<ActivityScene>();
		Singleton<SessionStateManager>.Instance.SceneTutorialActivated = false;
		// Setup speech bubble copy.
		_labelContent = _content.GetComponent<UILabel>();
		if(_labelContent!=null)
		{
			// Loads blurb 1 into the label, then reads blurb 2 into CurrentIntroText as the
			// look-ahead; a prefix of "Quiz" gives keys "QuizIntro1" and "QuizIntro2".
			CurrentIntroText = Singleton<LocalizationManager>.Instance.GetStringForKey(_localizationPrefix +"Intro" + IntroIndex);
			_labelContent.text = CurrentIntroText;
			CurrentIntroText  = Singleton<LocalizationManager>.Instance.GetStringForKey(_localizationPrefix +"Intro" + (IntroIndex+1));
		}
		
		_introButtonBoxCollider = _nextIntroStringBtn.gameObject.GetComponent<BoxCollider>();
		// The advance button's collider covers the whole screen so a tap anywhere advances. Its
		// center is offset against the button's own y: with a 768-pixel-high screen and the button
		// at local y -300, center y is 384 + (-150) = 234.
		Vector3 introButtonBoxSize = new Vector3(Screen.width , Screen.height, 1);
		_introButtonBoxCollider.size = introButtonBoxSize;
		
		Vector3 centerPoint = new Vector3(0, Screen.height/2+(_nextIntroStringBtn.gameObject.transform.localPosition.y/2),0);
		_introButtonBoxCollider.center = centerPoint;
	}
	
	private void Show() 
	{
		_uiPanel.alpha = 1.0f;

		// Word Bubble
		iTween.MoveTo(_wordBubble, iTween.Hash("onstart", "ShowWordBubbleContainer", "onstarttarget", this.gameObject,  "position", new Vector3(_startingWordBubblePos.x, _startingWordBubblePos.y, _startingWordBubblePos.z), 
		                               "time", 0.4f, "delay", 0.2f, "easeType", "easeOutBack", "islocal", true));
		// The bubble tween started above calls ShowWordBubbleContainer as it begins, restoring the
		// container alpha that Hide zeroed; the buttons follow 0.2s after the bubble.
		iTween.MoveTo(_playBtn.gameObject, iTween.Hash("position", new Vector3(_startingPlayBtnPos.x, _startingPlayBtnPos.y, _startingPlayBtnPos.z), 
		                               "time", 0.6f, "delay", 0.4f, "easeType", "easeOutQuint", "islocal", true));
		iTween.MoveTo(_tutorialBtn.gameObject, iTween.Hash("position", new Vector3(_startingTutorialBtnPos.x, _startingTutorialBtnPos.y, _startingTutorialBtnPos.z), 
		                               "time", 0.6f, "delay", 0.4f, "easeType", "easeOutQuint", "islocal", true));


		// Sprites spin to 720 degrees and grow back to full scale, starting 0.6s in.
		AnimButtonsIn(_tutorialSprite.gameObject, 0.6f);
		AnimButtonsIn(_playSprite.gameObject, 0.6f);
		
		// Audio uses the same key as the visible blurb, so prefix + "Intro1" on the first Show.
		CurrentAudioClip = Singleton<LocalizationManager>.Instance.GetAudioClipForKey(_localizationPrefix +"Intro" + IntroIndex);
		Singleton<AudioManager>.Instance.PlayClip(CurrentAudioClip);
		AddTypewriterEffect(_labelContent);
		
		_typeEffect = _labelContent.gameObject.GetComponent<TypewriterEffect>(); 
		EventDelegate.Add(_typeEffect.onFinished, OnTypeWriterFinished);
	}

	private void AnimButtonsIn(GameObject buttonSprite, float delay)
	{
		float time = 0.7f;
		iTween.ScaleTo(buttonSprite, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", time, "delay", delay, "easeType", "easeOutQuint"));
		iTween.RotateTo(buttonSprite, iTween.Hash("rotation", new Vector3(0,0,720), "delay", delay, "easetype", "easeOutQuint", "time", time));
	}

	private void AnimButtonsOut(GameObject buttonSprite, float delay, float time)
	{
		iTween.ScaleTo(buttonSprite, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time", time, "delay", delay, "easeType", "easeOutQuint"));
		iTween.RotateTo(buttonSprite, iTween.Hash("rotation", new Vector3(0,0,0), "delay", delay, "easetype", "easeOutQuint", "time", time));
	}

	private void ShowWordBubbleContainer()
	{
		_wordBubbleContainer.alpha = 1.0f;
	}
	
	public void NextIntroBlurb()
	{
		// Set by whichever of play, tutorial or tap gets there first; the screen then only hides
		// and moves on once.
		if(isCounselorFading) return;
		Singleton<AudioManager>.Instance.PlaySFX("activities_dialogAdvancePress");
		// Three cases: text still typing is completed at once; a finished blurb with a look-ahead
		// fades out to load the next; a finished last blurb starts play in this same call.
		if(_typeEffect.isActive)
		{
			// On the last blurb, completing the typing also turns the advance button.
			if(CurrentIntroText==null)
			{
				_typeEffect.Finish();
				RotatePlayButton();
			}
			else
			{
				_typeEffect.Finish();
			}
		}
		else
		{
			if(CurrentIntroText!=null) 
			{
				// The button stays disabled until IntroFadeCompleted, so taps during the 0.3s fade
				// and rise cannot queue a second advance.
				_nextIntroStringBtn.isEnabled = false;
				TweenAlpha.Begin(_labelContent.gameObject, 0.2f, 0.0f);
				iTween.MoveTo(_labelContent.gameObject, iTween.Hash("position",new Vector3(_labelContent.transform.localPosition.x,_labelContent.transform.localPosition.y+25.0f,_labelContent.transform.localPosition.z), "time", 0.3f, "oncomplete", "IntroFadeCompleted",
			                               "oncompletetarget", this.gameObject, "isLocal", true));
			}
			else if(!_typeEffect.isActive && CurrentIntroText==null)
			{
				_typeEffect.Finish();
				RotatePlayButton();
				// Setting _playGame here lets the check below start the game on this same tap.
				_playGame=true;
			}
		}
		if(_playGame)
		{
			Singleton<AudioManager>.Instance.Stop();
			StartCoroutine(HideUIAndPlayGame());
			if(!isCounselorFading)
			{
				isCounselorFading = true;
				_counselor.FadeOut(0.2f);
			}
			// Key "<scene name>played" stores 1 once the scene has been left through play or
			// tutorial; a nonzero value reads as true, so the black scene fade happens only on
			// repeat visits and only when _fadeOutOnPlay is set.
			string gamePlayed = SceneManager.GetActiveScene().name+"played";
			int levelPlayed = Singleton<StateManager>.Instance.GetInt(gamePlayed);
			if(_fadeOutOnPlay && System.Convert.ToBoolean(levelPlayed)==true)
			{
				SceneFade.FadeOut(new Color(0,0,0));
			}
		}
	}
	
	public void PlayTutorial()
	{
		if(isCounselorFading) return;
		Singleton<AudioManager>.Instance.PlaySFX("activities_genericBtnPress");
		StartCoroutine(HideUIAndPlayTutorial());
		if(!isCounselorFading)
		{
			isCounselorFading = true;
			_counselor.FadeOut(0.2f);

		}
	}
	public void PlayGame()
	{
		if(isCounselorFading) return;

		Singleton<AudioManager>.Instance.PlaySFX("activities_genericBtnPress");
		StartCoroutine(HideUIAndPlayGame());

		if(!isCounselorFading)
		{
			isCounselorFading = true;
			_counselor.FadeOut(0.2f);
		}
		string gamePlayed = SceneManager.GetActiveScene().name+"played";
		int levelPlayed = Singleton<StateManager>.Instance.GetInt(gamePlayed);
		if(_fadeOutOnPlay && System.Convert.ToBoolean(levelPlayed)==true)
		{
			SceneFade.FadeOut(new Color(0,0,0));
		}
	}
	
	private IEnumerator HideUIAndPlayTutorial()
	{
		Hide(0.4f);
		// Waits 0.6s, longer than the 0.4s hide, before marking the scene as played and
		// continuing.
		yield return new WaitForSeconds(0.6f);
		string gamePlayed = SceneManager.GetActiveScene().name+"played";
		Singleton<StateManager>.Instance.SetInt(gamePlayed, 1);
		_sceneController.OnContinueButtonClicked();
	}

	private IEnumerator HideUIAndPlayGame()
	{
		Hide(0.4f);
		
		yield return new WaitForSeconds(0.5f);
		string gamePlayed = SceneManager.GetActiveScene().name+"played";
		int levelPlayed = Singleton<StateManager>.Instance.GetInt(gamePlayed);
		// A first visit (stored value 0) routes through OnContinueButtonClicked like the tutorial;
		// later visits call OnPlayButtonClicked. Both write 1, so the next visit takes the play
		// branch.
		if(System.Convert.ToBoolean(levelPlayed)==true)
		{
			Debug.Log("going through gameplay button");
			Singleton<StateManager>.Instance.SetInt(gamePlayed, 1);
			_sceneController.OnPlayButtonClicked();
		}
		else
		{
			Debug.Log("going through intro button");
			Singleton<StateManager>.Instance.SetInt(gamePlayed, 1);
			_sceneController.OnContinueButtonClicked();
		}
	}
	
	public void OnTypeWriterFinished()
	{
		// Fires when typing ends on its own; only the last blurb turns the button.
		if(CurrentIntroText==null)
		{
			RotatePlayButton();
		}
	}
	
	private void AddTypewriterEffect(UILabel curContent)
	{
		// Any previous TypewriterEffect is removed and a fresh one added so each blurb types from
		// its start at 50 characters per second.
		if(curContent.gameObject.GetComponent<TypewriterEffect>())
			Destroy(curContent.gameObject.GetComponent<TypewriterEffect>());
		
		_typeEffect = curContent.gameObject.AddComponent<TypewriterEffect>(); 
		EventDelegate.Add(_typeEffect.onFinished, OnTypeWriterFinished);
		_typeEffect.keepFullDimensions = true;
		_typeEffect.charsPerSecond = 50;
	}
	
	private void IntroFadeCompleted()
	{
		_nextIntroStringBtn.isEnabled = true;
		// The label rose 25 while fading out; dropping it 50 here and tweening 25 up below returns
		// it to its resting y, so a rest of 0 goes 25, then -25, then 0.
		Vector3 _labelContentPos = new Vector3(_labelContent.gameObject.transform.localPosition.x,_labelContent.gameObject.transform.localPosition.y-50.0f,_labelContent.gameObject.transform.localPosition.z);
		_labelContent.gameObject.transform.localPosition = _labelContentPos;
		// If the new key has no text, the label keeps the previous blurb.
		IntroIndex++;
		CurrentIntroText = Singleton<LocalizationManager>.Instance.GetStringForKey(_localizationPrefix +"Intro" + IntroIndex);
		
		if(CurrentIntroText!=null)
		{
			_labelContent.text = CurrentIntroText;
		}
		
		// Re-reads the look-ahead for the following index, so null here marks the blurb just
		// loaded as the last.
		CurrentIntroText  = Singleton<LocalizationManager>.Instance.GetStringForKey(_localizationPrefix +"Intro" + (IntroIndex+1));
		CurrentAudioClip = Singleton<LocalizationManager>.Instance.GetAudioClipForKey(_localizationPrefix + "Intro" + IntroIndex);

		// Audio restarts only when the new blurb has a clip; otherwise the previous clip keeps
		// playing.
		if(CurrentAudioClip!=null)
		{
			Singleton<AudioManager>.Instance.Stop();
			Singleton<AudioManager>.Instance.PlayClip(CurrentAudioClip);
			CurrentAudioClip = Singleton<LocalizationManager>.Instance.GetAudioClipForKey(_localizationPrefix + "Intro" + (IntroIndex+1));
		}
		TweenAlpha.Begin(_labelContent.gameObject, 0.2f, 1.0f);
		if(IntroIndex!=1)
		{
			iTween.MoveTo(_labelContent.gameObject, iTween.Hash("position",new Vector3(_labelContent.transform.localPosition.x,_labelContent.transform.localPosition.y+25.0f,_labelContent.transform.localPosition.z), "time", 0.3f, "isLocal", true));
		}
		AddTypewriterEffect(_labelContent);	
	}
	
	private void RotatePlayButton()
	{
		iTween.RotateTo(_nextIntroStringBtn.gameObject, iTween.Hash("rotation", new Vector3(_nextIntroStringBtn.gameObject.transform.rotation.x, _nextIntroStringBtn.gameObject.transform.rotation.y, _nextIntroStringBtn.gameObject.transform.rotation.z+90), 
			"time", 0.3f, "isLocal", true));
		// Width and height swap to follow the button's turn, so a 1024x768 screen gives a 768x1024
		// box, and the center moves onto the x axis.
		Vector3 introButtonBoxSize = new Vector3(Screen.height , Screen.width, 1);
		_introButtonBoxCollider.size = introButtonBoxSize;
		Vector3 centerPoint = new Vector3(Screen.height/2+(_nextIntroStringBtn.gameObject.transform.localPosition.y/2),0, 0);
		_introButtonBoxCollider.center = centerPoint;
		
	}
	
	private void OnDestroy()
	{
		// Stops tweens on this object and its children before releasing references, then unloads
		// unused assets and forces a collection.
		iTween.Stop(gameObject,true);
		_uiPanel = null;
		_sceneController = null;
		_labelContent = null;
		_introButtonBoxCollider = null;
		if(_typeEffect != null)
		{
			Destroy(_typeEffect);
			_typeEffect = null;
		}

		Destroy(_counselor);
		_counselor = null;
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}
}
