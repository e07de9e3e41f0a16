/*
 * Plays a scripted tutorial: Awake hides the UI panel, callouts and guess buttons and parks the
 * timer sprite 300 units up, then Show, started 0.4s after Start, flies the 3D camera along a path
 * for 5 seconds. Five Timer components added to this object then bring in the background, timer,
 * shadow, guess buttons and play button in turn. Clicking play hides the button, fades the panel
 * and hands control to the ActivityScene on this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialSceneAnimation : MonoBehaviour 
{
	[SerializeField] private UIWidget _backgroundCoverContainer; //- Fade in
	//- Fade in Timer Callout
	[SerializeField] private UILabel _timerLabel;
	[SerializeField] private UILabel _shadowLabel;
	[SerializeField] private UILabel _daldedorLabel;
	
	[SerializeField] private UISprite _timerSprite; //- Animate in
	[SerializeField] private List<UISprite> _buttonSprites; //- Animate Guesses
	
	[SerializeField] private UIWidget _daldedorShadowWidget; //- Fade in
	
	[SerializeField] private UIWidget _timerCalloutWidget;
	[SerializeField] private UIWidget _shadowCalloutWidget;
	[SerializeField] private UIWidget _daldedorCalloutWidget;

	[SerializeField] private Camera _3dCam; //- Animate in
	[SerializeField] private Transform[] _introPath; //- Path for 3dcam
	[SerializeField] private Transform _cameraLookPoint; //- Camera's target and animated with it
	[SerializeField] private Transform _tentCenter;
	
	[SerializeField] private UISprite _playBtnSprite; //- Zoom in
	
	[SerializeField] private UILabel _pokeLabel1;
	[SerializeField] private UILabel _pokeLabel2;
	[SerializeField] private UILabel _pokeLabel3;
	
	[SerializeField] private GameObject _UIRoot;
	private UIPanel _uiPanel;
	private Vector3 _startingTimerPos;
	/// <summary>
	/// Seconds that Start waits before Show runs.
	/// </summary>
	float _delayIntro = 0.4f;
	
	void Awake() 
	{
		// Missing references are only logged; Awake carries on into Hide.
		if(_playBtnSprite == null)
		{
			Debug.LogError("_playBtn is not set!", this);
		}
		if(_UIRoot == null)
		{
			Debug.LogError("_UIRoot is not set!", this);
		}
		Hide();
		InitContent();
		_3dCam.transform.LookAt(_cameraLookPoint);
	}
	
	private void InitContent()
	{
		// Marks the session as in the tutorial; the intro scene clears the same flag.
		Singleton<SessionStateManager>.Instance.SceneTutorialActivated = true;
		LocalizationManager localization = Singleton<LocalizationManager>.Instance;
		if(_timerLabel != null)
		{
			_timerLabel.text = localization.GetStringForKey("quizGuessTutorialTimer");
		}
		if(_shadowLabel != null)
		{
			_shadowLabel.text = localization.GetStringForKey("quizGuessTutorialShadow");
		}
		if(_daldedorLabel != null)
		{
			_daldedorLabel.text = localization.GetStringForKey("quizGuessTutorialDaldedor");
		}
		if(_pokeLabel1 != null)
		{
			// The three guess-button name labels show their localized names in upper case.
			_pokeLabel1.text = localization.GetStringForKey("Raichu").ToUpper();
		}
		if(_pokeLabel2 != null)
		{
			_pokeLabel2.text = localization.GetStringForKey("Lapras").ToUpper();
		}
		if(_pokeLabel3 != null)
		{
			_pokeLabel3.text = localization.GetStringForKey("Bewear").ToUpper();
		}
	}

	private void Start() 
	{
		StartCoroutine(DelayIntro());
	}
	
	//Delay intro so menu scene can load.
	private IEnumerator DelayIntro()
	{
		yield return new WaitForSeconds(_delayIntro);
		Show();
	}
	
	private void Hide() 
	{
		// _uiPanel is fetched here, so Show and AnimOut rely on Hide having run.
		_uiPanel = _UIRoot.GetComponent<UIPanel>();
		_uiPanel.alpha = 0; //hide everything in root container
		_backgroundCoverContainer.alpha = 0; //hide background widget container
		
		_daldedorShadowWidget.alpha = 0;
		
		// Records the designed timer position before the zero-time move pushes it 300 up, so
		// AnimTimerIn can slide it back.
		_startingTimerPos = _timerSprite.gameObject.transform.localPosition;
		
		_timerCalloutWidget.alpha = 0;
		_shadowCalloutWidget.alpha = 0;
		_daldedorCalloutWidget.alpha = 0;
		
        _playBtnSprite.gameObject.SetActive(false);
		
		for(int i = 0; i < _buttonSprites.Count; i++)
		{
			GameObject button = _buttonSprites[i].gameObject;
			// Guess buttons start at zero scale; AnimButtonsIn grows them back to 1.
			button.transform.localScale = new Vector3(0, 0, 0);
		}
		
		iTween.MoveTo(_timerSprite.gameObject, iTween.Hash("position", new Vector3(_startingTimerPos.x, 
		                               _startingTimerPos.y + 300, _startingTimerPos.z), "time", 0, "islocal", true));
		
	}
	
	private void Show()
	{
		_uiPanel.alpha = 1; //show content
		// The camera flight takes 5 seconds, matching delay below, so the overlays begin once it
		// ends.
		AnimCamera(5, 0.5f);
		
		float delay = 5.0f;
		
		// Each step gets its own Timer on this object, counted from Show: background at 5s, timer
		// at 7s, shadow at 8s, guess buttons at 9s and play button at 9.5s, which is 9.9s after
		// Start.
		Timer bgTimer = this.gameObject.AddComponent<Timer>();
		bgTimer.RegisterOnCompleteCallback(AnimBackgroundIn);
		bgTimer.StartTimer(delay);
		
		Timer timerTimer = this.gameObject.AddComponent<Timer>();
		timerTimer.RegisterOnCompleteCallback(AnimTimerIn);
		timerTimer.StartTimer(delay + 2.0f);
		
		Timer shadowTimer = this.gameObject.AddComponent<Timer>();
		shadowTimer.RegisterOnCompleteCallback(AnimShadowIn);
		shadowTimer.StartTimer(delay + 3.0f);
		
		Timer pokeTimer = this.gameObject.AddComponent<Timer>();
		pokeTimer.RegisterOnCompleteCallback(AnimButtonsIn);
		pokeTimer.StartTimer(delay + 4.0f);
		
		Timer playTimer = this.gameObject.AddComponent<Timer>();
		playTimer.RegisterOnCompleteCallback(AnimPlayBtnIn);
		playTimer.StartTimer(delay + 4.5f);
	}
	
	private void AnimCamera(float time, float delay)
	{
		// The camera follows the _introPath points while facing the look point, which moves toward
		// the tent center over the same time, so the view pans as it flies.
		iTween.MoveTo(_3dCam.gameObject, iTween.Hash("path", _introPath, "time", time, "lookTarget", _cameraLookPoint, "easetype", "easeInOutSine"));
		iTween.MoveTo(_cameraLookPoint.gameObject, iTween.Hash("position", new Vector3(_tentCenter.localPosition.x, _tentCenter.localPosition.y, _tentCenter.localPosition.z), "time", time, "easetype", "easeInOutSine"));
	}
	
	private void AnimOut()
	{
		TweenAlpha.Begin(_uiPanel.gameObject, 0.25f, 0f);
		
		StartCoroutine(DelayOutro());
		
	}
	
	private IEnumerator DelayOutro()
	{
		// Waits past the 0.25s panel fade before continuing.
		yield return new WaitForSeconds(0.4f);
		ActivityScene activityScene = this.GetComponent<ActivityScene>();
		activityScene.OnContinueButtonClicked();
	}

	private void AnimBackgroundIn()
	{
		TweenAlpha.Begin(_backgroundCoverContainer.gameObject, 0.4f, 1.0f);
	}
	
	private void AnimTimerIn()
	{
		iTween.MoveTo(_timerSprite.gameObject, iTween.Hash("position", new Vector3(_startingTimerPos.x, 
		                               _startingTimerPos.y, _startingTimerPos.z), "time", 0.4f, "easeType", "easeOutCirc", "islocal", true));
		                               
		TweenAlpha.Begin(_timerCalloutWidget.gameObject, 0.6f, 1.0f);
	}
	
	private void AnimShadowIn()
	{
		TweenAlpha.Begin(_daldedorShadowWidget.gameObject, 0.4f, 1.0f);
		TweenAlpha.Begin(_shadowCalloutWidget.gameObject, 0.6f, 1.0f);
	}
	
	private void AnimButtonsIn()
	{
		GameObject button;
		float delay = 0f;
		for(int i = 0; i < _buttonSprites.Count; i++)
		{
			button = _buttonSprites[i].gameObject;
			// Buttons pop in staggered by 0.05s: the first three start at 0.1, 0.15 and 0.2s.
			delay = 0.1f + i * 0.05f;
			iTween.ScaleTo(button, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.25f, "delay", delay, "easeType", "easeOutBack"));
		}
		
		TweenAlpha.Begin(_daldedorCalloutWidget.gameObject, 0.8f, 1.0f);
	}
	
	private void AnimPlayBtnIn()
	{
		_playBtnSprite.gameObject.SetActive(true);
	}
	
	public void OnPlayBtnClicked()
	{
		// The play button is hidden at once, so a second click cannot start the outro again.
		_playBtnSprite.gameObject.SetActive(false);
		AnimOut();
	}
	
	private void OnDestroy()
	{
		// Stops this object's and its children's tweens when it is destroyed.
		iTween.Stop(gameObject, true);
	}
}
