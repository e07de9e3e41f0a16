/*
 * Drives an animated three-page tutorial intro. Awake records each GUI widget's resting position
 * and pushes it off-screen, fills labels from localization, and parks the ball under the camera.
 * Start moves the camera and grass, and after _delayIntro seconds Show fades in the background and
 * first page and starts a one-second Timer. When that Timer ends, the covers slide back, and the
 * bottom cover's tween completion moves the ball to launch and brings the target in. A 1-based
 * _currentPageInt is changed only through SetPage, by swipes, background taps or page buttons. The
 * play button fades the scene out and then continues through ActivityScene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PokeCaptureTutorial : MonoBehaviour
{	
	public PokeBall PokeBall;

	public GameObject GrassFront;
	public GameObject GrassBack;
	public GameObject Camera;

	public UILabel UICurrentTimeLabel;
	public UILabel UIBestTimeLabel;
	public UILabel UILiveCurrentTimeLabel;
	public UILabel UILiveBestTimeLabel;
	
	[SerializeField]
	private UIWidget _backgroundCoverContainer;
	[SerializeField]
	private UISprite _timerSprite;
	[SerializeField]
	private UIWidget _timerCalloutWidget;
	[SerializeField]
	private UIWidget _leftCoverWidget;
	[SerializeField]
	private UIWidget _rightCoverWidget;
	[SerializeField]
	private UISprite _bottomCoverSprite;
	
	[SerializeField]
	private List<UIWidget> _pageWidgets;
	[SerializeField]
	private List<UISprite> _navBtnSprites;
		
	[SerializeField]
	private UIWidget _navContainer;

	[SerializeField]
	private UILabel _page1DaldedorLabel;
	[SerializeField]
	private UILabel _page2ThrowLabel;
	[SerializeField]
	private UILabel _page3TimerLabel;
	[SerializeField]
	private UILabel _page3DaldedorLabel;
	[SerializeField]
	private UILabel _page3UltraballLabel;

	[SerializeField]
	private GameObject _daldedorTarget;
	[SerializeField]
	private GameObject _daldedorInnerTarget;

	private Vector3 _startingTimerPos;
	private Vector3 _leftCoverPos;
	private Vector3 _rightCoverPos;
	private Vector3 _bottomCoverPos;
	private Vector3 _daldedorEndPos;
	
	[SerializeField]
	private GameObject _pokeballStartingPosition;
	[SerializeField]
	private GameObject _pokeballLaunchingPosition;
	
	/// <summary>
	/// Seconds between Start and Show. For the first 4 seconds the camera move plays with no GUI.
	/// </summary>
	private float _delayIntro = 3.0f;
		
	/// <summary>
	/// 1-based; ShowPage and SetNav subtract 1 to index the page and nav lists.
	/// </summary>
	private int _currentPageInt = 1;
	private int _totalPageInt = 3;

	/// <summary>
	/// Hide runs here, once, so it captures the widgets' editor positions before offsetting them. A
	/// second call would record the off-screen positions as resting ones.
	/// </summary>
	private void Awake()
	{
        Hide();
		InitContent();

		// Only one touch is tracked during the tutorial.
		Input.multiTouchEnabled = false;
		
		if(_pokeballStartingPosition != null)
		{
			if(PokeBall != null)
			{
				// Parented to the camera so the ball travels with the camera's forward move; the
				// 0.5 scale is applied after parenting and is relative to the camera.
				PokeBall.transform.parent = Camera.transform;
				PokeBall.transform.position = _pokeballStartingPosition.transform.position;
				PokeBall.transform.forward = _pokeballStartingPosition.transform.forward;
				PokeBall.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			}
			else
			{
				Debug.LogError("[PokeCaptureTutorial] pokeball is not set", this);
			}
		}
		else
		{
			Debug.LogError("[PokeCaptureTutorial] _pokeballStartingPosition is not set", this);
		}
	}
	
	/// <summary>
	/// Called by name from the bottom cover tween's oncomplete string, so a rename must update that
	/// string too.
	/// </summary>
	private void MovePokeBallToLaunch()
	{
		iTween.MoveTo(PokeBall.gameObject, iTween.Hash("position", _pokeballLaunchingPosition.transform.position, "time", 0.6f, "easetype", "easeOutBack"));
		
		AnimPokmeonIn();
	}
	
	private void Start()
	{
		AnimCamera();
		StartCoroutine(DelayNGUI());
	}
	
	private void OnDisable()
	{
		EasyTouch.On_SwipeEnd -= On_SwipeEnd;
	}
	
	private void AnimCamera()
	{
		// Camera moves 7 units along z over 4s after 0.5s; back grass then front grass rise 2
		// units, 0.5s apart.
		iTween.MoveAdd(Camera, iTween.Hash("amount", new Vector3(0, 0, 7), "time", 4.0f, "delay", 0.5f, "easetype", "easeInOutCubic"));
		iTween.MoveAdd(GrassBack, iTween.Hash("amount", new Vector3(0, 2, 0), "time", 2.0f, "delay", 1.0f));
		iTween.MoveAdd(GrassFront, iTween.Hash("amount", new Vector3(0, 2, 0), "time", 2.0f, "delay", 1.5f));
	}
	
	private void AnimBackgroundIn()
	{
		TweenAlpha.Begin(_backgroundCoverContainer.gameObject, 0.2f, 1.0f);
	}
	
	private void AnimGUIIn()
	{
		// Returns the timer to the local position Hide saved, from 300 units above it.
		iTween.MoveTo(_timerSprite.gameObject, iTween.Hash("position", new Vector3(_startingTimerPos.x, _startingTimerPos.y, _startingTimerPos.z), "time", 0.4f, "easeType", "easeOutCirc", "islocal", true));
		TweenAlpha.Begin(_timerCalloutWidget.gameObject, 0.6f, 1.0f);
		
		iTween.MoveTo(_leftCoverWidget.gameObject, iTween.Hash("position", new Vector3(_leftCoverPos.x, _leftCoverPos.y, _leftCoverPos.z), "time", 0.4f, "easetype", "easeOutCubic", "islocal", true));
		iTween.MoveTo(_rightCoverWidget.gameObject, iTween.Hash("position", new Vector3(_rightCoverPos.x, _rightCoverPos.y, _rightCoverPos.z), "time", 0.4f, "delay", 0.1f, "easetype", "easeOutCubic", "islocal", true));
		// Covers stagger by 0, 0.1 and 0.25s. The last one finishes about 0.65s after AnimGUIIn
		// starts and then triggers MovePokeBallToLaunch.
		iTween.MoveTo(_bottomCoverSprite.gameObject, iTween.Hash("position", new Vector3(_bottomCoverPos.x, _bottomCoverPos.y, _bottomCoverPos.z), "time", 0.4f, "delay", 0.25f, "easetype", "easeOutCubic", "islocal", true, "oncomplete", "MovePokeBallToLaunch", "oncompletetarget", gameObject));
	}
	
	private void AnimPokmeonIn()
	{
		_daldedorTarget.SetActive(true);
		// Slides linearly for 4s to x 5.8, keeping the y and z read in Hide.
		iTween.MoveTo(_daldedorTarget, iTween.Hash("position", _daldedorEndPos, "time", 4.0f, "easetype", "linear", "islocal", true));
		
		Vector3 _innerTargetOrigin = _daldedorInnerTarget.transform.localPosition;
		// Bobs 0.1 up and back endlessly, 0.5s per leg, from the inner target's current local
		// position.
		iTween.MoveTo(_daldedorInnerTarget, iTween.Hash("position", new Vector3(_innerTargetOrigin.x, _innerTargetOrigin.y + 0.1f, _innerTargetOrigin.z), "time", 0.5f, "easetype", "easeInOutSine", "looptype", "pingPong", "islocal", true));
	}
	
	private IEnumerator DelayNGUI()
	{
        yield return new WaitForSeconds(_delayIntro);
        Show();
	}
	
	private void Hide()
	{
		_backgroundCoverContainer.alpha = 0.0f;
		_timerCalloutWidget.alpha = 0.0f;
		
		_daldedorTarget.SetActive(false);
		
		_leftCoverPos = _leftCoverWidget.transform.localPosition;
		_rightCoverPos = _rightCoverWidget.transform.localPosition;
		_bottomCoverPos = _bottomCoverSprite.transform.localPosition;
		_startingTimerPos = _timerSprite.gameObject.transform.localPosition;
		
		// Computed here, before any movement, from the target's starting y and z.
		_daldedorEndPos = new Vector3(5.8f, _daldedorTarget.transform.position.y, _daldedorTarget.transform.position.z);
		
		// Offsets: timer up 300, left cover left 350, right cover right 350, bottom cover down
		// 200; AnimGUIIn tweens them back.
		_timerSprite.gameObject.transform.localPosition = new Vector3(_startingTimerPos.x, _startingTimerPos.y+300, _startingTimerPos.z);
		_leftCoverWidget.gameObject.transform.localPosition = new Vector3(_leftCoverPos.x-350, _leftCoverPos.y, _leftCoverPos.z);
		_rightCoverWidget.gameObject.transform.localPosition = new Vector3(_rightCoverPos.x+350, _rightCoverPos.y, _rightCoverPos.z);
		_bottomCoverSprite.gameObject.transform.localPosition = new Vector3(_bottomCoverPos.x, _bottomCoverPos.y-200, _bottomCoverPos.z);
		
		HidePageContainers();
		
		_navContainer.alpha = 0.0f;
	}
	
	private void HidePageContainers()
	{
		foreach(UIWidget _pageWidget in _pageWidgets)
		{
			_pageWidget.alpha = 0.0f;
		}
	}
	
	private void InitContent()
	{
		LocalizationManager lMgr = Singleton<LocalizationManager>.Instance;
		
		UICurrentTimeLabel.text = lMgr.GetStringForKey("dictionaryCurrentTime");
		UIBestTimeLabel.text = lMgr.GetStringForKey("dictionaryBestTime");
		
		// Fixed sample times shown in the tutorial's live timer.
		UILiveCurrentTimeLabel.text = "0:57";
		UILiveBestTimeLabel.text = "0:38";
		
		_page1DaldedorLabel.text = lMgr.GetStringForKey("captureDaldedorTutorialPage1");
		_page2ThrowLabel.text = lMgr.GetStringForKey("captureDaldedorTutorialPage2");
		_page3TimerLabel.text = lMgr.GetStringForKey("captureDaldedorTutorialPage3a");
		_page3DaldedorLabel.text = lMgr.GetStringForKey("captureDaldedorTutorialPage3b");
		_page3UltraballLabel.text = lMgr.GetStringForKey("captureDaldedorTutorialPage3c");
	}
	
	/// <summary>
	/// Reached once, from DelayNGUI. Background fades in over 0.2s, and AnimGUIIn runs when the 1s
	/// Timer ends.
	/// </summary>
	private void Show()
	{
		float _delay = 0.0f;
		
		AnimBackgroundIn();
		
		Timer _timer = gameObject.AddComponent<Timer>();
        _timer.RegisterOnCompleteCallback(new Timer.TimerCompleteHandler(AnimGUIIn));
		_timer.StartTimer(_delay+1.0f);
		
		// Removed again in OnDisable and OnDestroy so the static EasyTouch event keeps no
		// reference to this object.
		EasyTouch.On_SwipeEnd += On_SwipeEnd;
		
		_navContainer.alpha = 1.0f;
		ShowPage();
	}
	
	private void ShowPage()
	{
		// _pageWidgets needs at least _totalPageInt entries; page 2 selects index 1.
		UIWidget _targetPage = _pageWidgets[_currentPageInt-1];
		foreach(UIWidget _pageWidget in _pageWidgets)
		{
			if(_pageWidget == _targetPage)
			{
				// Target page fades to full over 0.3s while the rest fade out.
				TweenAlpha.Begin(_pageWidget.gameObject, 0.3f, 1.0f);
			}
			else
			{
				TweenAlpha.Begin(_pageWidget.gameObject, 0.3f, 0.0f);
			}
		}
		SetNav();
	}
	
	private void SetNav()
	{
		// Dims every nav dot to 0.4, then brightens only the current page's dot; _navBtnSprites
		// needs an entry per page.
		foreach(UISprite _navBtnSprite in _navBtnSprites)
		{
			_navBtnSprite.alpha = 0.4f;
		}
		_navBtnSprites[_currentPageInt-1].alpha = 1.0f;
	}
	
	private void SetPage(int pageNumInt)
	{
		// A request for the current page is ignored, so repeat taps do not restart the fade.
		// Otherwise every page snaps to alpha 0 before the new one fades in.
		if(_currentPageInt != pageNumInt)
		{
			HidePageContainers();
			
			_currentPageInt = pageNumInt;
			
			ShowPage();
		}
	}
	
	public void OnPlayBtnClicked()
	{
		Singleton<AudioManager>.Instance.PlaySFX("activities_correct");
		SceneFade.FadeOut(new Color(0,0,0), false, 0.5f);
		StartCoroutine(DelaySceneFade());
	}
	
	private IEnumerator DelaySceneFade()
	{
		// Waits out the 0.5s fade before continuing; if this GameObject has no ActivityScene,
		// nothing more happens.
		yield return new WaitForSeconds(0.5f);
		ActivityScene sceneController = transform.GetComponent<ActivityScene>();
		if(sceneController != null)
		{
			sceneController.OnContinueButtonClicked();
		}
	}
	
	public void OnPageBtnClick()
	{
		// The page number is the last character of the clicked button's name, e.g. "PageBtn2"
		// gives 2. int.Parse throws FormatException if that character is not a digit.
		string _btnName = UIButton.current.name.ToString();
		_btnName = _btnName.Substring(_btnName.Length - 1, 1);
		
		SetPage(int.Parse(_btnName));
		
		Singleton<AudioManager>.Instance.PlaySFX("activities_genericBtnPress");
	}
	
	/// <summary>
	/// Only moves forward, one page at a time, with no wrap past page 3. The sound plays only when
	/// the page changes.
	/// </summary>
	public void OnBackgroundClick()
	{
		int _targetPageInt = _currentPageInt;
		
		if(_currentPageInt < _totalPageInt)
		{
			_targetPageInt = _currentPageInt + 1;
			SetPage(_targetPageInt);
			
			Singleton<AudioManager>.Instance.PlaySFX("activities_genericBtnPress");
		}
	}
	
	public void On_SwipeEnd(Gesture gesture)
	{
		Vector2 _swipeVector = gesture.swipeVector.normalized;
		
		int _targetPageInt = _currentPageInt;
		
		// Only mostly horizontal swipes count. (-0.8, 0.6) goes to the next page, and (0.3, -0.9)
		// is ignored.
		if(Mathf.Abs(_swipeVector.x) > Mathf.Abs(_swipeVector.y))
		{
			if(_swipeVector.x < 0)
			{
				//Swipe left
				if(_currentPageInt < _totalPageInt)
				{
					_targetPageInt = _currentPageInt + 1;
					
					SetPage(_targetPageInt);
				}
			}
			else if(_swipeVector.x > 0)
			{
				//Swipe right
				if(_currentPageInt > 1)
				{
					_targetPageInt = _currentPageInt - 1;
					
					SetPage(_targetPageInt);
				}
			}
		}
	}
	
	private void OnDestroy()
	{
		// Stops iTween tweens on this object and its children so no oncomplete call reaches a
		// destroyed component.
		iTween.Stop(gameObject, true);
		EasyTouch.On_SwipeEnd -= On_SwipeEnd;
	}
}
