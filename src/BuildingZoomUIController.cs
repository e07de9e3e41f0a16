/*
 * Slides a title panel, two play buttons and an optional pins panel in and out with staggered
 * iTween moves, and starts a level load of SceneToLoad from either button. Callers set
 * SceneToLoad, and PinsEnabled if wanted, before showing. Zoomed records whether a show method or
 * a hide or load ran last. The two buttons differ only in the SkipIntro value they write to
 * StateManager. Start localizes the pins text, turns off the click eater and starts the looping
 * highlight pulses.
 */
using UnityEngine;

public class BuildingZoomUIController : MonoBehaviour
{
	public UISprite ActivityTitlePanel;
	public UILabel ActivityTitle;
	public UISprite TrainerPlayButton;
	public UISprite ActivityPlayButton;
	public UISprite PinsPanel;
	public UILabel PinsPanelLabel;
	public UISprite _trainerButtonHighlight;
	public UISprite _playButtonHighlight;
	/// <summary>
	/// Turned off in Start and turned on only by EnableClickEater; nothing here turns it off again.
	/// </summary>
	public Transform BuildingZoomUIClickEater; 
	
	[HideInInspector]
	public string SceneToLoad;
	[HideInInspector]
	public bool Zoomed;
	[HideInInspector]
	public bool PinsEnabled;
	
	private void Start()
	{
		// Both checks only log and Start carries on, because Hide and AnimButtonHighlight use both
		// highlights.
		if(_trainerButtonHighlight == null)
		{
			Debug.LogError("_trainerButtonHighlight must be defined" , this);
		}
			
		if(_playButtonHighlight == null)
		{
			Debug.LogError("_playButtonHighlight must be defined" , this);
		}
		
		BuildingZoomUIClickEater.gameObject.SetActive(false);
		
		PinsPanelLabel.text = Singleton<LocalizationManager>.Instance.GetStringForKey("IslandEarnPinsText").ToUpper();
		
		Hide();
	}
	
	/// <summary>
	/// Does not move any panel: it zeroes both highlight alphas so the pulse started next swings
	/// from 0.
	/// </summary>
	private void Hide()
	{
		_trainerButtonHighlight.alpha = 0f;
		_playButtonHighlight.alpha = 0f;
	
		AnimButtonHighlight();
	}
	
	public void EnableClickEater()
	{
		BuildingZoomUIClickEater.gameObject.SetActive(true);
	}
	
	public void PlayActivity()
	{
		Singleton<StateManager>.Instance.SetInt("SkipIntro" , 1); //SKIP INTRO
		
		if(this.SceneToLoad != null)
		{
			// Zoomed is cleared before the load starts, matching HideZoomedUI.
			this.Zoomed = false;
			Singleton<SceneTransitionController>.Instance.LoadLevel(this.SceneToLoad);
		}
		else
		{	
			Debug.Log("need to set SceneToLoad in BuildingZoomUiController before using PlayActivity");
		}
	}
	
	public void PlayTrainer()
	{
		Singleton<StateManager>.Instance.SetInt("SkipIntro" , 0); //DON'T SKIP INTRO
	
		if(this.SceneToLoad != null)
		{
			this.Zoomed = false;
			Singleton<SceneTransitionController>.Instance.LoadLevel(this.SceneToLoad);
		}
		else
		{	
			Debug.Log("need to set SceneToLoad in BuildingZoomUiController before using PlayActivity");
		}
	}
	
	public void ShowZoomedUI(string sceneName)
	{
		ActivityTitle.text = sceneName;
		// The title goes to local y = -height, e.g. height 80 gives (0,-80,0), over 0.3s after a
		// 1s delay. The buttons follow at 1.1s and 1.2s, and the pins at 1s.
		float h = ActivityTitlePanel.height;
		iTween.MoveTo(ActivityTitlePanel.gameObject , iTween.Hash("position" , new Vector3(0 , -h , 0) , "time" , 0.3f , "delay" , 1f , "easetype" , "easeInOutSine" , "islocal" , true));
		
		// Local origin is the buttons' resting spot; HideZoomedUI pushes them sideways by their
		// own widths.
		iTween.MoveTo(TrainerPlayButton.gameObject , iTween.Hash("position" , new Vector3(0 , 0 , 0) , "time" , 0.3f , "delay" , 1.1f , "easetype" , "easeInOutSine" , "islocal" , true));
		iTween.MoveTo(ActivityPlayButton.gameObject , iTween.Hash("position" , new Vector3(0 , 0 , 0) , "time" , 0.3f , "delay" , 1.2f , "easetype" , "easeInOutSine" , "islocal" , true));
		
		if(PinsEnabled)
		{
			iTween.MoveTo(PinsPanel.gameObject , iTween.Hash("position" , new Vector3(0 , 0 , 0) , "time" , 0.3f , "delay" , 1f , "easetype" , "easeInOutSine" , "islocal" , true));
		}
		this.Zoomed = true;
	}
	
	private void AnimButtonHighlight()
	{
		// Each duration is drawn at random between 1 and 2 seconds, so the two pulses drift out of
		// step.
		float tilTime = Random.Range(1f , 2f);
		float danielTime = Random.Range(1f , 2f);
	
		// Begin tweens from the current alpha, set to 0 by Hide, to 1; PingPong then keeps
		// swinging it between 0 and 1.
		TweenAlpha tilTweenHighlight = TweenAlpha.Begin(_trainerButtonHighlight.gameObject , tilTime , 1f);
		tilTweenHighlight.style = UITweener.Style.PingPong;
		tilTweenHighlight.method = UITweener.Method.EaseOut;
		
		TweenAlpha danielTweenHighlight = TweenAlpha.Begin(_playButtonHighlight.gameObject , danielTime , 1f);
		danielTweenHighlight.style = UITweener.Style.PingPong;
		danielTweenHighlight.method = UITweener.Method.EaseOut;
	}
	
	public void HideZoomedUI()
	{
		// Widths are read at call time: the trainer button goes left and the play button right by
		// its own width, e.g. width 200 gives x -200 and +200.
		float trainerButtonWidth = this.TrainerPlayButton.width;
		float playButtonWidth = this.ActivityPlayButton.width;
		
		// With no delay the title starts back to its local origin at once, ahead of the buttons at
		// 0.1s and 0.2s.
		iTween.MoveTo(ActivityTitlePanel.gameObject, iTween.Hash("position", new Vector3(0f, 0f, 0f), "time", 0.3f, "delay", 0f, "easetype", "easeInOutSine", "islocal", true));
		
		iTween.MoveTo(TrainerPlayButton.gameObject , iTween.Hash("position" , new Vector3(-trainerButtonWidth , 0 , 0) , "time" , 0.3f , "delay" , 0.1f , "easetype" , "easeInOutSine" , "islocal" , true));
		iTween.MoveTo(ActivityPlayButton.gameObject , iTween.Hash("position" , new Vector3(playButtonWidth , 0 , 0) , "time" , 0.3f , "delay" , 0.2f , "easetype" , "easeInOutSine" , "islocal" , true));
		
		if(PinsEnabled)
		{
			// The pins sink by their height plus 20, e.g. height 60 gives y -80, after 0.3s.
			float h = PinsPanel.height;
			iTween.MoveTo(PinsPanel.gameObject , iTween.Hash("position" , new Vector3(0 , -h - 20f , 0) , "time" , 0.3f , "delay" , 0.3f , "easetype" , "easeInOutSine" , "islocal" , true));
		}
		this.Zoomed = false;
	}
	
	/// <summary>
	/// Works like ShowZoomedUI but leaves the buttons in place, and the title waits 1.2s instead of
	/// 1s; Zoomed is still set.
	/// </summary>
	public void ShowSceneTitle(string sceneName)
	{
		ActivityTitle.text = sceneName;
		float height = ActivityTitlePanel.height;
		iTween.MoveTo(ActivityTitlePanel.gameObject , iTween.Hash("position" , new Vector3(0 , -height , 0) , "time" , 0.3f , "delay" , 1.2f , "easetype" , "easeInOutSine" , "islocal" , true));
		
		if(PinsEnabled)
		{
			iTween.MoveTo(PinsPanel.gameObject , iTween.Hash("position" , new Vector3(0 , 0 , 0) , "time" , 0.3f , "delay" , 1f , "easetype" , "easeInOutSine" , "islocal" , true));
		}
		this.Zoomed = true;
	}
	
}
