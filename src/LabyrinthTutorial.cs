/*
 * Runs a three-page tutorial over a 3D camera fly-in. Start first records the rest positions of
 * the timer and cover widgets and pushes them off-screen, fills in the localized text and moves
 * the camera to _cameraViewFromPoint. After _delayIntro seconds, Show fades in the background,
 * slides the HUD back on a 1 s Timer and reveals the current page on a 2 s Timer. Swipes, nav
 * buttons and background taps all change pages through SetPage, which fades the pages, sets the
 * nav dots' alpha and picks a camera zoom by page number. The swipe handler is subscribed in Show
 * and removed on disable or destroy.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System;
using System.Collections.Generic;

public class LabyrinthTutorial : MonoBehaviour
{
	[SerializeField] private LabyrinthLayoutController LabyrinthController;
	[SerializeField] private Camera _3dCamera;
	[SerializeField] private GameObject _cameraViewFromPoint;
	[SerializeField] private UILabel UICurrentTimeLabel;
	[SerializeField] private UILabel UIBestTimeLabel;
	[SerializeField] private UILabel UILiveCurrentTimeLabel;
	[SerializeField] private UILabel UILiveBestTimeLabel;
	[SerializeField] private UIWidget _backgroundCoverContainer;	// contains backgroundCover
	[SerializeField] private UISprite _timerSprite;
	[SerializeField] private UIWidget _timerCalloutWidget;
	[SerializeField] private UIWidget _rightCoverWidget;
	[SerializeField] private UIWidget _leftCoverWidget;
	[SerializeField] private UIWidget _bottomCoverWidget;
	[SerializeField] private GameObject _pageContainer;
	[SerializeField] private UIWidget _navContainer;
	[SerializeField] private UILabel _page1Label;
	[SerializeField] private UILabel _page2Label;
	[SerializeField] private UILabel _page3Label;
	[SerializeField] private UILabel _daldedorName;
	/// <summary>
	/// Filled in Awake in hierarchy order; element n-1 is the dot for page n, so the child order
	/// under _navContainer must match page order.
	/// </summary>
	private List<UISprite> _navBtnSprites = new List<UISprite>();
	/// <summary>
	/// Direct children of _pageContainer in transform order; page n is element n-1, so reordering
	/// the children reorders the pages.
	/// </summary>
	private List<UIWidget> _pageWidgets = new List<UIWidget>();
	private float _delayIntro = 3.0f;
	/// <summary>
	/// 1-based page number; every list lookup subtracts 1.
	/// </summary>
	private int _currentPageInt = 1;
	/// <summary>
	/// Upper bound for swipe and background-tap paging; it is not derived from _pageWidgets, so it
	/// must match the page children and the AnimCursorPage methods.
	/// </summary>
	private int _totalPageInt = 3;
	private float _FOVZoomTime = 0.5f;
	/// <summary>
	/// FOV used on page 3; pages 1 and 2 return to _zoomedOutFOV, which Hide takes from the
	/// camera's starting value.
	/// </summary>
	private float _zoomedInFOV = 12f;
	private float _zoomedOutFOV;
	
	/// <summary>
	/// Rest positions captured in Hide before the widgets are pushed off-screen; AnimGUIIn slides
	/// the widgets back to them.
	/// </summary>
	private Vector3 _startingTimerPos;
	private Vector3 _leftCoverPos;
	private Vector3 _rightCoverPos;
	private Vector3 _bottomCoverPos;
	private Vector3 _cursorScale;
	private Vector3 _cursorPage1Position;
	private Vector3 _cursorPage2Position;
	
	private void Awake()
	{
		LocalizationManager lm = Singleton<LocalizationManager>.Instance;
		Input.multiTouchEnabled = false;
		
		// get a list of page nav items
		_navBtnSprites = _navContainer.GetComponentsInChildren<UISprite>().ToList();
		
		// get a list of page widgets
		foreach (Transform childTransform in _pageContainer.transform)
		{
			_pageWidgets.Add(childTransform.GetComponent<UIWidget>());
		}
		
		_daldedorName.text = lm.GetStringForKey("Pikachu");
	}
		
	private void Start()
	{
		// Hide must run first, because it records the rest positions and the starting FOV that
		// AnimGUIIn and the page zooms later return to.
		Hide();
		InitContent();
		AnimCamera();
		StartCoroutine(DelayNGUI());
	}

	private void AnimCamera()
	{
		// The camera moves from 0.5 s to 2.5 s after Start, so it arrives before DelayNGUI's 3 s
		// wait ends and Show runs.
		iTween.MoveTo(_3dCamera.gameObject, iTween.Hash(
			"position", _cameraViewFromPoint.transform.position, 
			"time", 2.0f,
			"delay", 0.5f, 
			"easetype", "easeInOutCubic", 
			"oncomplete", "OnIntroAnimationComplete", 
			"oncompletetarget", gameObject));
	}
	
	private void AnimBackgroundIn()
	{
		if (_backgroundCoverContainer != null)
		{
			TweenAlpha.Begin(_backgroundCoverContainer.gameObject, 0.2f, 1.0f);
		}
	}
	
	private void AnimGUIIn()
	{
		iTween.MoveTo(_timerSprite.gameObject, iTween.Hash(
			"position", new Vector3(_startingTimerPos.x, _startingTimerPos.y, _startingTimerPos.z), 
			"time", 0.4f, 
			"easeType", "easeOutCirc", 
			"islocal", true));
		
		TweenAlpha.Begin(_timerCalloutWidget.gameObject, 0.6f, 1.0f);
		
		iTween.MoveTo(_rightCoverWidget.gameObject, iTween.Hash(
			"position", new Vector3(_rightCoverPos.x, _rightCoverPos.y, _rightCoverPos.z), 
			"time", 0.4f, 
			"delay", 0.1f,
			"easetype", "easeOutCubic", 
			"islocal", true));
		
		iTween.MoveTo(_leftCoverWidget.gameObject, iTween.Hash(
			"position", new Vector3(_leftCoverPos.x, _leftCoverPos.y, _leftCoverPos.z), 
			"time", 0.4f, 
			"delay", 0.1f,
			"easetype", "easeOutCubic", 
			"islocal", true)); 

		iTween.MoveTo(_bottomCoverWidget.gameObject, iTween.Hash(
			"position", new Vector3(_bottomCoverPos.x, _bottomCoverPos.y, _bottomCoverPos.z), 
			"time", 0.4f, 
			"delay", 0.2f,
			"easetype", "easeOutCubic", 
			"islocal", true)); 
	}
	
	private void AnimCursorPage1()
	{
		FOVZoom(_zoomedOutFOV, 0.0f);
		return;
	}
	
	private void AnimCursorPage2()
	{
		FOVZoom(_zoomedOutFOV, 0.0f);
		return;
	}

	private void AnimCursorPage3()
	{
		FOVZoom(_zoomedInFOV, 0.0f);
		return;
	}

	/// <summary>
	/// Starts from the camera's FOV at the moment of the call, not from a fixed value; for example,
	/// going from page 1 to page 3 tweens from the starting FOV to 12 over 0.5 s.
	/// </summary>
	private void FOVZoom(float targetFOV, float delay)
	{
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", _3dCamera.fieldOfView, 
			"to", targetFOV, 
			"delay", delay, 
			"time", _FOVZoomTime, 
			"onupdate", "OnFOVZoomUpdate", 
			"onupdatetarget", gameObject, 
			"easetype", "easeOutQuint"));
	}

	/// <summary>
	/// Called by the ValueTo tween on each update with the interpolated value; this is the only
	/// place the camera FOV is written.
	/// </summary>
	private void OnFOVZoomUpdate(float current)
	{
		_3dCamera.fieldOfView = current;
	}

	private void Hide()
	{
		_backgroundCoverContainer.alpha = 0;
		_timerCalloutWidget.alpha = 0;
		// Read before any zoom has run, so this holds the camera's FOV as placed in the scene.
		_zoomedOutFOV = _3dCamera.fieldOfView;
		
		_startingTimerPos = _timerSprite.gameObject.transform.localPosition;
		// The timer sprite starts 300 units above its rest position, the right cover 350 to the
		// right, the left cover 350 to the left and the bottom cover 200 below; AnimGUIIn brings
		// all four back.
		_timerSprite.gameObject.transform.localPosition = new Vector3(_startingTimerPos.x, _startingTimerPos.y + 300, _startingTimerPos.z);
		
		_rightCoverPos = _rightCoverWidget.transform.localPosition;
		_leftCoverPos = _leftCoverWidget.transform.localPosition;
		_bottomCoverPos = _bottomCoverWidget.transform.localPosition;
		
		_rightCoverWidget.gameObject.transform.localPosition = new Vector3(_rightCoverPos.x + 350, _rightCoverPos.y, _rightCoverPos.z);
		_leftCoverWidget.gameObject.transform.localPosition = new Vector3(_leftCoverPos.x - 350, _leftCoverPos.y, _leftCoverPos.z);
		_bottomCoverWidget.gameObject.transform.localPosition = new Vector3(_bottomCoverPos.x, _bottomCoverPos.y - 200, _bottomCoverPos.z);
		
		HidePageContainers();
		_navContainer.alpha = 0;
	}

	private void HidePageContainers()
	{
		for (int i = 0; i < _pageWidgets.Count; i++)
		{
			_pageWidgets[i].alpha = 0.0f;
		}
	}

	private void InitContent()
	{
		LocalizationManager lm = Singleton<LocalizationManager>.Instance;
		
		UICurrentTimeLabel.text = lm.GetStringForKey("dictionaryCurrentTime");
		UIBestTimeLabel.text = lm.GetStringForKey("dictionaryBestTime");
		// Fixed text, not read from any saved score.
		UILiveCurrentTimeLabel.text = "0:57";
		UILiveBestTimeLabel.text = "0:38";
		
		_page1Label.text = lm.GetStringForKey("labyrinthTutorial1");
		_page2Label.text = lm.GetStringForKey("labyrinthTutorial2");
		_page3Label.text = lm.GetStringForKey("labyrinthTutorial3");
	}

	IEnumerator DelayNGUI()
	{
		yield return new WaitForSeconds(_delayIntro);
		Show();
		yield break;
	}

	private void Show()
	{
		// With gui_delay_time at 0, the HUD slides in 1 s after Show and the first page appears 2
		// s after Show, about 4 s and 5 s after Start.
		float gui_delay_time = 0.0f;
		LabyrinthController.PlaceDaldedor(false);
		AnimBackgroundIn();
		
		Timer firstTimer = gameObject.AddComponent<Timer>();
		firstTimer.RegisterOnCompleteCallback(this.AnimGUIIn);
		firstTimer.StartTimer(gui_delay_time + 1.0f);
		
		// Swipes are handled only from this point on; before Show runs, a swipe cannot change
		// pages.
		EasyTouch.On_SwipeEnd += this.On_SwipeEnd;
		
		SetNav();
		_navContainer.alpha = 1;
		
		Timer secondTimer = gameObject.AddComponent<Timer>();
		secondTimer.RegisterOnCompleteCallback(this.ShowPage);
		secondTimer.StartTimer(gui_delay_time + 2.0f);
	}
	
	private void ShowPage()
	{
		// Every page is at alpha 0 here, set by Hide or by SetPage, so the target fades from 0 to
		// 1 over 0.3 s while the others tween to 0.
		UIWidget targetWidget = _pageWidgets[_currentPageInt - 1];
		
		foreach (UIWidget widget in _pageWidgets)
		{
			if (widget == targetWidget)
			{
				// page to be shown
				TweenAlpha.Begin(widget.gameObject, 0.3f, 1);
			}
			else
			{
				// page to be hidden
				TweenAlpha.Begin(widget.gameObject, 0.3f, 0);
			}
		}
		
		// The zoom method is found by name, so an AnimCursorPageN method must exist for every page
		// number N; page 3 calls AnimCursorPage3 and zooms to 12.
		string animCursorString = "AnimCursorPage" + _currentPageInt.ToString();
		Invoke(animCursorString, 0.0f);
		
		SetNav();
	}
	
	private void SetNav()
	{
		foreach (UISprite sprite in _navBtnSprites)
		{
			sprite.alpha = 0.4f;
		}
		
		// The active page's dot gets full alpha; the loop above has set the rest to 0.4.
		UISprite activeSprite = _navBtnSprites[_currentPageInt - 1];
		activeSprite.alpha = 1;
	}
	
	private void SetPage(int pageNumInt)
	{
		// Selecting the page already shown does nothing, so no fade or zoom restarts.
		if (_currentPageInt != pageNumInt)
		{
			HidePageContainers();
			_currentPageInt = pageNumInt;
			ShowPage();
		}
	}
		
	public void OnPageBtnClick()
	{
		// The page number is the last character of the pressed button's name; a button named
		// Page2, for example, goes to page 2. Only single-digit pages work, and a name ending in a
		// non-digit makes int.Parse throw FormatException before the sound plays.
		string widgetName = UIButton.current.name.ToString();
		widgetName = widgetName.Substring(widgetName.Length - 1, 1);
		SetPage(int.Parse(widgetName));
		AudioManager.Instance.PlaySFX("activities_genericBtnPress");
	}
	
	IEnumerator DelaySceneFade()
	{
		yield return new WaitForSeconds(0.5f);
		// ActivityScene is looked up on this same GameObject; if none is attached, nothing happens
		// after the fade.
		ActivityScene sceneController = transform.GetComponent<ActivityScene>();
		if (sceneController != null)
		{
			sceneController.OnContinueButtonClicked();
		}
	}
	
	public void OnPlayBtnClicked()
	{
		AudioManager.Instance.PlaySFX("activities_correct");
		// The fade and the coroutine's wait both last 0.5 s, so the scene controller is told to
		// continue once the fade to black has had time to finish.
		SceneFade.FadeOut(new Color(0, 0, 0), false, 0.5f);
		StartCoroutine(DelaySceneFade());
	}
	
	public void On_SwipeEnd(Gesture gesture)
	{
		Vector2 swipe_dir = gesture.swipeVector.normalized;
		int nextPageInt = _currentPageInt;
		
		// Only mostly horizontal swipes count. A leftward swipe (negative x) advances and a
		// rightward one goes back, clamped to pages 1 through _totalPageInt, so a left swipe on
		// page 3 does nothing; a zero-length swipe normalizes to zero and fails this test.
		if (Math.Abs(swipe_dir.x) > Math.Abs(swipe_dir.y))
		{
			if (swipe_dir.x < 0) // left
			{
				if (_currentPageInt < _totalPageInt) 
				{
					nextPageInt = _currentPageInt + 1;
					SetPage(nextPageInt);
				}
			}
			else if (swipe_dir.x > 0) // right
			{
				if (_currentPageInt > 1) 
				{
					nextPageInt = _currentPageInt - 1;
					SetPage(nextPageInt);
				}
			}
		}
	}
	
	public void OnBackgroundClick()
	{
		int nextPageInt = _currentPageInt;
		
		// Taps only advance and never wrap past the last page; the click sound plays only when the
		// page actually changes.
		if (_currentPageInt < _totalPageInt) 
		{
			nextPageInt = _currentPageInt + 1;
			SetPage(nextPageInt);
			AudioManager.Instance.PlaySFX("activities_genericBtnPress");
		}
	}
	
	void OnDisable()
	{
		// Removes the handler added in Show; removing a delegate that was never added is a no-op
		// in C#, so this is fine even if Show never ran.
		EasyTouch.On_SwipeEnd -= this.On_SwipeEnd;
	}

	void OnDestroy()
	{
		iTween.Stop(gameObject, true);	//stop all iTween animations localized to gameobject
		EasyTouch.On_SwipeEnd -= this.On_SwipeEnd;
	}
}
