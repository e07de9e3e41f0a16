/*
 * Runs a timed tutorial overlay. Awake hides every overlay element and fills the labels with
 * localized text. Start flies the camera along waypoints and, after a short delay, Show adds Timer
 * components that reveal the background, timer, callouts, buttons and play button in stages.
 * Pressing play fades the whole panel and then hands control to the ActivityScene on this object.
 * Hide must run before any reveal, because it stores the timer position that AnimTimerIn later
 * returns to.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuizEvolutionTutorial : MonoBehaviour
{
    [SerializeField] private UIWidget _backgroundCoverContainer;
    [SerializeField] private UILabel _timerLabel;
    [SerializeField] private UILabel _questionLabel;
    [SerializeField] private UILabel _answerLabel;
    [SerializeField] private UISprite _timerSprite;
    [SerializeField] private List<UISprite> _buttonSprites;
    [SerializeField] private UIWidget _timerCalloutWidget;
    [SerializeField] private UIWidget _questionCalloutWidget;
    [SerializeField] private UIWidget _answerCalloutWidget;
    [SerializeField] private Transform _cameraHolder;
    [SerializeField] private Transform[] _waypoints;
    [SerializeField] private Transform _hutsCenter;
    [SerializeField] private Transform _lookPoint;
    [SerializeField] private UISprite _playBtnSprite;
    [SerializeField] private UILabel _pokeLabel1;
    [SerializeField] private UILabel _pokeLabel2;
    [SerializeField] private UILabel _pokeLabel3;
    [SerializeField] private GameObject _UIRoot;
    /// <summary>
    /// Resting position of the timer sprite. It is taken before Hide lifts the sprite 300 units,
    /// and AnimTimerIn tweens the sprite back to it.
    /// </summary>
    private Vector3 _startingTimerPos;
    private UIPanel _uiPanel;
    /// <summary>
    /// Added before Show's own delays, so the background starts fading in about 5.4 s after Start.
    /// </summary>
    private float _delayIntro = .4f;

    private void Awake ()
    {
        if (_playBtnSprite == null) {
            Debug.LogError("_playBtn is not set!", this);
        }

        if (_UIRoot == null) {
            Debug.LogError("_UIRoot is not set!", this);
        }

        Hide();
        InitContent();
    }

    private void Start ()
    {
        AnimCamera();
        StartCoroutine( DelayIntro() );
    }

    private IEnumerator DelayIntro ()
    {
        yield return new WaitForSeconds(_delayIntro);
        Show();
    }

    private void Hide ()
    {
        _backgroundCoverContainer.alpha = 0;

        // This has to be read before the sprite is moved below; reading it afterwards would store
        // the raised position as the target.
        _startingTimerPos = _timerSprite.gameObject.transform.localPosition;

        _timerCalloutWidget.alpha = 0;
        _questionCalloutWidget.alpha = 0;
        _answerCalloutWidget.alpha = 0;

        _playBtnSprite.gameObject.SetActive(false);

        for (int i = 0; i < _buttonSprites.Count; i++) {
            GameObject go = _buttonSprites[i].gameObject;
            // Zero scale makes the buttons invisible until AnimButtonsIn scales them up to 1.
            go.transform.localScale = new Vector3(0, 0, 0);
        }

        _timerSprite.gameObject.transform.localPosition = new Vector3(_startingTimerPos.x, _startingTimerPos.y + 300, _startingTimerPos.z);
    }

    private void InitContent ()
    {
        Singleton<SessionStateManager>.Instance.SceneTutorialActivated = true;

        LocalizationManager localizationManager = Singleton<LocalizationManager>.Instance;
        // AnimOut fades this panel, so _UIRoot must carry a UIPanel.
        _uiPanel = _UIRoot.GetComponent<UIPanel>();

        if (_timerLabel != null) {
            _timerLabel.text = localizationManager.GetStringForKey("quizEvolutionTutorial3");
        }

        if (_questionLabel != null) {
            _questionLabel.text = localizationManager.GetStringForKey("quizEvolutionTutorial1");
        }

        if (_answerLabel != null) {
            _answerLabel.text = localizationManager.GetStringForKey("quizEvolutionTutorial2");
        }

        if (_pokeLabel1 != null) {
            // These keys are looked up like any other string, and the results are shown in upper
            // case.
            _pokeLabel1.text = localizationManager.GetStringForKey("Raichu").ToUpper();
        }
        if (_pokeLabel2 != null) {
            _pokeLabel2.text = localizationManager.GetStringForKey("Lapras").ToUpper();
        }
        if (_pokeLabel3 != null) {
            _pokeLabel3.text = localizationManager.GetStringForKey("Bewear").ToUpper();
        }
    }

    private void AnimOut ()
    {
        // Fades the whole panel to zero over 0.25 s. DelayOutro waits 0.4 s, so the fade ends
        // before the scene moves on.
        TweenAlpha.Begin(_uiPanel.gameObject, 0.25f, 0f);

        StartCoroutine( DelayOutro() );
    }

    private IEnumerator DelayOutro ()
    {
        yield return new WaitForSeconds(0.4f);

        // Expects an ActivityScene component on this same GameObject.
        ActivityScene activityScene = GetComponent<ActivityScene>();
        activityScene.OnContinueButtonClicked();
    }

    private void AnimCamera ()
    {
        // The camera follows the waypoint path over 6 s while facing _lookPoint. The second tween
        // slides _lookPoint to the huts' centre over the first 3 s, so the camera's gaze drifts
        // during the flight.
        iTween.MoveTo(_cameraHolder.gameObject, iTween.Hash(
            "path", _waypoints, "time", 6.0f, "easetype", "easeInOutSine",
            "looktarget", _lookPoint, "looktime", 0.5f
        ));

        iTween.MoveTo(_lookPoint.gameObject, iTween.Hash(
            "position", new Vector3(_hutsCenter.localPosition.x, _hutsCenter.localPosition.y, _hutsCenter.localPosition.z),
            "time", 3.0f, "easetype", "easeInOutSine"
        ));
    }

    private void Show ()
    {
        // Each stage gets its own Timer component, with times counted from Show: background at 5
        // s, timer at 7 s, question callout at 8 s, buttons at 9 s and play button at 9.5 s.
        float delayAmt = 5f;

        Timer backgroundTimer = gameObject.AddComponent<Timer>();
        backgroundTimer.RegisterOnCompleteCallback(AnimBackgroundIn);
        backgroundTimer.StartTimer(delayAmt);

        Timer timerTimer = gameObject.AddComponent<Timer>();
        timerTimer.RegisterOnCompleteCallback(AnimTimerIn);
        timerTimer.StartTimer(delayAmt + 2f);

        Timer shadowTimer = gameObject.AddComponent<Timer>();
        shadowTimer.RegisterOnCompleteCallback(AnimShadowIn);
        shadowTimer.StartTimer(delayAmt + 3f);

        Timer buttonsTimer = gameObject.AddComponent<Timer>();
        buttonsTimer.RegisterOnCompleteCallback(AnimButtonsIn);
        buttonsTimer.StartTimer(delayAmt + 4f);

        Timer playBtnTimer = gameObject.AddComponent<Timer>();
        playBtnTimer.RegisterOnCompleteCallback(AnimPlayBtnIn);
        playBtnTimer.StartTimer(delayAmt + 4.5f);
    }

    private void AnimBackgroundIn ()
    {
        TweenAlpha.Begin(_backgroundCoverContainer.gameObject, 0.4f, 1);
    }

    private void AnimTimerIn ()
    {
        // islocal makes the move use the local position stored in _startingTimerPos.
        iTween.MoveTo(_timerSprite.gameObject, iTween.Hash(
            "position", new Vector3(_startingTimerPos.x, _startingTimerPos.y, _startingTimerPos.z),
            "time", 0.4f, "easeType", "easeOutCirc", "islocal", true
        ));

        TweenAlpha.Begin(_timerCalloutWidget.gameObject, 0.6f, 1);
    }

    private void AnimShadowIn ()
    {
        TweenAlpha.Begin(_questionCalloutWidget.gameObject, 0.6f, 1);
    }

    private void AnimButtonsIn ()
    {
        GameObject go;
        float delayAmt = 0;

        for (int i = 0; i < _buttonSprites.Count; i++) {
            go = _buttonSprites[i].gameObject;
            // Each button waits 0.05 s longer than the one before: 0.1 s, 0.15 s, 0.2 s, and so
            // on, so they pop in one after another.
            delayAmt = .1f + i * 0.05f;

            iTween.ScaleTo(go, iTween.Hash(
                "scale", new Vector3(1, 1, 1), "time", 0.25, "delay", delayAmt, "easeType", "easeOutBack"
            ));
        }

        TweenAlpha.Begin(_answerCalloutWidget.gameObject, 0.8f, 1);
    }

    private void AnimPlayBtnIn ()
    {
        _playBtnSprite.gameObject.SetActive(true);
    }

    public void OnPlayBtnClicked ()
    {
        // The button is hidden at once, while the panel fade and the 0.4 s outro delay are still
        // running.
        _playBtnSprite.gameObject.SetActive(false);
        AnimOut();
    }

    private void OnDestroy ()
    {
        // Stops any tweens still running on this object and its children, such as button scales
        // started here.
        iTween.Stop(gameObject, true);
    }
}
