/*
 * Drives the screen around a memory-match round. Awake localizes the labels, then Hide records
 * each panel piece's resting position and snaps it off-screen. ShowMatch2Game or ShowMatch3Game
 * slides the pieces back and picks the nine- or six-ball tray, whose ball sprites then back
 * ShowPokeball and HidePokeball. During play, UpdateTimerValue feeds the time label and progress
 * bar and starts a red flashing loop near the end. StartCountDown steps through countdown items 3,
 * 2, 1 and then item 0, driven by a Timer added to this object. Hide must run before Show, because
 * Show returns pieces to the positions Hide saved.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MemoryMatchGameplayAnim : MonoBehaviour 
{
	
	[SerializeField] UIWidget _leftCoverWidget;
	[SerializeField] UIWidget _rightCoverWidget;
	[SerializeField] UISprite _bottomCoverSprite;
	
	[SerializeField] UIWidget _innerTimerWidget;
	[SerializeField] Transform _6PokeballWidget;
	[SerializeField] Transform _9PokeballWidget;
	
	[SerializeField]
	private UIRoot _UIRoot;

	[SerializeField] List<GameObject> CountdownItems;
	
	[SerializeField] UITexture UIGameOverTexture;
	[SerializeField] UITexture UISuccessTexture;
	[SerializeField] UILabel UICurrentTimeLabel;
	[SerializeField] UILabel UILiveCurrentTimeLabel;
	[SerializeField] UILabel UIBestTimeLabel;
	[SerializeField] UILabel UILiveBestTimeLabel;
	[SerializeField] UIProgressBar GameProgressBar;
	
	/// <summary>
	/// Resting local positions captured in Hide; Show and the tray methods tween back to them.
	/// </summary>
	private Vector3 _leftCoverPos;
	private Vector3 _rightCoverPos;
	private Vector3 _bottomCoverPos;
	private Vector3 _innerTimePos;
	private Vector3 _6PokeballPos;
	private Vector3 _9PokeballPos;
	
	private UIPanel _uiPanel;
	
	/// <summary>
	/// Ball sprites of the chosen tray in child order, appended by Show9Pokeball or Show6Pokeball.
	/// </summary>
	private List<UISprite> _uiPokeballs = new List<UISprite>();
	
	private Timer _countdownTimer;
	/// <summary>
	/// Countdown step, set to 3 by StartCountDown and pre-decremented on each timer completion.
	/// </summary>
	private int _countDown;
	
	/// <summary>
	/// Set when the red zone starts, so the sound and the flash coroutine start only once per
	/// instance.
	/// </summary>
	private bool _isTimerFlashing = false;
	
	void Awake()
	{	
		// The alpha of this panel is how Hide and Show make the whole UI invisible or visible.
		_uiPanel = _UIRoot.GetComponent<UIPanel>();
		
		UICurrentTimeLabel.text = LocalizationManager.Instance.GetStringForKey("dictionaryCurrentTime");
		UIBestTimeLabel.text = LocalizationManager.Instance.GetStringForKey("dictionaryBestTime");
		// The best time is read once here for the current quiz name.
		UILiveBestTimeLabel.text = UnitConversion.SecondsToMinutes(QuizStateManager.Instance.GetHighestScoreTimed(SceneStateManager.Instance.QuizName));
		
		// Blanks the panel and stores the resting positions that Show later returns to.
		Hide();
	}//eof function
	
	public void ShowMatch2Game()
	{
		Show();
		Show9Pokeball();
	}//eof function
	
	public void ShowMatch3Game()
	{
		Show();
		Show6Pokeball();
	}//eof function
	
	/// <summary>
	/// Snapshots each piece's current local position, then moves it off-screen instantly with time
	/// 0: covers 350 units sideways, the bottom cover 200 down, the timer and trays 200 up. For
	/// example, a left cover at x = -100 jumps to x = -450.
	/// </summary>
	private void Hide()
	{
		//base panel					
		if(_uiPanel!=null)
		{
			_uiPanel.alpha = 0;
		}//eof if
		
		if(_leftCoverWidget!=null)
		{
			_leftCoverPos = _leftCoverWidget.transform.localPosition;
			iTween.MoveTo(_leftCoverWidget.gameObject,
			iTween.Hash(
				"position",new Vector3(_leftCoverPos.x-350,_leftCoverPos.y,_leftCoverPos.z),
				"time",0f,
				"islocal",true
				)
			);//eof animation
		}//eof if;
		
		if(_rightCoverWidget)
		{
			_rightCoverPos = _rightCoverWidget.transform.localPosition;
			iTween.MoveTo(_rightCoverWidget.gameObject,
			iTween.Hash(
				"position",new Vector3(_rightCoverPos.x+350,_rightCoverPos.y,_rightCoverPos.z),
				"time",0f,
				"islocal",true
				)
			);//eof animation
		}//eof if;
		
		if(_bottomCoverSprite)
		{
			_bottomCoverPos = _bottomCoverSprite.transform.localPosition;
			iTween.MoveTo(_bottomCoverSprite.gameObject,
			iTween.Hash(
				"position",new Vector3(_bottomCoverPos.x,_bottomCoverPos.y-200,_bottomCoverPos.z),
				"time",0f,
				"islocal",true
				)
			);//eof animation
		}//eof if;
		
		if(_innerTimerWidget)
		{
			_innerTimePos = _innerTimerWidget.transform.localPosition;
			iTween.MoveTo(_innerTimerWidget.gameObject,
			iTween.Hash(
				"position",new Vector3(_innerTimePos.x,_innerTimePos.y+200,_innerTimePos.z),
				"time",0f,
				"islocal",true
				)
			);//eof animation
		}//eof if;
		
		if(_6PokeballWidget)
		{
			_6PokeballPos = _6PokeballWidget.localPosition;
			iTween.MoveTo(_6PokeballWidget.gameObject,
			iTween.Hash(
				"position",new Vector3(_6PokeballPos.x,_6PokeballPos.y+200,_6PokeballPos.z),
				"time",0f,
				"islocal",true
				)
			);//eof animation
		}//eof if;
		
		if(_9PokeballWidget)
		{
			_9PokeballPos = _9PokeballWidget.localPosition;
			iTween.MoveTo(_9PokeballWidget.gameObject,
			iTween.Hash(
				"position",new Vector3(_9PokeballPos.x,_9PokeballPos.y+200,_9PokeballPos.z),
				"time",0f,
				"islocal",true
				)
			);//eof animation
		}//eof if
		
		// Each tray child's first child holds the ball sprite, which stays transparent until
		// ShowPokeball.
		foreach (Transform pokeball in _6PokeballWidget)
		{
			pokeball.GetChild(0).GetComponent<UISprite>().alpha = 0;
		}//eof foreach
		
		foreach (Transform pokeball in _9PokeballWidget)
		{
			pokeball.GetChild(0).GetComponent<UISprite>().alpha = 0;
			
		}//eof foreach
		
		
	}//eof function
	
	
	/// <summary>
	/// Tweens each piece back over 0.4 s with easeOutCubic, staggered by delay: left at 0, right
	/// and timer at 0.1 s, bottom at 0.25 s. The trays are left to the Show…Pokeball methods.
	/// </summary>
	private void Show()
	{
		//base panel					
		if(_uiPanel!=null)
		{
			_uiPanel.alpha = 1;
		}//eof if
		
		if(_leftCoverWidget!=null)
		{
			iTween.MoveTo(_leftCoverWidget.gameObject,
			iTween.Hash(
				"position",new Vector3(_leftCoverPos.x,_leftCoverPos.y,_leftCoverPos.z),
				"time",0.4f,
				"easetype","easeOutCubic",
				"islocal",true
				)
			);//eof animation
		}//eof if;
		
		if(_rightCoverWidget!=null)
		{
			iTween.MoveTo(_rightCoverWidget.gameObject,
			iTween.Hash(
				"position",new Vector3(_rightCoverPos.x,_rightCoverPos.y,_rightCoverPos.z),
				"time",0.4f,
				"delay",0.1f,
				"easetype","easeOutCubic",
				"islocal",true
				)
			);//eof animation
		}//eof if;
		
		if(_bottomCoverSprite!=null)
		{
			iTween.MoveTo(_bottomCoverSprite.gameObject,
			iTween.Hash(
				"position",new Vector3(_bottomCoverPos.x,_bottomCoverPos.y,_bottomCoverPos.z),
				"time",0.4f,
				"delay",0.25f,
				"easetype","easeOutCubic",
				"islocal",true
				)
			);//eof animation
		}//eof if;
		
		if(_innerTimerWidget!=null)
		{
			iTween.MoveTo(_innerTimerWidget.gameObject,
			iTween.Hash(
				"position",new Vector3(_innerTimePos.x,_innerTimePos.y,_innerTimePos.z),
				"time",0.4f,
				"delay",0.1f,
				"easetype","easeOutCubic",
				"islocal",true
				)
			);//eof animation
		}//eof if;
		
	}//eof function
	
	/// <summary>
	/// Runs only when both trays are assigned; it hides the six-ball tray by alpha, slides the
	/// nine-ball tray in and collects its ball sprites.
	/// </summary>
	private void Show9Pokeball()
	{
		if(_9PokeballWidget!=null && _6PokeballWidget!=null)
		{
			_6PokeballWidget.GetComponent<UIWidget>().alpha = 0;
			_9PokeballWidget.GetComponent<UIWidget>().alpha = 1;
			
			iTween.MoveTo(_9PokeballWidget.gameObject,
			iTween.Hash(
				"position", new Vector3(_9PokeballPos.x, _9PokeballPos.y, _9PokeballPos.z),
				"time",0.4f,
				"delay",0.1f,
				"easetype","easeOutCubic",
				"islocal",true
				)
			);//eof animation
			
			foreach (Transform pokeball in _9PokeballWidget)
			{
				_uiPokeballs.Add(pokeball.GetChild(0).GetComponent<UISprite>());
			}//eof foreach
		}//eof if
	}//eof function
	
	/// <summary>
	/// Mirror of Show9Pokeball, with the six-ball tray shown and the nine-ball tray hidden.
	/// </summary>
	private void Show6Pokeball()
	{
		if(_6PokeballWidget!=null && _9PokeballWidget!=null)
		{
			_6PokeballWidget.GetComponent<UIWidget>().alpha = 1;
			_9PokeballWidget.GetComponent<UIWidget>().alpha = 0;
			

			iTween.MoveTo(_6PokeballWidget.gameObject,
			iTween.Hash(
				"position",new Vector3(_6PokeballPos.x,_6PokeballPos.y,_6PokeballPos.z),
				"time",0.4f,
				"delay",0.1f,
				"easetype","easeOutCubic",
				"islocal",true
				)
			);//eof animation
			
			foreach (Transform pokeball in _6PokeballWidget)
			{
				_uiPokeballs.Add(pokeball.GetChild(0).GetComponent<UISprite>());
			}//eof foreach
		}//eof if
	}//eof function
	
	public void UpdateTimerValue(Timer _gameTimer)
	{
		// One second is added before formatting, so a CurrentTime of 59 is shown as 60 seconds.
		UILiveCurrentTimeLabel.text = UnitConversion.SecondsToMinutes(_gameTimer.CurrentTime+1);
		GameProgressBar.value = _gameTimer.PercentComplete();
		
		// Once the bar passes 85 percent, the red-zone sound plays and flashing begins.
		if(GameProgressBar.value > 0.85f && _isTimerFlashing == false)
		{
			AudioManager.Instance.PlaySFX("activities_redZone");
			_isTimerFlashing = true;
			StartCoroutine(AnimFlashingTimer("light"));
		}//eof if
	}//eof function
	
	/// <summary>
	/// Every 0.75 s it sets the bar color and restarts itself with the other argument. "light"
	/// paints full red (1,0,0) and "dark" paints pale red (1,0.4,0.4), so the bar alternates. Once
	/// progress reaches 0.99 it stops on full red.
	/// </summary>
	IEnumerator AnimFlashingTimer(string colorType)
	{
		yield return new WaitForSeconds(0.75f);
		string newColorType = "light";
		
		UISprite _bar = GameProgressBar.GetComponent<UISprite>();

		if(colorType == "light")
		{
			_bar.color = new Color(1,0,0);
			newColorType = "dark";
		}//eof if
		else
		{
			_bar.color = new Color(1,0.4f,0.4f);
		}//eof else
		
		if(GameProgressBar.value < 0.99f)
		{
			StartCoroutine(AnimFlashingTimer(newColorType));
		}//eof if
		else
		{
			_bar.color = new Color(1,0,0);
		}//eof else
		
	}//eof coroutine
	
	
	/// <summary>
	/// index is a position in _uiPokeballs; the ball becomes opaque and scales to 1 with an
	/// overshoot.
	/// </summary>
	public void ShowPokeball(int index)
	{
		_uiPokeballs[index].alpha = 1;
		iTween.ScaleTo(_uiPokeballs[index].gameObject,iTween.Hash("scale",new Vector3(1,1,1),"time",0.4f,"easeType","easeOutBack"));
	}//eof function
	
	public void HidePokeball(int index)
	{
		// Only the scale goes to zero; alpha stays at 1.
		iTween.ScaleTo(_uiPokeballs[index].gameObject,iTween.Hash("scale",new Vector3(0,0,0),"time",0.4f,"easeType","easeOutBack"));
	}//eof function
	
	public void ShowGameOver(bool success)
	{
		// One flag picks both the texture widget and the localized image shown on it.
		UITexture feedbackTexture = success ? UISuccessTexture : UIGameOverTexture;
		feedbackTexture.mainTexture = success ?  LocalizationManager.Instance.GetTextureForKey("quiz_youdidit") :  LocalizationManager.Instance.GetTextureForKey("quiz_gameover");
		feedbackTexture.gameObject.SetActive(true);
		// ScaleFrom grows the texture from zero up to its current scale.
		iTween.ScaleFrom(feedbackTexture.gameObject,iTween.Hash("scale",new Vector3(0,0,0),"time",0.4f,"easeType","easeOutBack"));
	}//eof function
	
	public void StartCountDown()
	{
		// The bound of Count-1 skips the last item. With four items, items 0 to 2 start at zero
		// scale and item 3 keeps its scale as the first step shown.
		for(int x=0; x<CountdownItems.Count-1; x++)
		{
			iTween.ScaleTo(CountdownItems[x].gameObject,iTween.Hash("scale",new Vector3(0,0,0),"time",0));
		}//eof for
		
		// Hidden by deactivating, not by scale: ShowGameOver scales it in from zero to its own size.
		UIGameOverTexture.gameObject.SetActive(false);
			
		// Item 0 is a UITexture that later shows the localized go image, and items 1 to 3 are
		// sprites; only item 3 starts visible.
		CountdownItems[0].GetComponent<UITexture>().enabled = false;
		CountdownItems[1].GetComponent<UISprite>().enabled = false;
		CountdownItems[2].GetComponent<UISprite>().enabled = false;
		CountdownItems[3].GetComponent<UISprite>().enabled = true;
	
		// A new Timer component is added on each call, and its callback fires after 1 second.
		_countdownTimer = gameObject.AddComponent<Timer>();
		_countdownTimer.RegisterOnCompleteCallback(OnCountDownTimerComplete);
		_countDown = 3;
		_countdownTimer.StartTimer(1f);
		
		AudioManager.Instance.PlaySFX("activities_countdownAdvance");
	}//eof function
	
	/// <summary>
	/// Trace: 3→2 hides item 3, shows and scales in item 2 and restarts the timer; 2→1 does the
	/// same for item 1. At 1→0, item 1 is hidden and item 0 gets the go texture. At 0→-1 only item
	/// 0's texture is disabled and the timer is not restarted, which ends the sequence.
	/// </summary>
	private void OnCountDownTimerComplete()
	{
		

		if(--_countDown>=0)
		{
			CountdownItems[_countDown+1].GetComponent<UISprite>().enabled = false;
				
			if(_countDown != 0)
			{
				CountdownItems[_countDown].GetComponent<UISprite>().enabled = true;
			}//eof if
			else
			{
				CountdownItems[_countDown].GetComponent<UITexture>().mainTexture = LocalizationManager.Instance.GetTextureForKey("quiz_go");
				CountdownItems[_countDown].GetComponent<UITexture>().enabled = true;
			}//eof else
				
			iTween.ScaleTo(CountdownItems[_countDown].gameObject,iTween.Hash("scale",new Vector3(1,1,1),"time",0.3f,"easeType","easeOutBack"));
			// Both branches give 1 second.
			_countdownTimer.StartTimer(_countDown != 0 ? 1:1);
		}//eof if
		else
		{
			CountdownItems[_countDown+1].GetComponent<UITexture>().enabled = false;
		}//eof else
		
		// Advance sound for steps 2 and 1, the completion sound at 0, and silence at -1.
		if(_countDown > 0)
		{
			AudioManager.Instance.PlaySFX("activities_countdownAdvance");
		}//eof if
		else if(_countDown == 0)
		{
			AudioManager.Instance.PlaySFX("activities_countdownComplete");
		}//eof else if
	}//eof function
	
	
}//eof class
