/*
 * Runs a three-page tutorial over a 3D scene. Awake records each widget's resting place, moves the
 * widgets off screen or to zero alpha and fills the labels. Start sends the camera to a viewpoint
 * and, after a three second wait, Show fades in the background, slides the GUI in after 1s and
 * shows page 1 after 2s. _currentPageInt is the single page state: nav buttons, swipes and
 * background taps all go through SetPage, and ShowPage fades pages, moves the cursor and sets the
 * FOV by invoking AnimCursorPageN by name. The play button fades the scene and then calls the
 * ActivityScene on this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IdentifyDaldedorTutorial : MonoBehaviour
{
	[SerializeField] private Camera _3dCamera;
	[SerializeField] private GameObject _cameraViewFromPoint;
	[SerializeField] private UILabel UICurrentTimeLabel;
	[SerializeField] private UILabel UIBestTimeLabel;
	[SerializeField] private UILabel UILiveCurrentTimeLabel;
	[SerializeField] private UILabel UILiveBestTimeLabel;
	[SerializeField] private UIWidget _backgroundCoverContainer;
	[SerializeField] private UISprite _timerSprite;
	[SerializeField] private UISprite _outsideCircleSprite;
	[SerializeField] private UIWidget _timerCalloutWidget;
	[SerializeField] private UIWidget _leftCoverWidget;
	[SerializeField] private UIWidget _rightCoverWidget;
	[SerializeField] private UISprite _bottomCoverSprite;
	[SerializeField] private List<UIWidget> _pageWidgets;
	[SerializeField] private List<UISprite> _navBtnSprites;
	[SerializeField] private UIWidget _navContainer;
	[SerializeField] private UISprite _cursorSprite;
	[SerializeField] private UILabel _page1SpyglassLabel;
	[SerializeField] private UILabel _page2SpyglassLabel;
	[SerializeField] private UILabel _page3TimerLabel;
	[SerializeField] private UILabel _page3DaldedorLabel;
	
	private Vector3 _startingTimerPos;
	private Vector3 _leftCoverPos;
	private Vector3 _rightCoverPos;
	private Vector3 _bottomCoverPos;
	private Vector3 _cursorScale;
	private Vector3 _cursorPage1Position;
	/// <summary>
	/// A local position shared by pages 2 and 3, so the cursor stays put between them.
	/// </summary>
	private Vector3 _cursorPage2Position = new Vector3(-100, -120, 0);
	
	/// <summary>
	/// Taken from the camera in Hide; pages 1 and 2 zoom back to it, and page 3 zooms in to 12.
	/// </summary>
	private float _zoomedOutFOV;
	private float _FOVZoomTime = 0.5f;
	private float _zoomedInFOV = 12f;
	
	private float _delayIntro = 3f;
	
	/// <summary>
	/// 1-based: page n uses index n-1 in both _pageWidgets and _navBtnSprites.
	/// </summary>
	private int _currentPageInt = 1;
	private int _totalPageInt = 3;
	
	private bool _multiTouchWasEnabled;
	
	private void Awake()
	{
		Hide ();
		InitContent();
		
		// Only single-touch input is taken while the tutorial runs. OnDestroy restores the setting.
		_multiTouchWasEnabled = Input.multiTouchEnabled;
		Input.multiTouchEnabled = false;
	}

	private void Start()
	{
		AnimCamera();
		StartCoroutine(DelayNGUI());
	}
	
	private void AnimCamera()
	{
		// Moves the camera to the viewpoint's world position over 2s after a 0.5s delay, then
		// sends OnIntroAnimationComplete to this object.
		iTween.MoveTo(_3dCamera.gameObject , iTween.Hash(
			"position" , _cameraViewFromPoint.transform.position,    	
			"time" , 2f,
			"delay" , 0.5f,
			"easetype" , "easeInOutCubic",
			"oncomplete" , "OnIntroAnimationComplete", 
			"oncompletetarget" , gameObject
			) 
		);
	}
	
	private void AnimBackgroundIn()
	{
		if(_backgroundCoverContainer != null)
		{
			TweenAlpha.Begin(_backgroundCoverContainer.gameObject , 0.2f , 1f);
		}
	}
	
	private void AnimGUIIn()
	{
		// Each element returns to the resting position Hide recorded; the covers are staggered at
		// 0, 0.1 and 0.25s.
		iTween.MoveTo(_timerSprite.gameObject , iTween.Hash(
			"position" , new Vector3(_startingTimerPos.x , _startingTimerPos.y , _startingTimerPos.z) ,    	
			"time" , 0.4f ,
			"easeType" , "easeOutCirc",
			"islocal" , true
			) 
		);
		
		TweenAlpha.Begin(_timerCalloutWidget.gameObject , 0.6f , 1f);
		
		iTween.MoveTo(_leftCoverWidget.gameObject , iTween.Hash(
			"position" , new Vector3(_leftCoverPos.x , _leftCoverPos.y , _leftCoverPos.z) ,    	
			"time" , 0.4f ,
			"easetype" , "easeOutCubic",
			"islocal" , true
			) 
		);
		
		iTween.MoveTo(_rightCoverWidget.gameObject , iTween.Hash(
			"position" , new Vector3(_rightCoverPos.x , _rightCoverPos.y , _rightCoverPos.z) ,    	
			"time" , 0.4f ,
			"delay" , 0.1f ,
			"easetype" , "easeOutCubic",
			"islocal" , true
			) 
		);
		
		iTween.MoveTo(_bottomCoverSprite.gameObject , iTween.Hash(
			"position" , new Vector3(_bottomCoverPos.x , _bottomCoverPos.y , _bottomCoverPos.z) ,    	
			"time" , 0.4f ,
			"delay" , 0.25f ,
			"easetype" , "easeOutCubic",
			"islocal" , true
			) 
		);
	}
	
	private void AnimCursorPage1()
	{
		_outsideCircleSprite.alpha = 0f;
		
		FOVZoom(_zoomedOutFOV , 0f);
		
		// The cursor starts at scale zero from Hide, and because _currentPageInt starts at 1 the
		// first ShowPage runs this method, which pops it up to its recorded scale.
		iTween.ScaleTo(_cursorSprite.gameObject , iTween.Hash(
			"scale" , _cursorScale ,    	
			"time" , 0.4f ,
			"delay" , 0.1f ,
			"easeType" , "easeOutBack"
			) 
		);
		
		iTween.MoveTo(_cursorSprite.gameObject , iTween.Hash(
			"position" , new Vector3(_cursorPage1Position.x, _cursorPage1Position.y, _cursorPage1Position.z),    	
			"time" , 0.4f,
			"easetype" , "easeOutCubic",
			"islocal" , true
			) 
		);
	}
	
	private void AnimCursorPage2()
	{
		_outsideCircleSprite.alpha = 0f;
		
		FOVZoom(_zoomedOutFOV , 0f);
		
		iTween.MoveTo(_cursorSprite.gameObject , iTween.Hash(
			"position" , _cursorPage2Position,    	
			"time" , 0.4f,
			"easetype" , "easeOutCubic",
			"islocal" , true
			) 
		);
	}
	
	private void AnimCursorPage3()
	{
		// Only page 3 shows the spinning ring and zooms in.
		_outsideCircleSprite.alpha = 1f;
		
		iTween.MoveTo(_cursorSprite.gameObject , iTween.Hash(
			"position" , _cursorPage2Position,    	
			"time" , 0.4f,
			"easetype" , "easeOutCubic",
			"islocal" , true
			) 
		);
		
		FOVZoom(_zoomedInFOV , 0f);
	}
	
	private void FOVZoom(float targetFOV , float delay)
	{
		// Starting from the camera's current FOV lets a new zoom take over smoothly from one still
		// running. iTween calls OnFOVZoomUpdate by name each frame, so renaming it stops the zoom.
		iTween.ValueTo(gameObject , iTween.Hash(
			"from" , _3dCamera.fieldOfView , 
			"to" , targetFOV , 
			"delay" , delay,
			"time" , _FOVZoomTime , 
			"onupdate" , "OnFOVZoomUpdate",
			"onupdatetarget" , gameObject,
			"easetype" , "easeOutQuint")
			); 
	}
	
	private void OnFOVZoomUpdate(float current)
	{
		_3dCamera.fieldOfView = current;
	}
	
	private void Hide()
	{
		_backgroundCoverContainer.alpha = 0f;
		_timerCalloutWidget.alpha = 0f;
		
		// Must be read before any zoom changes the camera.
		_zoomedOutFOV = _3dCamera.fieldOfView;
		
		_startingTimerPos = _timerSprite.gameObject.transform.localPosition;
		// The timer is raised 300 units, the side covers pushed 350 out and the bottom cover
		// dropped 200. For example, a left cover resting at x -400 starts at -750, and AnimGUIIn
		// slides it back.
		_timerSprite.gameObject.transform.localPosition = new Vector3(_startingTimerPos.x , _startingTimerPos.y + 300 , _startingTimerPos.z);
		_outsideCircleSprite.alpha = 0f;
		// Spins three full turns every 8 seconds in a loop, even while the ring's alpha is 0.
		iTween.RotateTo(_outsideCircleSprite.gameObject , iTween.Hash(
			"rotation" , new Vector3(0 , 0 , 1080) ,    	
			"time" , 8f ,
			"easeType" , "linear",
			"isLocal" , true,
			"looptype" , "loop"
			) 
		);
		
		_leftCoverPos = _leftCoverWidget.transform.localPosition;
		_rightCoverPos = _rightCoverWidget.transform.localPosition;
		_bottomCoverPos = _bottomCoverSprite.transform.localPosition;
		
		_cursorScale = _cursorSprite.gameObject.transform.localScale;
		_cursorPage1Position = _cursorSprite.gameObject.transform.localPosition;
		_cursorSprite.gameObject.transform.localScale = new Vector3(0 , 0 , 0);
		
		_leftCoverWidget.gameObject.transform.localPosition = new Vector3(_leftCoverPos.x - 350 , _leftCoverPos.y , _leftCoverPos.z);
		_rightCoverWidget.gameObject.transform.localPosition = new Vector3(_rightCoverPos.x + 350 , _rightCoverPos.y , _rightCoverPos.z);
		_bottomCoverSprite.gameObject.transform.localPosition = new Vector3(_bottomCoverPos.x , _bottomCoverPos.y - 200 , _bottomCoverPos.z);
		
		HidePageContainers();
		
		_navContainer.alpha = 0f;
	}
	
	private void HidePageContainers()
	{
		foreach(UIWidget w in _pageWidgets)
		{
			w.alpha = 0f;
		}
	}
	
	private void InitContent()
	{
		LocalizationManager loc = Singleton<LocalizationManager>.Instance;
		UICurrentTimeLabel.text = loc.GetStringForKey("dictionaryCurrentTime");
		UIBestTimeLabel.text = loc.GetStringForKey("dictionaryBestTime");
		// Fixed sample times for the mock timer; they are not localized.
		UILiveCurrentTimeLabel.text = "0:57";
		UILiveBestTimeLabel.text = "0:38";
		_page1SpyglassLabel.text = loc.GetStringForKey("identifyDaldedorTutorial1");
		_page2SpyglassLabel.text = loc.GetStringForKey("identifyDaldedorTutorial2");
		
		_page3TimerLabel.text = loc.GetStringForKey("identifyDaldedorTutorial4");
		_page3DaldedorLabel.text = loc.GetStringForKey("identifyDaldedorTutorial3");
	}
	
	private IEnumerator DelayNGUI()
	{
		yield return new WaitForSeconds(_delayIntro);
		Show();
	}
	
	private void Show()
	{
		float delayTime = 0f;
		
		AnimBackgroundIn();
	
		// Each Timer component added here runs its callback after the time given: the GUI after 1s
		// and the first page after 2s, counted from Show.
		Timer guiTimer = gameObject.AddComponent<Timer>();
		guiTimer.RegisterOnCompleteCallback(AnimGUIIn);
		guiTimer.StartTimer(delayTime + 1f);
		
		// Unsubscribed in both OnDisable and OnDestroy.
		EasyTouch.On_SwipeEnd += On_SwipeEnd;
		SetNav();
		
		_navContainer.alpha = 1f;
		
		Timer pageTimer = gameObject.AddComponent<Timer>();
		pageTimer.RegisterOnCompleteCallback(ShowPage);
		pageTimer.StartTimer(delayTime + 2f);
	}
	
	private void ShowPage()
	{
		UIWidget target = _pageWidgets[_currentPageInt - 1];
		foreach(UIWidget w in _pageWidgets)
		{
			if(w == target)
			{
				TweenAlpha.Begin(w.gameObject , 0.3f, 1);
			}
			else
			{
				TweenAlpha.Begin(w.gameObject , 0.3f , 0);
			}
		}
		// For page 2 this invokes "AnimCursorPage2"; renaming those methods breaks the cursor with
		// no compile error.
		string anim = "AnimCursorPage" + _currentPageInt.ToString();
		Invoke(anim , 0f);
		
		SetNav();
	}
	
	private void SetNav()
	{
		foreach(UISprite sprite in _navBtnSprites)
		{
			sprite.alpha = .4f;
		}
		_navBtnSprites[_currentPageInt - 1].alpha = 1f;
	}
	
	private void SetPage(int pageNumInt)
	{
		// Choosing the current page again does nothing, so its animation does not replay.
		if(_currentPageInt != pageNumInt)
		{
			HidePageContainers();
			_currentPageInt = pageNumInt;
			ShowPage();
		}
	}
	
	public void OnPageBtnClick()
	{
		// The page comes from the last character of the button's name, e.g. "PageBtn3" gives 3, so
		// names must end in one digit or int.Parse throws.
		string clickedBtnName = UIButton.current.name.ToString();
		clickedBtnName = clickedBtnName.Substring(clickedBtnName.Length - 1,1);
		SetPage(int.Parse(clickedBtnName));
		
		Singleton <AudioManager>.Instance.PlaySFX("activities_genericBtnPress");
	}
	
	private IEnumerator DelaySceneFade()
	{
		yield return new WaitForSeconds(0.5f);
		
		// Looked up on this GameObject; if there is none, the fade ends and nothing else happens.
		ActivityScene sceneController = transform.GetComponent<ActivityScene>();
		if( sceneController != null)
		{
			sceneController.OnContinueButtonClicked();
		}
	}
	
	public void OnPlayBtnClicked()
	{
		Singleton <AudioManager>.Instance.PlaySFX("activities_correct");
		
		// The 0.5s fade matches the 0.5s wait in DelaySceneFade.
		SceneFade.FadeOut(new Color(0f , 0f , 0f) , false , 0.5f);
		StartCoroutine(DelaySceneFade());
	}
	
	public void On_SwipeEnd(Gesture gesture)
	{
		Vector2 swipe = gesture.swipeVector.normalized;
		int newPageInt = _currentPageInt;
	
		// Only mostly horizontal swipes count. For example (-0.9, 0.3) has |x| > |y| and x < 0, so
		// page 1 goes to 2. Swiping right goes back, and pages stay within 1..3.
		if (Mathf.Abs(swipe.x) > Mathf.Abs(swipe.y)) 
		{
			if (swipe.x < 0) 
			{
				if(_currentPageInt < _totalPageInt)
				{
					newPageInt = _currentPageInt + 1;
					SetPage(newPageInt);
				}
			}
			else if(swipe.x > 0)  
			{
				if(_currentPageInt > 1)
				{
					newPageInt = _currentPageInt - 1;
					SetPage(newPageInt);
				}
			}
		}
	}
	
	public void OnBackgroundClick()
	{
		int newPageInt = _currentPageInt;
		// A tap only moves forward; on the last page it does nothing and plays no sound.
		if(_currentPageInt < _totalPageInt)
		{
			newPageInt = _currentPageInt + 1;
			SetPage(newPageInt);
			
			Singleton <AudioManager>.Instance.PlaySFX("activities_genericBtnPress");
		}
	}
	
	private void OnDisable()
	{
		EasyTouch.On_SwipeEnd -= On_SwipeEnd;
	}

	private void OnDestroy()
	{
		// The true flag also stops iTweens on children, such as the looping ring spin and the
		// cursor and cover moves.
		iTween.Stop (this.gameObject, true);
		EasyTouch.On_SwipeEnd -= On_SwipeEnd;
		Input.multiTouchEnabled = _multiTouchWasEnabled;
	}
}
