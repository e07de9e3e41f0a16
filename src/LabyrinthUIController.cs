/*
 * Drives the in-game HUD of the labyrinth activity. Awake hides the panel, records each HUD
 * piece's rest position before snapping it off-screen, and measures the label slots used for text
 * swaps. ShowUI later slides everything back and collects the icon sprites that ShowPokeball and
 * HidePokeball index into, so those two calls need ShowUI first. During play, UpdateTimerValue
 * receives a Timer and refreshes the time label and progress bar, starting a flashing red zone
 * past 85%. StartCountDown runs a four-step countdown off one restarted Timer, and ShowGameOver
 * pops up the localized result banner.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class LabyrinthUIController : MonoBehaviour 
{
	public UIWidget LeftCoverWidget;
	public UIWidget RightCoverWidget;
	public UISprite BottomCoverSprite;
	public UIWidget InnerTimerWidget;
	public Transform PokeballWidget;
	public GameObject UIRoot;
	public UITexture GameOverTexture;
	public UITexture SuccessTexture;
	public List<GameObject> CountdownItems;
	public UILabel CurrentTimeLabel;
	public UILabel LiveCurrentTimeLabel;
	public UILabel BestTimeLabel;
	public UILabel LiveBestTimeLabel;
	public UILabel LeftContainerText;
	public UILabel LeftContainerNextText;
	public UILabel CenterContainerText;
	public UILabel CenterContainerNextText;
	public UIProgressBar GameProgressBar;
	/// <summary>
	/// Number of icon slots under PokeballWidget, set in Awake from its child count.
	/// </summary>
	[HideInInspector] public int PossibleCaptures;
	
	/// <summary>
	/// Three minutes; used only to cap the displayed elapsed time.
	/// </summary>
	private float _gameLength = 3 * 60.0f;
	/// <summary>
	/// Y values for the two-label text swap, measured in Awake: Start is where the incoming label
	/// waits, Middle is the visible slot and End is where the outgoing label leaves to.
	/// </summary>
	private float _leftContainerTextStartYPos;
	private float _leftContainerTextMiddleYPos;
	private float _leftContainerTextEndYPos;
	private float _centerContainerTextStartYPos;
	private float _centerContainerTextMiddleYPos;
	private float _centerContainerTextEndYPos;

	private Vector3 _leftCoverPos;
	private Vector3 _rightCoverPos;
	private Vector3 _bottomCoverPos;
	private Vector3 _innerTimePos;
	private Vector3 _pokeballWidgetPos;
	private UIPanel _uiPanel;
	private Timer _countdownTimer;
	private int _countDown;
	/// <summary>
	/// Set once the red-zone flash starts, so the sound and coroutine start only once; nothing in
	/// this class clears it.
	/// </summary>
	private bool _isTimerFlashing;
	
	/// <summary>
	/// Filled in ShowPokeballWidget with the first child sprite of each icon, in child order.
	/// </summary>
	List<UISprite> _uiPokeballs = new List<UISprite>();


	void Awake()
	{
		_uiPanel = UIRoot.GetComponent<UIPanel>();
		
		CurrentTimeLabel.text = Singleton<LocalizationManager>.Instance.GetStringForKey("dictionaryCurrentTime");
		BestTimeLabel.text = Singleton<LocalizationManager>.Instance.GetStringForKey("dictionaryBestTime");
		LiveBestTimeLabel.text = UnitConversion.SecondsToMinutes(QuizStateManager.Instance.GetHighestScoreTimed(SceneStateManager.Instance.QuizName));
		
		// A duration of 0 makes all four labels transparent at once; AnimateNewTextIn fades them
		// back in.
		TweenAlpha.Begin(LeftContainerText.gameObject, 0.0f, 0);
		TweenAlpha.Begin(LeftContainerNextText.gameObject, 0.0f, 0);
		TweenAlpha.Begin(CenterContainerText.gameObject, 0.0f, 0);
		TweenAlpha.Begin(CenterContainerNextText.gameObject, 0.0f, 0);
		
		float leftContainerDifference = LeftContainerNextText.transform.localPosition.y - LeftContainerText.transform.localPosition.y;
		float centerContainerDifference = CenterContainerNextText.transform.localPosition.y - CenterContainerText.transform.localPosition.y;
	
		_leftContainerTextStartYPos = LeftContainerNextText.transform.localPosition.y;
		_leftContainerTextMiddleYPos = LeftContainerText.transform.localPosition.y;
		// End mirrors Start around Middle. With the visible label at y 0 and the next label at y
		// -30, the difference is -30, so Start is -30, Middle is 0 and End is 30; a swap then
		// moves the old text up to 30 while the new text rises from -30 to 0.
		_leftContainerTextEndYPos = _leftContainerTextMiddleYPos - leftContainerDifference;
		_centerContainerTextStartYPos = CenterContainerNextText.transform.localPosition.y;
		_centerContainerTextMiddleYPos = CenterContainerText.transform.localPosition.y;
		_centerContainerTextEndYPos = _centerContainerTextMiddleYPos - centerContainerDifference;
		
		PossibleCaptures = PokeballWidget.childCount;
      
		Hide();
	}
	
	public void ShowUI()
	{
		Show();
		ShowPokeballWidget();
	}
	
	void Hide()
	{
		if (_uiPanel != null)
		{
			_uiPanel.alpha = 0;
		}
		
		if (LeftCoverWidget != null)
		{
			// Each rest position is read before the zero-time move so Show can return the widget
			// there. The side covers are offset 350 left or right, the bottom cover 200 down, and
			// the timer and PokeballWidget 200 up.
			_leftCoverPos = LeftCoverWidget.transform.localPosition;
				
			iTween.MoveTo(LeftCoverWidget.gameObject, iTween.Hash(
					"position", new Vector3(_leftCoverPos.x - 350, _leftCoverPos.y, _leftCoverPos.z), 
					"time", 0.0f,  
					"islocal", true));
		}
		
		if (RightCoverWidget)
		{
			_rightCoverPos = RightCoverWidget.transform.localPosition;
		
			iTween.MoveTo(RightCoverWidget.gameObject, iTween.Hash(
					"position", new Vector3(_rightCoverPos.x + 350, _rightCoverPos.y, _rightCoverPos.z), 
					"time", 0.0f, 
					"islocal", true));
		}
		
		if (BottomCoverSprite)
		{
			_bottomCoverPos = BottomCoverSprite.transform.localPosition;
		
			iTween.MoveTo(BottomCoverSprite.gameObject, iTween.Hash(
					"position", new Vector3(_bottomCoverPos.x, _bottomCoverPos.y - 200, _bottomCoverPos.z), 
					"time", 0.0f, 
					"islocal", true));
		}
		
		if (InnerTimerWidget)
		{
			_innerTimePos = InnerTimerWidget.transform.localPosition;
		
			iTween.MoveTo(InnerTimerWidget.gameObject, iTween.Hash(
					"position", new Vector3(_innerTimePos.x, _innerTimePos.y + 200, _innerTimePos.z), 
					"time", 0.0f, 
					"islocal", true));
		}
		
		if (PokeballWidget)
		{
			_pokeballWidgetPos = PokeballWidget.localPosition;
			
			iTween.MoveTo(PokeballWidget.gameObject, iTween.Hash(
					"position", new Vector3(_pokeballWidgetPos.x, _pokeballWidgetPos.y + 200, _pokeballWidgetPos.z), 
					"time", 0.0f, 
					"islocal", true));
		}
		
		// Only the first child sprite of each icon is hidden; ShowPokeball restores its alpha.
		foreach (Transform pokeballIcon in PokeballWidget)
		{
			pokeballIcon.GetChild(0).GetComponent<UISprite>().alpha = 0;
		}
	}
	
	void Show()
	{
		if (_uiPanel != null)
		{
			_uiPanel.alpha = 1;
		}
		
		// The targets are the rest positions recorded in Hide; the bottom cover starts 0.15 s
		// after the other pieces.
		if (LeftCoverWidget != null)
		{ 
			iTween.MoveTo(LeftCoverWidget.gameObject, iTween.Hash(
				"position", new Vector3(_leftCoverPos.x, _leftCoverPos.y, _leftCoverPos.z), 
				"time", 0.4f, 
				"delay", 0.1f,
				"easetype", "easeOutCubic", 
				"islocal", true)); 
		}
		if (RightCoverWidget != null)
		{
			iTween.MoveTo(RightCoverWidget.gameObject, iTween.Hash(
				"position", new Vector3(_rightCoverPos.x, _rightCoverPos.y, _rightCoverPos.z), 
				"time", 0.4f, 
				"delay", 0.1f,
				"easetype", "easeOutCubic", 
				"islocal", true)); 
		}
		if (BottomCoverSprite != null)
		{
			iTween.MoveTo(BottomCoverSprite.gameObject, iTween.Hash(
				"position", new Vector3(_bottomCoverPos.x, _bottomCoverPos.y, _bottomCoverPos.z), 
				"time", 0.4f, 
				"delay", 0.25f,
				"easetype", "easeOutCubic", 
				"islocal", true)); 
		}
		if (InnerTimerWidget != null)
		{
			iTween.MoveTo(InnerTimerWidget.gameObject, iTween.Hash(
				"position", new Vector3(_innerTimePos.x, _innerTimePos.y, _innerTimePos.z), 
				"time", 0.4f, 
				"delay", 0.1f,
				"easetype", "easeOutCubic", 
				"islocal", true)); 
		}
	}
	
	public void ShowGameOver(bool success)
	{
		// Success picks SuccessTexture with the quiz_youdidit key; failure picks GameOverTexture
		// with quiz_gameover.
		UITexture gameoverTexture = success ? SuccessTexture : GameOverTexture;
		gameoverTexture.mainTexture = success ? Singleton<LocalizationManager>.Instance.GetTextureForKey("quiz_youdidit") : Singleton<LocalizationManager>.Instance.GetTextureForKey("quiz_gameover");
		gameoverTexture.gameObject.SetActive(true);
		// StartCountDown scales the game-over banner to zero, so its full size is set back first.
		gameoverTexture.transform.localScale = Vector3.one;
		// ScaleFrom animates from zero up to the scale set just above, and easeOutBack overshoots
		// slightly before settling.
		iTween.ScaleFrom(gameoverTexture.gameObject, iTween.Hash(
					"scale", new Vector3(0.0f, 0.0f, 0.0f), 
					"time", 0.4f, 
					"easeType", "easeOutBack"));
	}
		
	void ShowPokeballWidget()
	{
		PokeballWidget.GetComponent<UIWidget>().alpha = 1;
		
		// Slides the widget to the rest position recorded in Hide.
		iTween.MoveTo(PokeballWidget.gameObject, iTween.Hash(
				"position", new Vector3(_pokeballWidgetPos.x, _pokeballWidgetPos.y, _pokeballWidgetPos.z), 
				"time", 0.4f, 
				"delay", 0.1f,
				"easetype", "easeOutCubic", 
				"islocal", true));
		
		// Each call appends every icon again; earlier entries keep their places, so index i still
		// refers to the i-th icon.
		foreach (Transform pokeballIcon in PokeballWidget)
		{
			_uiPokeballs.Add(pokeballIcon.GetChild(0).GetComponent<UISprite>());
		}
	}
	
	public void UpdateTimerValue(Timer _gameTimer)
	{
		float time_elapsed = _gameTimer.CurrentTime;
		// The shown value is capped at 2:59 and then raised by 1 s, so the display reads 0:01 at
		// the start and 3:00 in the final second instead of 3:01.
		if (time_elapsed > _gameLength - 1.0f)
		{
			time_elapsed = _gameLength - 1.0f;
		}
		LiveCurrentTimeLabel.text = UnitConversion.SecondsToMinutes(time_elapsed + 1.0f);	// skew up a bit to allow for redzone countdown at 0:03
		// The bar's value drives both the progress display and the red-zone check below.
		GameProgressBar.value = _gameTimer.PercentComplete();
		
		if (GameProgressBar.value > 0.85f && !_isTimerFlashing)
		{
			AudioManager.Instance.PlaySFX("activities_redZone");
			_isTimerFlashing = true;
			StartCoroutine(AnimFlashingTimer("light"));
		}
	}
	
	IEnumerator AnimFlashingTimer(string colorType)
	{
		// Each step waits 0.75 s, then sets the bar sprite to pure red after a light step or to
		// light red (1, 0.4, 0.4) after a dark step, and starts the next step with the opposite
		// label while the bar is below 0.99. The first call turns the bar red at 0.75 s and the
		// next turns it light red at 1.5 s; once the bar reaches 0.99 it stays pure red and the
		// loop stops.
		yield return new WaitForSeconds(0.75f);
		string newColorType = "light";
		UISprite _bar = GameProgressBar.GetComponent<UISprite>();
		
		if (colorType == "light")
		{
			_bar.color = new Color(1, 0, 0);
			newColorType = "dark";
		}
		else
		{
			_bar.color = new Color(1, 0.4f, 0.4f);
		}
		
		if (GameProgressBar.value < 0.99f)
		{
			StartCoroutine(AnimFlashingTimer(newColorType));
		}
		else
		{
			_bar.color = new Color(1, 0, 0);
		}
	}
			
	public void ShowPokeball(int index)
	{
		// Index must be below the number of collected icons, or the List throws
		// ArgumentOutOfRangeException; the icon becomes visible and grows to full scale.
		_uiPokeballs[index].alpha = 1;
		iTween.ScaleTo(_uiPokeballs[index].gameObject, iTween.Hash(
					"scale", new Vector3(1.0f, 1.0f, 1.0f), 
					"time", 0.4f, 
					"easeType", "easeOutBack"));
	}
	
	public void HidePokeball(int index)
	{
		// Only shrinks the icon to zero; its alpha stays at 1, so ShowPokeball can grow it again.
		iTween.ScaleTo(_uiPokeballs[index].gameObject, iTween.Hash(
					"scale", new Vector3(0.0f, 0.0f, 0.0f), 
					"time", 0.4f, 
					"easeType", "easeOutBack"));
	}
	 
	public void HideAllPokeballs()
	{
		for (int i = 0; i < _uiPokeballs.Count; i++)
		{
			iTween.ScaleTo(_uiPokeballs[i].gameObject, iTween.Hash(
					"scale", new Vector3(0.0f, 0.0f, 0.0f), 
					"time", 0.4f, 
					"easeType", "easeOutBack"));
		}
	}
	
	public void StartCountDown()
	{
		// Every item except the last is shrunk to zero at once. The code needs at least four
		// items: index 0 with a UITexture and indices 1 to 3 with UISprites, and item 3 keeps its
		// scale because it is shown first.
		for (int i = 0; i < CountdownItems.Count - 1; i++)
		{
			iTween.ScaleTo(CountdownItems[i].gameObject, iTween.Hash(
					"scale", new Vector3(0.0f, 0.0f, 0.0f), 
					"time", 0));
		}
		iTween.ScaleTo(GameOverTexture.gameObject, iTween.Hash(
					"scale", new Vector3(0.0f, 0.0f, 0.0f), 
					"time", 0));
			
		CountdownItems[0].GetComponent<UITexture>().enabled = false;
		CountdownItems[1].GetComponent<UISprite>().enabled = false;
		CountdownItems[2].GetComponent<UISprite>().enabled = false;
		CountdownItems[3].GetComponent<UISprite>().enabled = true;
		_countdownTimer = gameObject.AddComponent<Timer>();
		_countdownTimer.RegisterOnCompleteCallback(OnCountDownTimerComplete);
		// Four Timer completions step _countDown from 3 down to -1.
		_countDown = 3;
		_countdownTimer.StartTimer(1.0f);
		AudioManager.Instance.PlaySFX("activities_countdownAdvance");
	}
	
	private void OnCountDownTimerComplete()
	{
		// Starting from 3, the first completion drops to 2, hides item 3, shows item 2 and
		// restarts the 1 s timer with the advance sound, and the next does the same for 1. At 0 it
		// hides item 1, loads the localized quiz_go texture into item 0, shows it and plays the
		// complete sound. At -1 it hides item 0's texture and does not restart, so the sequence
		// ends about 4 s after StartCountDown.
		if (--_countDown >= 0)
		{
			CountdownItems[_countDown + 1].GetComponent<UISprite>().enabled = false;
			if (_countDown != 0)
			{
				CountdownItems[_countDown].GetComponent<UISprite>().enabled = true;
			}
			else
			{
				CountdownItems[_countDown].GetComponent<UITexture>().mainTexture = Singleton<LocalizationManager>.Instance.GetTextureForKey("quiz_go");
				CountdownItems[_countDown].GetComponent<UITexture>().enabled = true;			
			}
			// Items 0 to 2 were shrunk in StartCountDown, so this pops the newly shown item up to
			// full size.
			iTween.ScaleTo(CountdownItems[_countDown].gameObject, iTween.Hash(
				"scale", new Vector3(1.0f, 1.0f, 1.0f), 
				"time", 0.3f, 
				"easeType", "easeOutBack"));
				
			_countdownTimer.StartTimer(_countDown == 0 ? 1.0f : 1.0f);
		}
		else
		{
			CountdownItems[_countDown + 1].GetComponent<UITexture>().enabled = false;
		}
		
		if (_countDown > 0)
		{
			AudioManager.Instance.PlaySFX("activities_countdownAdvance");
		}
		else if (_countDown == 0)
		{
			AudioManager.Instance.PlaySFX("activities_countdownComplete");
		}
	}
	
	public void AnimateLeftContainerTextIn(string newText)
	{
		StartCoroutine(AnimateNewTextIn(LeftContainerText, LeftContainerNextText, newText, 0.3f, _leftContainerTextStartYPos, _leftContainerTextMiddleYPos, _leftContainerTextEndYPos));
	}
	
	public void AnimateCenterContainerTextIn(string newText)
	{
		StartCoroutine(AnimateNewTextIn(CenterContainerText, CenterContainerNextText, newText, 0.3f, _centerContainerTextStartYPos, _centerContainerTextMiddleYPos, _centerContainerTextEndYPos));
	}
	
	IEnumerator AnimateNewTextIn(UILabel oldText, UILabel newText, string newTextString, float time, float startY, float middleY, float endY)
	{
		// The incoming label is the one that animates in; both labels show upper-case text.
		newText.text = newTextString.ToUpper();
		TweenAlpha.Begin(oldText.gameObject, time, 0);
		TweenAlpha.Begin(newText.gameObject, time, 1);
		iTween.MoveTo(oldText.gameObject, iTween.Hash(
				"position", new Vector3(oldText.transform.localPosition.x, endY, oldText.transform.localPosition.z), 
				"easeType", "easeInOutQuad", 
				"islocal", true,
				"time", time));
				
			iTween.MoveTo(newText.gameObject, iTween.Hash(
				"position", new Vector3(newText.transform.localPosition.x, middleY, newText.transform.localPosition.z), 
				"islocal", true,
				"easeType", "easeInOutQuad", 
				"time", time));
				
		// The wait outlasts the 0.3 s tweens the callers pass. Then the labels reset: oldText
		// takes the new string at full alpha in the visible slot and newText is hidden back at
		// startY, so oldText is always the visible label between swaps.
		yield return new WaitForSeconds(0.4f);
		
		oldText.text = newTextString.ToUpper();
		TweenAlpha.Begin(oldText.gameObject, 0, 1);
		TweenAlpha.Begin(newText.gameObject, 0, 0);
		
		oldText.transform.localPosition = new Vector3(oldText.transform.localPosition.x,middleY,oldText.transform.localPosition.z);
		newText.transform.localPosition = new Vector3(newText.transform.localPosition.x, startY,newText.transform.localPosition.z);
	}
}
