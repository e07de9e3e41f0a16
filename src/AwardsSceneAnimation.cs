/*
 * Builds and plays an end-of-quiz awards screen that shows the current score, the high score and
 * three medal tiers. Awake first hides everything and records each medal's resting position. It
 * then fills in the labels and compares both scores against the bronze, silver and gold
 * thresholds, recording achievement levels and unlocking medal visuals. Start waits a short delay,
 * then Show animates the panel, scores, medals and buttons into view and plays a voice clip. If
 * the current score reached a tier, a two-second timer starts particles on that tier's medal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AwardsSceneAnimation : MonoBehaviour
{
    // Score labels
    [SerializeField] UILabel _curScore;
    [SerializeField] UILabel _highScore;
    [SerializeField] UILabel _titleLabel;

    // Medal Panes
    [SerializeField] GameObject _bronzePane;
    [SerializeField] GameObject _silverPane;
    [SerializeField] GameObject _goldPane;

    //Medal Textures 
    [SerializeField] UITexture _bronzeTexture;
    [SerializeField] UITexture _silverTexture;
    [SerializeField] UITexture _goldTexture; 

    [SerializeField] Texture2D _bronzeTextureOn; 
    [SerializeField] Texture2D _silverTextureOn; 
    [SerializeField] Texture2D _goldTextureOn; 

    // Rewards labels 
    [SerializeField] UILabel _bronzeLabel; 
    [SerializeField] UILabel _silverLabel;
    [SerializeField] UILabel _goldLabel; 

    // Medal Goal 
    [SerializeField] float _bronzeScore = 10f;
    [SerializeField] float _silverScore = 15f;
    [SerializeField] float _goldScore = 20f;

    /// <summary>
    /// Id passed to PinAwardStateManager to look up the award whose levels are set in UnlockMedals.
    /// </summary>
    [SerializeField] int _awardSceneId;
    /// <summary>
    /// Prepended to "Rewards" to form the voice clip key. For example, a prefix of "Quiz" gives
    /// "QuizRewards".
    /// </summary>
    [SerializeField] string _localizationPrefix;

    [SerializeField] GameObject _playAgainBtn;
    [SerializeField] GameObject _exitBtn;

    [SerializeField] UILabel _exitLabel; 
    [SerializeField] UILabel _playAgainLabel; 

    [SerializeField] GameObject _UIRoot; 

    // Animation variables 
    float _delayIntro = 0.3f; 
    /// <summary>
    /// Local-space distance each medal is dropped below its resting position while hidden, so
    /// ShowMedal can rise it back up.
    /// </summary>
    float _moveBy = 1f; 

    /// <summary>
    /// Captured in Hide before any tween runs, so ShowMedal has the true resting positions to
    /// return to.
    /// </summary>
    Vector3 _startingBronzePos;
    Vector3 _startingSilverPos;
    Vector3 _startingGoldPos;

    UIPanel _uiPanel;
    /// <summary>
    /// Set in UnlockMedals to the pane for the current score's tier. It stays null below the bronze
    /// threshold, so no particles play.
    /// </summary>
    GameObject _curMedalGameObject; 

    void Awake()
    {
        // Hide must run before InitContent and Show because it caches _uiPanel and the starting
        // positions that Show relies on.
        Hide();

        // InitContent ends by calling UnlockMedals, which sets _curMedalGameObject before Start
        // schedules Show.
        InitContent();
    }

    private void InitContent()
    {
        LocalizationManager locMgr = LocalizationManager.Instance;

        if (_titleLabel != null)
        {
           _titleLabel.text = locMgr.GetStringForKey("dictionaryYouScored").ToUpper();   
        }

        if (_exitLabel != null)
        {
            _exitLabel.text = locMgr.GetStringForKey("dictionaryExit").ToUpper();
        }

        if (_playAgainLabel != null)
        {
            _playAgainLabel.text = locMgr.GetStringForKey("dictionaryReplay").ToUpper();
        }

        // The current score is shown as a raw float, while the high score is appended to a
        // localized, upper-cased prefix.
        float curScore = SceneStateManager.Instance.Score;
        _curScore.text = curScore.ToString();
        _highScore.text = locMgr.GetStringForKey("dictionaryYourHighScoreIs").ToUpper() + " " + QuizStateManager.Instance.GetHighestScore(SceneStateManager.Instance.QuizName).ToString();
        
        // Initialize reward thresholds 
        if (_bronzeLabel != null)
        {
            _bronzeLabel.text = _bronzeScore.ToString();
        }
        if (_silverLabel != null)
        {
            _silverLabel.text = _silverScore.ToString();
        }
        if (_goldLabel != null)
        {
            _goldLabel.text = _goldScore.ToString(); 
        }

        // check score unlocks 
        UnlockMedals(); 

    }

    /// <summary>
    /// Works in two passes. The high score decides which medals are visibly unlocked, and the
    /// current score picks the medal that gets particles. Both passes call SetAchieved for every
    /// level up to the tier reached. For example, with a high score of 17 and a current score of
    /// 12, bronze and silver unlock with Level1 and Level2 set, then Level1 is set again and the
    /// bronze pane becomes the current medal.
    /// </summary>
    private void UnlockMedals()
    {
        float curScore = SceneStateManager.Instance.Score;
        float highScore = QuizStateManager.Instance.GetHighestScore(SceneStateManager.Instance.QuizName);
        PinAwardStateManager awardStateMgr = PinAwardStateManager.Instance;
        Award award = awardStateMgr.GetAwardById(_awardSceneId);

        // permanent achievement
        if (highScore >= _bronzeScore && highScore < _silverScore) {
            awardStateMgr.SetAchieved(award, Award.AchievementLevel.Level1);
            UnlockMedal(_bronzePane, _bronzeTexture, _bronzeTextureOn, _bronzeLabel);
        }
        else if (highScore >= _silverScore && highScore < _goldScore) {
            awardStateMgr.SetAchieved(award, Award.AchievementLevel.Level1);
            awardStateMgr.SetAchieved(award, Award.AchievementLevel.Level2);
            UnlockMedal(_bronzePane, _bronzeTexture, _bronzeTextureOn, _bronzeLabel);
            UnlockMedal(_silverPane, _silverTexture, _silverTextureOn, _silverLabel);
        }
        else if (highScore >= _goldScore) {
            awardStateMgr.SetAchieved(award, Award.AchievementLevel.Level1);
            awardStateMgr.SetAchieved(award, Award.AchievementLevel.Level2);
            awardStateMgr.SetAchieved(award, Award.AchievementLevel.Level3);
            UnlockMedal(_bronzePane, _bronzeTexture, _bronzeTextureOn, _bronzeLabel);
            UnlockMedal(_silverPane, _silverTexture, _silverTextureOn, _silverLabel);
            UnlockMedal(_goldPane, _goldTexture, _goldTextureOn, _goldLabel);
        }

        // current score
        if (curScore >= _bronzeScore && curScore < _silverScore) {
            awardStateMgr.SetAchieved(award, Award.AchievementLevel.Level1);
            _curMedalGameObject = _bronzePane; 
        }
        else if (curScore >= _silverScore && curScore < _goldScore) {
            awardStateMgr.SetAchieved(award, Award.AchievementLevel.Level1);
            awardStateMgr.SetAchieved(award, Award.AchievementLevel.Level2);
            _curMedalGameObject = _silverPane; 
        }
        else if (curScore >= _goldScore) {
            awardStateMgr.SetAchieved(award, Award.AchievementLevel.Level1);
            awardStateMgr.SetAchieved(award, Award.AchievementLevel.Level2);
            awardStateMgr.SetAchieved(award, Award.AchievementLevel.Level3);
            _curMedalGameObject = _goldPane; 
        }
    }

	/// <summary>
	/// Sends "title:achieved" to analytics, and only when the award exists and its title text is
	/// non-empty.
	/// </summary>
	private void TrackAwardLevel(Award myAward, string achieved) 
	{
		if(myAward != null && !String.IsNullOrEmpty(myAward.Title.ToString())) 
		{
			string title = myAward.Title.ToString(); 
			Singleton<AnalyticsHelper>.Instance.TrackUserAction(title + ":" + achieved); 
		}
	}

    void Start()
    {
        StartCoroutine(DelayIntro());
    }

    /// <summary>
    /// The delay gives Hide's zero-time moves and zero scales a chance to apply before anything
    /// animates in.
    /// </summary>
    IEnumerator DelayIntro()
    {
        yield return new WaitForSeconds(_delayIntro);

        Show();
    }

    private void Hide()
    {
        // The root panel's alpha hides the whole screen until Show sets it back to 1.
        _uiPanel = _UIRoot.GetComponent<UIPanel>();
        _uiPanel.alpha = 0;

        _startingBronzePos = _bronzePane.transform.localPosition;
        _startingSilverPos = _silverPane.transform.localPosition;
        _startingGoldPos =   _goldPane.transform.localPosition;

        HideMedal(_bronzePane, _startingBronzePos);
        HideMedal(_silverPane, _startingSilverPos);
        HideMedal(_goldPane, _startingGoldPos);

        // Zero scale keeps these elements invisible until Show tweens them up to full size.
        _curScore.gameObject.transform.localScale = new Vector3(0, 0, 0);
        _highScore.gameObject.transform.localScale = new Vector3(0, 0, 0);

        _playAgainBtn.gameObject.transform.localScale = new Vector3(0, 0, 0); 
        _exitBtn.gameObject.transform.localScale = new Vector3(0, 0, 0); 
    }

    void HideMedal(GameObject medal, Vector3 medalPos)
    {
        medal.transform.localScale = new Vector3(0, 0, 0);
        // A time of 0 makes the move effectively instant, placing the medal _moveBy units below
        // its stored resting position.
        iTween.MoveTo(medal, iTween.Hash("position", new Vector3(medalPos.x, medalPos.y - _moveBy, medalPos.z), "time", 0, "islocal", true));
    }

    void Show()
    {
        _uiPanel.alpha = 1;

        // The high score's 0.2 second delay makes it pop in just after the current score.
        iTween.ScaleTo(_curScore.gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.4f, "easeType", "easeOutBack"));
        iTween.ScaleTo(_highScore.gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.4f, "delay", 0.2f, "easeType", "easeOutBack"));

        // The staggered delays bring in bronze, silver and gold in sequence, 0.2 seconds apart.
        ShowMedal(_bronzePane, _startingBronzePos, 0.8f);
        ShowMedal(_silverPane, _startingSilverPos, 1f);
        ShowMedal(_goldPane, _startingGoldPos, 1.2f);

        if (_curMedalGameObject != null) {
            // A Timer component is added each time Show runs with a current medal, and it fires
            // OnParticleTimerComplete after 2 seconds.
            Timer timer = gameObject.AddComponent<Timer>();
            timer.RegisterOnCompleteCallback(OnParticleTimerComplete);
            timer.StartTimer(2f);
        }
        
        
        // The exit button's longer delay and duration make it settle after the play-again button.
        iTween.ScaleTo(_playAgainBtn, iTween.Hash("scale", new Vector3(1f, 1f, 1f),"time", 0.4f, "delay", 0.3f, "easeType", "easeOutBack")); 
        iTween.ScaleTo(_exitBtn, iTween.Hash("scale", new Vector3(1f, 1f, 1f),"time", 0.6f, "delay", 0.5f, "easeType", "easeOutBack")); 

        // Play Rewards VO
        AudioClip clip = LocalizationManager.Instance.GetAudioClipForKey(_localizationPrefix + "Rewards");
        AudioManager.Instance.PlayClip(clip);
    }	


    private void OnParticleTimerComplete()
    {
        // This check repeats the null test from Show, and the medal pane must carry an AwardMedal
        // component for the particles to start.
        if (_curMedalGameObject != null) {
            AwardMedal medal = _curMedalGameObject.GetComponent<AwardMedal>();
            medal.StartParticles();
        }
    }

    void ShowMedal(GameObject medal, Vector3 medalPos, float delay)
    {
        // The medal returns to its cached resting position while spinning three full turns on Y
        // and growing to 2.5 times scale, all over 1.2 seconds.
        iTween.MoveTo(medal, iTween.Hash("position", new Vector3(medalPos.x, medalPos.y, medalPos.z), "time", 1.2f, "delay", delay, "easeType", "easeOutQuint", "islocal", true));
        iTween.RotateTo(medal, iTween.Hash("rotation", new Vector3(0, 360*3, 0), "delay", delay, "easetype", "easeOutQuint", "time", 1.2f));
        iTween.ScaleTo(medal, iTween.Hash("scale", new Vector3(2.5f, 2.5f, 2.5f), "time", 1.2f, "delay", delay, "easeType", "easeOutQuint"));
    }

    void UnHide(UISprite sprite)
    {
        sprite.alpha = 1;
    }

    /// <summary>
    /// Any argument may be null and that part is simply skipped. The texture is swapped only when
    /// both the widget and the replacement texture are set.
    /// </summary>
    void UnlockMedal(GameObject curMedal, UITexture medalTexture, Texture2D textureOn, UILabel scoreLabel)
    {
        if (curMedal != null) {
            AwardMedal awardMedal = curMedal.GetComponent<AwardMedal>(); 
            awardMedal.EnableMedal(); 
        }
        if (medalTexture != null && textureOn != null) {
            medalTexture.mainTexture = textureOn;
        }
        if (scoreLabel != null) {
            // Once a medal is unlocked, its threshold label is hidden, so only locked medals show
            // their target score.
            scoreLabel.gameObject.SetActive(false);
        }
    }
}
