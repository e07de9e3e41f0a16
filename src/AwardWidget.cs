/*
 * Fills an award panel with a title, a best score or best time, and up to three unlocked medals,
 * and animates it in and out. SetAward pushes an Award's data into the labels and sprites, and
 * AnimIn re-enables the object and replays the reveal tweens. AnimOut deactivates the object.
 * Sprites are hidden by scaling them to zero rather than by deactivating them, so their layout is
 * kept.
 */
using UnityEngine;

public class AwardWidget : MonoBehaviour 
{
    [SerializeField]
	private UILabel _titleLabel;
    [SerializeField]
	private UILabel _highScoreLabel;

    //media assets related
    [SerializeField]
	private UISprite _titleSprite;
    [SerializeField]
	private UISprite _bronzeOnSprite;
    [SerializeField]
	private UISprite _silverOnSprite;
    [SerializeField]
	private UISprite _goldOnSprite;
    [SerializeField]
	private UISprite _bronzeSprite;
    [SerializeField]
	private UISprite _silverSprite;
    [SerializeField]
	private UISprite _goldSprite;

    /// <summary>
    /// When true, the score is shown as minutes through UnitConversion.SecondsToMinutes; this is
    /// separate from the activity-name test that picks the heading and lookup.
    /// </summary>
    [SerializeField]
    bool _isTimed = false;

	/// <summary>
	/// Awake hides the animated parts at startup, then logs an error for each unassigned serialized
	/// reference.
	/// </summary>
	void Awake () 
    {
        Hide();

        if(_titleLabel == null)
        {
            Debug.LogError("Title label cannot be null", this);
        }
        if(_titleSprite == null)
        {
            Debug.LogError("Title Sprite cannot be null", this);
        }
        if(_highScoreLabel == null)
        {
            Debug.LogError("High Score Label cannot be null", this);
        }
        if(_bronzeOnSprite == null)
        {
            Debug.LogError("Bronze On Sprite cannot be null", this);
        }
        if(_silverOnSprite == null)
        {
            Debug.LogError("Silver On Sprite cannot be null", this);
        }
        if(_goldOnSprite == null)
        {
            Debug.LogError("Gold On Sprite cannot be null", this);
        }
        if(_bronzeSprite == null)
        {
            Debug.LogError("_bronzeSprite cannot be null", this);
        }
        if(_silverSprite == null)
        {
            Debug.LogError("_silverSprite cannot be null", this);
        }
        if(_goldSprite == null)
        {
            Debug.LogError("_goldSprite cannot be null", this);
        }
	}

    void Hide()
    {
        _bronzeSprite.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
        _silverSprite.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
        _goldSprite.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
        _titleSprite.alpha = 0.0f;
        _highScoreLabel.alpha = 0.0f;
    }

    /// <summary>
    /// The object is switched off at once; no out tween is played.
    /// </summary>
    public void AnimOut()
    {
		this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Every animated part is reset before tweening, so the animation plays from the start each
    /// call. iTween.Stop cancels scale tweens still running from an earlier call so they do not
    /// stack.
    /// </summary>
    public void AnimIn()
    {
		this.gameObject.SetActive(true);
        _titleSprite.alpha = 0.0f;
        _highScoreLabel.alpha = 0.0f;
        _bronzeSprite.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
        _silverSprite.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
        _goldSprite.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
        // Both elements fade to full alpha: the title over 0.3 seconds and the score label over
        // 0.7 seconds.
        TweenAlpha.Begin(_titleSprite.gameObject, 0.3f, 1f);
        TweenAlpha.Begin(_highScoreLabel.gameObject, 0.7f, 1f);
        iTween.Stop(_bronzeSprite.gameObject);
        iTween.Stop(_silverSprite.gameObject);
        iTween.Stop(_goldSprite.gameObject);
        // Delays of 0.1, 0.2 and 0.3 seconds with 0.4-second tweens make bronze, silver and gold
        // pop in order, finishing at 0.5, 0.6 and 0.7 seconds; easeOutBack briefly overshoots full
        // size.
        iTween.ScaleTo(_bronzeSprite.gameObject, iTween.Hash("scale", new Vector3(1f , 1f, 1f ), "time", 0.4f, "delay", 0.1f, "easeType", "easeOutBack"));
        iTween.ScaleTo(_silverSprite.gameObject, iTween.Hash("scale", new Vector3(1f , 1f, 1f ), "time", 0.4f, "delay", 0.2f, "easeType", "easeOutBack"));
        iTween.ScaleTo(_goldSprite.gameObject, iTween.Hash("scale", new Vector3(1f , 1f, 1f ), "time", 0.4f, "delay", 0.3f, "easeType", "easeOutBack"));
    }
    /// <summary>
    /// Fills in all three parts of the panel and does not start any animation; call AnimIn to show
    /// it.
    /// </summary>
    public void SetAward(Award curAward) 
    {
        SetTitle(curAward.Title);
        SetHighestScore(curAward.ActivityReferenceName);
        SetAchievedLevel(curAward.AchievedLevel);
    }

    private void SetTitle(string titleStr)
    {
        _titleLabel.text = titleStr;
    }

    /// <summary>
    /// An activity name containing PokeCapture, Identify, MemoryMatch or Labyrinth anywhere gets
    /// the best-time heading and the timed lookup; any other name gets the high-score heading. A
    /// null name throws at the first IndexOf.
    /// </summary>
    private void SetHighestScore(string activityName)
    {
        float highestScore = 0.0f;

        LocalizationManager localeManager = Singleton<LocalizationManager>.Instance;
        string heading; 
        if(activityName.IndexOf("PokeCapture") != -1 || activityName.IndexOf("Identify") != -1 || activityName.IndexOf("MemoryMatch") != -1 || activityName.IndexOf("Labyrinth") != -1){
            heading = localeManager.GetStringForKey("dictionaryBestTime");
        }else{
            heading = localeManager.GetStringForKey("dictionaryHighScore");
        }

        if(activityName.IndexOf("PokeCapture") != -1 || activityName.IndexOf("Identify") != -1 || activityName.IndexOf("MemoryMatch") != -1 || activityName.IndexOf("Labyrinth") != -1){
        highestScore = Singleton<QuizStateManager>.Instance.GetHighestScoreTimed(activityName);
        }else{
        highestScore = Singleton<QuizStateManager>.Instance.GetHighestScore(activityName);
        }
        // Without _isTimed a float prints as is, so a score of 42 becomes "42" and the label reads
        // the heading, a space, then 42.
        string highestStrNorm = highestScore.ToString();
        if(_isTimed)
        {
            highestStrNorm = UnitConversion.SecondsToMinutes(highestScore);
        }

        _highScoreLabel.text = heading +" "+ highestStrNorm;
    }

    /// <summary>
    /// Each level also turns on every lower medal, so Level2 shows bronze and silver. Any other
    /// value leaves the medal sprites unchanged.
    /// </summary>
    private void SetAchievedLevel(Award.AchievementLevel level)
    {
        switch(level)
        {
            case(Award.AchievementLevel.Level1):
                UnlockMedal(_bronzeOnSprite);
                break;
            case(Award.AchievementLevel.Level2):
                UnlockMedal(_bronzeOnSprite);
                UnlockMedal(_silverOnSprite);
                break;
            case(Award.AchievementLevel.Level3):
                UnlockMedal(_bronzeOnSprite);
                UnlockMedal(_silverOnSprite);
                UnlockMedal(_goldOnSprite);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Full unit scale makes the medal visible; a zero scale keeps it hidden while it stays active.
    /// </summary>
    private void UnlockMedal(UISprite curMedalSprite)
    {
        curMedalSprite.transform.localScale = new Vector3(1f, 1f, 1f);
    }
    private void LockMedal(UISprite curMedalSprite)
    {
        curMedalSprite.transform.localScale = new Vector3(0f, 0f, 0f);
    }
}
