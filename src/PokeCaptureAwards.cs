/*
 * Builds and animates the results screen for a timed quiz round. It shows this round's time and
 * the quiz's best time as minute strings and compares them with three time thresholds, where a
 * lower time earns a higher medal. Awake hides the elements and then fills in the content,
 * recording award levels and new pins through PinAwardStateManager. Start waits a short delay, and
 * Show then scales, moves and spins everything into view. Hide must run before Show, because it
 * stores the medal positions that Show animates back to.
 */
using UnityEngine;
using UnityEngineInternal;
using System.Collections;
using System.Collections.Generic;

using System;
using System.Linq;

public class PokeCaptureAwards : MonoBehaviour
{
    [SerializeField]
    UILabel _curScore;
    [SerializeField]
    UILabel _highScore;
    [SerializeField]
    UILabel _titleLabel;
    [SerializeField]
    GameObject _bronzePane;
    [SerializeField]
    GameObject _silverPane;
    [SerializeField]
    GameObject _goldPane;
    [SerializeField]
    UITexture _bronzeTexture;
    [SerializeField]
    UITexture _silverTexture;
    [SerializeField]
    UITexture _goldTexture;
    [SerializeField]
    Texture2D _bronzeTextureOn;
    [SerializeField]
    Texture2D _silverTextureOn;
    [SerializeField]
    Texture2D _goldTextureOn;
    [SerializeField]
    GameObject _pin1Texture;
    [SerializeField]
    GameObject _pin2Texture;
    [SerializeField]
    GameObject _pin3Texture;
    [SerializeField]
    UILabel _pinText;
    [SerializeField]
    GameObject _pinContainer;
    [SerializeField]
    GameObject _medalContainer;
    [SerializeField]
    GameObject _playAgainBtn;
    [SerializeField]
    GameObject _exitBtn;
    [SerializeField]
    UILabel _exitLabel;
    [SerializeField]
    UILabel _playAgainLabel;
    [SerializeField]
    UILabel _bronzeLabel;
    [SerializeField]
    UILabel _silverLabel;
    [SerializeField]
    UILabel _goldLabel;
    [SerializeField]
    GameObject _UIRoot;
    /// <summary>
    /// Seconds DelayIntro waits before Show reveals the screen.
    /// </summary>
    float _delayIntro = 0.3f;
    /// <summary>
    /// Distance each medal is dropped below its starting position while hidden; ShowMedal raises it
    /// back.
    /// </summary>
    float _moveBy = 1f;
    /// <summary>
    /// Time thresholds in seconds. A time at or under one threshold but above the next smaller one
    /// earns that medal, so gold needs the smallest value. With the defaults 80/60/45, a best time
    /// of 50 earns bronze and silver.
    /// </summary>
    [SerializeField]
    float _bronzeScore = 80f;
    [SerializeField]
    float _silverScore = 60f;
    [SerializeField]
    float _goldScore = 45f;
    /// <summary>
    /// Set when at least one pin is newly awarded on this screen; PlayAudio uses it to choose the
    /// narration clip.
    /// </summary>
    bool pinsAchieved = false;
    Vector3 _startingBronzePos;
    Vector3 _startingSilverPos;
    Vector3 _startingGoldPos;
    /// <summary>
    /// Running horizontal shift that drops by 90 for each newly awarded pin, so later pins land
    /// further left.
    /// </summary>
    float _achievedPinsOffset = 0f;
    UIPanel _uiPanel;
    /// <summary>
    /// Pane whose particles play after the reveal, picked from this round's time; it stays null if
    /// this round earned no medal.
    /// </summary>
    GameObject _curMedalGameObject;

    /// <summary>
    /// Prepended to "Rewards" or "RewardsPins" to form the audio key.
    /// </summary>
    [SerializeField]
    string _localizationPrefix;

    /// <summary>
    /// Hide runs first so the medals' starting positions are captured before InitContent or any
    /// tween changes them.
    /// </summary>
    void Awake()
    {
        Hide();
        InitContent();
    }

    /// <summary>
    /// Fills the localized labels and the threshold labels, shows both times, hides all pins, and
    /// finally runs UnlockMedals.
    /// </summary>
    void InitContent(){

        LocalizationManager lm = LocalizationManager.Instance;
        if (_titleLabel != null) {
            _titleLabel.text = lm.GetStringForKey("dictionaryYourTime").ToUpper ();
        }
        if (_exitLabel != null) {
            _exitLabel.text = lm.GetStringForKey("dictionaryExit").ToUpper ();
        }
        if (_playAgainLabel != null) {
            _playAgainLabel.text = lm.GetStringForKey("dictionaryContinue").ToUpper ();
        }
        if (_bronzeLabel != null) {
            _bronzeLabel.text = UnitConversion.SecondsToMinutes(_bronzeScore);
        }
        if (_silverLabel != null) {
            _silverLabel.text = UnitConversion.SecondsToMinutes(_silverScore);
        }
        if (_goldLabel != null) {
            _goldLabel.text = UnitConversion.SecondsToMinutes(_goldScore);
        }
        // Score is this round's time in seconds; the best time is the quiz's stored timed high
        // score, looked up by quiz name.
        float score = SceneStateManager.Instance.Score;

        float highScore = QuizStateManager.Instance.GetHighestScoreTimed(SceneStateManager.Instance.QuizName);
        string curScoreText = UnitConversion.SecondsToMinutes(score);
        string highScoreText = UnitConversion.SecondsToMinutes(highScore);
        _curScore.text = curScoreText;
        _highScore.text = lm.GetStringForKey("dictionaryBestTime").ToUpper()+ " " + highScoreText;

        // Pins start hidden; CheckSetPinAchievement reactivates only the ones newly earned.
        if (_pinContainer != null) {
            _pinContainer.SetActive(false);
        }

        if (_pin1Texture != null) {
            _pin1Texture.SetActive (false);
        }
        if (_pin2Texture != null) {
            _pin2Texture.SetActive (false);
        }
        if (_pin3Texture != null) {
            _pin3Texture.SetActive (false);
        }
        if (_pinText != null) {
            _pinText.text = lm.GetStringForKey("memoryMatchPinsRecieved").ToUpper();
        }
        // Runs last because it may re-show the pin container and pins hidden just above.
        UnlockMedals ();
    }

    /// <summary>
    /// Awards a pin only if it is not already achieved, so on later plays an earned pin stays
    /// hidden. Each new pin moves its own object by the running offset (-90, then -180, then -270)
    /// and moves the container right by 40. With two new pins the container ends up 80 to the
    /// right. The pin's image is loaded from Resources using the path the pin provides.
    /// </summary>
    void CheckSetPinAchievement(EnergyPin pin, GameObject _pinGameObject){
        PinAwardStateManager pinStateManager = PinAwardStateManager.Instance;
        if (pin.Achieved == false) {
            pinsAchieved = true;
            _achievedPinsOffset = _achievedPinsOffset - 90f;
            _pinGameObject.SetActive (true);
            pinStateManager.SetAchieved (pin);
            _pinGameObject.transform.localPosition = new Vector3(_pinGameObject.transform.localPosition.x + _achievedPinsOffset, _pinGameObject.transform.localPosition.y, _pinGameObject.transform.localPosition.z);
            _pinGameObject.GetComponent<UITexture> ().mainTexture = Resources.Load<Texture2D> (pin.GetTexturePath());

            _pinContainer.transform.localPosition = new Vector3(_pinContainer.transform.localPosition.x + 40f, _pinContainer.transform.localPosition.y, _pinContainer.transform.localPosition.z);

            _pinContainer.SetActive (true);
        }
    }

    /// <summary>
    /// Both times are floored to whole seconds, and the thresholds are cast to int before
    /// comparing, so 80.9 seconds counts as 80 and earns bronze. The best time decides which medals
    /// appear unlocked and which pins are given. This round's time only sets award levels and the
    /// particle pane. Times of 0 or less, or above the bronze threshold, earn nothing.
    /// </summary>
    void UnlockMedals(){
        int score = Mathf.FloorToInt(SceneStateManager.Instance.Score);
        int highScore = Mathf.FloorToInt(QuizStateManager.Instance.GetHighestScoreTimed(SceneStateManager.Instance.QuizName));

        PinAwardStateManager pinStateManager = PinAwardStateManager.Instance;
        Award award = pinStateManager.GetAwardByReference(SceneStateManager.Instance.QuizName);
        string curQuiz = SceneStateManager.Instance.QuizName;
        // Only EnergyPin entries are kept. First throws if no pin with a requested id exists.
        List<EnergyPin> pins = pinStateManager.GetAllPins().OfType<EnergyPin> ().ToList();
        // A missing award is only logged; execution continues and the null award is passed to
        // SetAchieved.
        if (award == null)
            Debug.LogError ("Award not found!");

        // Each higher tier sets every lower achievement level again and unlocks every lower medal
        // pane as well.
        if (highScore > 0) {
            if (highScore <= (int)_bronzeScore && highScore > (int)_silverScore) {
                pinStateManager.SetAchieved (award, Award.AchievementLevel.Level1);
                UnlockMedal (_bronzePane, _bronzeTexture, _bronzeTextureOn, _bronzeLabel);
                // The quiz name selects the pin ids for each tier. Quiz names not listed get no
                // pins. Each higher tier repeats the lower tier's pins in later slots and adds a
                // new one in the first slot.
                switch (curQuiz) {
                    case "MemoryMatchGrass":
                    CheckSetPinAchievement (pins.First (el => el.Id == "grass"), _pin1Texture);
                        break;
                    case "MemoryMatchRock":
                    CheckSetPinAchievement (pins.First (el => el.Id == "lightning"), _pin1Texture);
                        break;
                    case "MemoryMatchWater":
                    CheckSetPinAchievement (pins.First (el => el.Id == "darkness"), _pin1Texture);
                        break;
                    default:
                        break;
                }
            } else if (highScore <= (int)_silverScore && highScore > (int)_goldScore) {
                pinStateManager.SetAchieved (award, Award.AchievementLevel.Level1);
                pinStateManager.SetAchieved (award, Award.AchievementLevel.Level2);
                UnlockMedal (_bronzePane, _bronzeTexture, _bronzeTextureOn, _bronzeLabel);
                UnlockMedal (_silverPane, _silverTexture, _silverTextureOn, _silverLabel);
                switch (curQuiz) {
                    case "MemoryMatchGrass":
                    CheckSetPinAchievement (pins.First (el => el.Id == "fire"), _pin1Texture);
                    CheckSetPinAchievement (pins.First (el => el.Id == "grass"), _pin2Texture);
                        break;
                    case "MemoryMatchRock":
                    CheckSetPinAchievement (pins.First (el => el.Id == "psychic"), _pin1Texture);
                    CheckSetPinAchievement (pins.First (el => el.Id == "lightning"), _pin2Texture);
                        break;
                    case "MemoryMatchWater":
                    CheckSetPinAchievement (pins.First (el => el.Id == "metal"), _pin1Texture);
                    CheckSetPinAchievement (pins.First (el => el.Id == "darkness"), _pin2Texture);
                        break;
                    default:
                        break;
                }
            } else if (highScore <= (int)_goldScore) {
                pinStateManager.SetAchieved (award, Award.AchievementLevel.Level1);
                pinStateManager.SetAchieved (award, Award.AchievementLevel.Level2);
                pinStateManager.SetAchieved (award, Award.AchievementLevel.Level3);
                UnlockMedal (_bronzePane, _bronzeTexture, _bronzeTextureOn, _bronzeLabel);
                UnlockMedal (_silverPane, _silverTexture, _silverTextureOn, _silverLabel);
                UnlockMedal (_goldPane, _goldTexture, _goldTextureOn, _goldLabel);
                switch (curQuiz) {
                    case "MemoryMatchGrass":
                    CheckSetPinAchievement (pins.First (el => el.Id == "water"), _pin1Texture);
                    CheckSetPinAchievement (pins.First (el => el.Id == "fire"), _pin2Texture);
                    CheckSetPinAchievement (pins.First (el => el.Id == "grass"), _pin3Texture);
                        break;
                    case "MemoryMatchRock":
                    CheckSetPinAchievement (pins.First (el => el.Id == "fighting"), _pin1Texture);
                    CheckSetPinAchievement (pins.First (el => el.Id == "psychic"), _pin2Texture);
                    CheckSetPinAchievement (pins.First (el => el.Id == "lightning"), _pin3Texture);
                        break;
                    case "MemoryMatchWater":
                    CheckSetPinAchievement (pins.First (el => el.Id == "colorless"), _pin1Texture);
                    CheckSetPinAchievement (pins.First (el => el.Id == "metal"), _pin2Texture);
                    CheckSetPinAchievement (pins.First (el => el.Id == "darkness"), _pin3Texture);
                        break;
                    default:
                        break;
                }
            }
            // If the container is still inactive, no pin was newly shown on this screen.
            if (_pinContainer != null) {
                if (_pinContainer.activeSelf == false) {
                    // no pins, pull down medal container to look centered
                    _medalContainer.transform.localPosition = new Vector3(0f, -0.4f, 0f);
                }
            }
        }

        // This round's time sets the levels again and remembers which pane gets particles; the
        // medal visuals are not touched here.
        if (score > 0) {
            if (score <= (int)_bronzeScore && score > (int)_silverScore) {
                pinStateManager.SetAchieved (award, Award.AchievementLevel.Level1);
                _curMedalGameObject = _bronzePane;
            } else if (score <= (int)_silverScore && score > (int)_goldScore) {
                pinStateManager.SetAchieved (award, Award.AchievementLevel.Level1);
                pinStateManager.SetAchieved (award, Award.AchievementLevel.Level2);
                _curMedalGameObject = _silverPane;
            } else if (score <= (int)_goldScore) {
                pinStateManager.SetAchieved (award, Award.AchievementLevel.Level1);
                pinStateManager.SetAchieved (award, Award.AchievementLevel.Level2);
                pinStateManager.SetAchieved (award, Award.AchievementLevel.Level3);
                _curMedalGameObject = _goldPane;
            }
            
        }
    }

    /// <summary>
    /// Shows the screen after _delayIntro seconds via a coroutine rather than right away.
    /// </summary>
    void Start(){
        StartCoroutine(DelayIntro());
    }

    IEnumerator DelayIntro(){
        yield return new WaitForSeconds(_delayIntro);        
        Show();
    }

    /// <summary>
    /// Makes the panel fully transparent and records each medal's local position before HideMedal
    /// moves it. The score labels and both buttons are shrunk to zero scale, ready to grow back in
    /// Show.
    /// </summary>
    void Hide(){
        _uiPanel = _UIRoot.GetComponent<UIPanel>();
        _uiPanel.alpha = 0;

        _startingBronzePos = _bronzePane.transform.localPosition;
        _startingSilverPos = _silverPane.transform.localPosition;
        _startingGoldPos = _goldPane.transform.localPosition;

        HideMedal (_bronzePane, _startingBronzePos);
        HideMedal (_silverPane, _startingSilverPos);
        HideMedal (_goldPane, _startingGoldPos);

        _curScore.gameObject.transform.localScale = new Vector3(0,0,0);
        _highScore.gameObject.transform.localScale = new Vector3(0,0,0);
        _playAgainBtn.gameObject.transform.localScale = new Vector3(0,0,0);
        _exitBtn.gameObject.transform.localScale = new Vector3(0,0,0);
    }

    /// <summary>
    /// Shrinks the medal to zero and moves it down by _moveBy at once, since a tween time of 0
    /// applies immediately.
    /// </summary>
    void HideMedal(GameObject medal, Vector3 medalPos){
        medal.transform.localScale = new Vector3(0,0,0);
#region movemedal
        iTween.MoveTo(medal,
            iTween.Hash(
                "position", new Vector3(medalPos.x, medalPos.y - _moveBy, medalPos.z),
                "time", 0,
                "islocal", true));
#endregion
    }

    /// <summary>
    /// Makes the panel visible and grows the two score labels with an overshooting ease, the best
    /// time 0.2 seconds after this round's time.
    /// </summary>
    void Show(){
        _uiPanel.alpha = 1;
#region revealstats
        iTween.ScaleTo(_curScore.gameObject,
            iTween.Hash(
                "scale", new Vector3(1,1,1),
                "time", .4f,
                "easeType", "easeOutBack"));
        iTween.ScaleTo(_highScore.gameObject,
            iTween.Hash(
                "scale", new Vector3(1,1,1),
                "time", .4f,
                "delay", 0.2f,
                "easeType", "easeOutBack"));
#endregion

        // Medals are staggered 0.8, 1.0 and 1.2 seconds apart, so bronze, silver and gold appear
        // in that order.
        ShowMedal(_bronzePane, _startingBronzePos, .8f, _bronzeLabel);
        ShowMedal(_silverPane, _startingSilverPos, 1f, _silverLabel);
        ShowMedal(_goldPane, _startingGoldPos, 1.2f, _goldLabel);

        // A Timer component added to this object calls OnParticleTimerComplete after 1.8, once the
        // medal tweens have had time to play.
        if(_curMedalGameObject != null){
            Timer particleTimer = gameObject.AddComponent<Timer>();
            particleTimer.RegisterOnCompleteCallback(OnParticleTimerComplete);
            particleTimer.StartTimer(1.8f);
        }
#region showbtns
        // The buttons grow after 0.3 and 0.5 seconds, play again first.
        iTween.ScaleTo(_playAgainBtn,
            iTween.Hash(
                "scale", new Vector3(1,1,1),
                "time", .4f,
                "delay", 0.3f,
                "easeType", "easeOutBack"));
        iTween.ScaleTo(_exitBtn,
            iTween.Hash(
                "scale", new Vector3(1,1,1),
                "time", .6f,
                "delay", 0.5f,
                "easeType", "easeOutBack"));
#endregion

        PlayAudio ();
    }

    /// <summary>
    /// Picks the pins narration when a pin was newly awarded; otherwise it plays the plain rewards
    /// clip. Both keys are built from _localizationPrefix.
    /// </summary>
    void PlayAudio(){
        AudioClip clip;

        if (pinsAchieved) {
            clip = LocalizationManager.Instance.GetAudioClipForKey (_localizationPrefix + "RewardsPins");
        } else {
            clip = LocalizationManager.Instance.GetAudioClipForKey (_localizationPrefix + "Rewards");
        }

        AudioManager.Instance.PlayClip (clip);
    }

    /// <summary>
    /// Starts particles on the AwardMedal component of the pane chosen for this round's time.
    /// </summary>
    void OnParticleTimerComplete(){
        if(_curMedalGameObject != null){
            AwardMedal medal = _curMedalGameObject.GetComponent<AwardMedal>();
            medal.StartParticles();
        }
    }

    /// <summary>
    /// Over 1.2 seconds after the delay, the medal rises to its stored local position, spins 1080
    /// degrees about Y (three full turns) and grows to 2.5 times its size. The move uses local
    /// space to match HideMedal, so the medal ends exactly where Hide found it.
    /// </summary>
    void ShowMedal(GameObject medal, Vector3 medalPos, float delay, UILabel medalLabel){
#region showmedal
        iTween.MoveTo(medal,
            iTween.Hash(
                "position", new Vector3(medalPos.x, medalPos.y, medalPos.z),
                "time", 1.2f,
                "delay", delay,
                "easeType", "easeOutQuint",
                "islocal", true));
        iTween.RotateTo(medal,
            iTween.Hash(
                "rotation", new Vector3(0, 1080, 0), "delay", delay,
                "easetype", "easeOutQuint",
                "time", 1.2f));
        iTween.ScaleTo(medal,
            iTween.Hash(
                "scale", new Vector3(2.5f, 2.5f, 2.5f),
                "time", 1.2f,
                "delay", delay,
                "easeType", "easeOutQuint"));
#endregion
    }

    void UnHide(UISprite sprite){
        sprite.alpha = 1;
    }

    /// <summary>
    /// Marks a medal as earned: its AwardMedal is enabled, the lit texture replaces the pane's
    /// image, and the threshold label is hidden. A non-null pane must carry an AwardMedal
    /// component. The texture is swapped only when both textures are set.
    /// </summary>
    void UnlockMedal(GameObject curMedal, UITexture medalTexture, Texture2D textureOn, UILabel scoreLabel){
        if(curMedal != null){
            AwardMedal medal = curMedal.GetComponent<AwardMedal>();
            medal.EnableMedal();
        }

        if(medalTexture != null && textureOn != null){
            medalTexture.mainTexture = textureOn;
        }

        if(scoreLabel != null){
            scoreLabel.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Clears the cached panel reference taken in Hide.
	/// </summary>
	void OnDestroy()
	{
		_uiPanel = null;
	}

}
