/*
 * Runs a timed, three-choice quiz round game in a Unity scene. On enable, the camera either walks
 * up a waypoint path or jumps to its last point. A countdown then steps through the countdown
 * sprites and a "go" texture before starting the main quiz timer. Each round takes a quiz from the
 * DaldedorQuizData singleton, fills the buttons with names, textures and energy icons, and sends
 * the daldedor object down a tube path. Presses score the answer and send the object out, and
 * Update starts the next round once it passes local x -20. The _quizActive flag gates presses and
 * new rounds. When the main timer ends, the game records high scores and moves on to the next
 * scene after 3 s.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class QuizEnergyTypesGame : MonoBehaviour
{

    #region Fields

    /// <summary>
    /// Seconds handed to the main timer when the countdown finishes; Awake only logs an error for
    /// zero or negative values and carries on.
    /// </summary>
    [SerializeField]
    private float _quizTime = 45.0f;
    /// <summary>
    /// Number of answer slots filled in NewQuiz and cleared in UnloadResources; _answers and the
    /// label, texture and energy-icon lists are indexed up to this, so each needs at least this
    /// many entries.
    /// </summary>
    [SerializeField]
    private int _buttonCount = 3;
    [SerializeField]
    private Transform _cameraHolder;
    [SerializeField]
    private Transform _daldedorObject;
    /// <summary>
    /// Captured in Awake; StartNewQuiz snaps the object back here at the start of every round.
    /// </summary>
    private Vector3 _daldedorOriginPosition;
    [SerializeField]
    private Transform _daldedorRotationX;
    [SerializeField]
    private Transform _daldedorRotationZ;
    [SerializeField]
    private float _daldedorRotationDeltaX = 5.0f;
    [SerializeField]
    private float _daldedorRotationDeltaZ = 5.0f;
    [SerializeField]
    private MeshRenderer _daldedorRenderer;
    [SerializeField]
    private UnityEngine.Transform _daldedorStick;
    [SerializeField]
    private Transform[] _daldedorInnerTubePath;
    [SerializeField]
    private UISprite _daldedorTubeEnergySprite;

    [SerializeField]
    private UIProgressBar _progressBar;

    [SerializeField]
    private UILabel _correctScoreLabel;
    [SerializeField]
    private UILabel _incorrectScoreLabel;

    [SerializeField]
    private List<UILabel> _buttonLabels;

    [SerializeField]
    public List<UIButton> _buttons;

    [SerializeField]
    public List<UITexture> _buttonTextures;

    [SerializeField]
    public List<UISprite> _buttonEnergyTextures;

    [SerializeField]
    private UIWidget _gameOverSprite;

    [SerializeField]
    private UITexture _gameOverTexture;
    private string _gameOverTextureStr = "quiz_gameover";

    [SerializeField]
    private UISprite _correctCheckSprite;

    [SerializeField]
    private UISprite _incorrectXSprite;

    [SerializeField]
    private Transform[] _walkUpWaypoints;

    [SerializeField]
    private Transform _riverCenter;

    [SerializeField]
    private Transform _buttonHolder;

    /// <summary>
    /// Stays -1 until NewQuiz finds an answer flagged IsCorrect; if a quiz has no such answer, the
    /// previous round's value remains.
    /// </summary>
    private int _correctAnswerIndex = -1;

    /// <summary>
    /// True only from the end of the countdown until the main timer completes; it gates button
    /// presses, round restarts and the timer flashing loop.
    /// </summary>
    private bool _quizActive = false;

    [SerializeField]
    public List<UISprite> _countdownItems;

    [SerializeField]
    private UITexture _goTexture;

    /// <summary>
    /// State of the countdown sequence driven by OnCountDownTimerComplete; StartQuiz sets it to 2
    /// and each step counts down to -2.
    /// </summary>
    private int _countDown = 0;

    private GameObject GeoHolder;

    private Timer _timer;

    private Timer _countdownTimer;

    [SerializeField]
    private UIWidget _innerTimerContainer;
    private Timer _gameoverTimer;

    /// <summary>
    /// On-screen position of the timer container, saved before Awake pushes it 300 units up so
    /// AnimTimerIn can slide it back.
    /// </summary>
    private Vector3 _startingTimerPos;

    private List<QuizAnswerData> _answers;
    /// <summary>
    /// Kept only on this component and shown in its label, unlike the correct count, which lives in
    /// SceneStateManager.Score.
    /// </summary>
    private int _incorrectScore;

    private SceneStateManager _stateManager;
    private QuizData _quizData;
    /// <summary>
    /// Set once the bar enters the red zone; nothing here clears it after Awake, so the warning
    /// sound and flashing start at most once.
    /// </summary>
    private bool _isTimerFlashing = false;
    private UISprite _bar;

    #endregion


    #region Monobehaviour Callbacks

    private void Awake()
    {
        // InitBtns hooks the press handlers, and HideBtns scales the buttons to zero so ShowBtns
        // can pop them in later.
        InitBtns();
        HideBtns();
        HideChecks();
        _quizActive = false;
        _isTimerFlashing = false;

        // Enable environments
        GeoHolder = GameObject.Find("GeoHolder");
        // Requires an object named GeoHolder in the scene; its children are switched on here and
        // off again in OnDestroy.
        foreach (Transform child in GeoHolder.gameObject.transform)
        {
            child.gameObject.SetActive(true);
        }
        
        // Move inner timer off screen
        _startingTimerPos = _innerTimerContainer.gameObject.transform.localPosition;
        // Moves the container 300 units up; AnimTimerIn later eases it back over 0.4 s.
        _innerTimerContainer.gameObject.transform.localPosition = new Vector3(_startingTimerPos.x, _startingTimerPos.y + 300f, _startingTimerPos.z);

        // Initialize script references
        if (_quizTime <= 0)
        {
            Debug.LogError("[QuizGame] " + _quizTime + " time has been set for the length of this quiz", this);
        }
        // Reuses an attached Timer as the main quiz timer or adds one. The countdown, camera and
        // game-over timers are always added as new components, so they never share its callbacks.
        _timer = GetComponent<Timer>();
        if (_timer == null)
        {
            _timer = gameObject.AddComponent<Timer>();
        }
        if (_buttonLabels == null)
        {
            Debug.LogError("[QuizGame] ButtonLables list has not been set", this);
        }
        if (_progressBar == null)
        {
            Debug.LogError("[QuizGame] UIProgress bar is not set", this);
        }
        else
        {
            _bar = _progressBar.GetComponent<UISprite>();
            if (_bar == null)
            {
                Debug.LogError("_bar is not set", this);
            }
        }
        if(_goTexture != null) {
            LocalizationManager lm = LocalizationManager.Instance;
            _goTexture.mainTexture = lm.GetTextureForKey("quiz_go");
        }

        // Set up SceneStateManager
        _stateManager = SceneStateManager.Instance;
        // Scores and lists from any earlier run are cleared before the score label below reads
        // Score.
        _stateManager.ResetState();
        _stateManager.QuizName = "EnergyType";
        Singleton<DaldedorQuizData>.Instance.Reset();

        // Hide the GameOver sprite
        _gameOverSprite.alpha = 0;
        // A zero-time tween snaps the scale to zero; OnTimerComplete later scales it to 1.
        iTween.ScaleTo(_gameOverSprite.gameObject, iTween.Hash("scale", new Vector3(0.0f, 0.0f, 0.0f), "time", 0));
        _gameOverSprite.enabled = false;
        if (_gameOverTexture != null)
        {
            LocalizationManager lm = LocalizationManager.Instance;
            _gameOverTexture.mainTexture = lm.GetTextureForKey(_gameOverTextureStr);
        }
        if (_correctScoreLabel)
        {
            _correctScoreLabel.text = _stateManager.Score.ToString();
        }
        if (_incorrectScoreLabel)
        {
            _incorrectScore = 0;
            _incorrectScoreLabel.text = _incorrectScore.ToString();
        }

        // Deactivate the daldedor object
        _daldedorObject.gameObject.SetActive(false);
        _daldedorOriginPosition = _daldedorObject.transform.localPosition;
        // Rest tilt of +delta on each axis; StartNewQuiz restores these same angles every round.
        _daldedorRotationX.transform.localEulerAngles = new Vector3(_daldedorRotationDeltaX, 0.0f, 0.0f);
        _daldedorRotationZ.transform.localEulerAngles = new Vector3(0.0f, 0.0f, _daldedorRotationDeltaZ);        

        // Camera LookAt
        _cameraHolder.LookAt(_riverCenter);
    }

    private void OnEnable()
    {
        ResetCountdown();
        // ResetCountdown leaves index 2 and the go texture enabled, so both are hidden here until
        // StartQuiz shows the last item. The countdown indices assume exactly three items.
        _countdownItems[_countdownItems.Count - 1].enabled = false;
        _goTexture.enabled = false;
        // After a tutorial, the walk-up is skipped: the camera is placed at the last waypoint and
        // the quiz starts after 0.5 s. The flag is cleared below, so later enables animate the
        // camera again.
        if (SessionStateManager.Instance.SceneTutorialActivated)
        {
            SetStartingCameraPos();
            StartCoroutine(DelayStartQuiz());
        }
        else
        {
            // A 4 s walk with the quiz starting 0.5 s early, at 3.5 s.
            StartCoroutine(AnimCamera(4.0f, 0.5f));
        }
        AnimTimerIn();

        //Reset scene tutorial var
        SessionStateManager.Instance.SceneTutorialActivated = false;
    }

    private IEnumerator DelayStartQuiz()
    {
        yield return new WaitForSeconds(.5f);
        StartQuiz();
    }

    private void Update()
    {
        // Let the quiz know when to start a new round
        if (_daldedorObject.transform.localPosition.x <= -20.0f)
        {
            StartNewQuiz();
        }
    }

    private void AnimTimerIn()
    {
        // Animate Timer coming in to position
        iTween.MoveTo(_innerTimerContainer.gameObject, iTween.Hash("position", new Vector3(_startingTimerPos.x, _startingTimerPos.y, _startingTimerPos.z), "time", 0.4f, "easeType", "easeOutCirc", "islocal", true));
    }

    /// <summary>
    /// All work happens before the single yield. The camera tween and a one-shot timer start
    /// together, and the timer calls StartQuiz after time - delay seconds, for example 4.0 - 0.5 =
    /// 3.5.
    /// </summary>
    private IEnumerator AnimCamera(float time, float delay)
    {
        // The camera animation uses "easeInOutSine" - which begins and ends at a much slower speed than it is in between
        // So that is being offset with a slightly early start - The 4f is to catch the ease, and the 0.5f is to offset the time lost it spends at the beginning and end
        iTween.MoveTo(_cameraHolder.gameObject, iTween.Hash("path", _walkUpWaypoints, "time", time, "easetype", "easeInOutSine",
                                                            "looktarget", _riverCenter, "looktime", 0.5f));
        // Start the quiz
        Timer startQuizTimer = gameObject.AddComponent<Timer>();
        startQuizTimer.RegisterOnCompleteCallback(StartQuiz);
        startQuizTimer.StartTimer(time - delay);
        yield return null;
    }

    private void SetStartingCameraPos()
    {
        // The last waypoint is where the animated walk would end, so both paths leave the camera
        // in the same place looking at the river center.
        Transform lastWaypoint = _walkUpWaypoints.GetValue(_walkUpWaypoints.Length - 1) as Transform;
        _cameraHolder.transform.position = lastWaypoint.position;
        _cameraHolder.LookAt(_riverCenter);
    }

    /// <summary>
    /// Only registers callbacks on the main timer here; the timer itself starts when the countdown
    /// reaches -2. The countdown begins by showing the last item and arming a 1 s step timer.
    /// </summary>
    private void StartQuiz()
    {
        // Check scripts
        if (_timer != null)
        {
            _timer.RegisterOnCompleteCallback(OnTimerComplete);
            _timer.RegisterOnUpdateCallback(OnTimerUpdate);

            _countdownItems[_countdownItems.Count - 1].enabled = true;

            _countdownTimer = gameObject.AddComponent<Timer>();
            _countdownTimer.RegisterOnCompleteCallback(OnCountDownTimerComplete);
            _countDown = 2;
            _countdownTimer.StartTimer(1.0f);
            AudioManager.Instance.PlaySFX("activities_countdownAdvance");
        }
        else
        {
            Debug.LogError("[QuizGame] No timer script is attached to this quiz", this);
        }

    }

    #endregion

    #region Quiz Logic

    #region Button Animations

    private void HideBtns()
    {
        for (int i = 0; i < _buttons.Count; ++i)
        {
            GameObject mainBtn = _buttons[i].gameObject;

            mainBtn.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
        }
    }

    /// <summary>
    /// AnimMarkOut runs first to stop any running tween and snap the mark to zero. The mark then
    /// grows to full size over 0.4 s after a 0.1 s delay, so repeated answers restart the pop
    /// cleanly.
    /// </summary>
    private void AnimMarkIn(UISprite checkMarkSprite)
    {
        if (checkMarkSprite != null)
        {
            checkMarkSprite.enabled = true;
            AnimMarkOut(checkMarkSprite);
            iTween.Stop(checkMarkSprite.gameObject);
            // Animate check mark scaling in
            checkMarkSprite.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
            iTween.ScaleTo(checkMarkSprite.gameObject, iTween.Hash("scale", new Vector3(1.0f, 1.0f, 1.0f), "time", 0.4f,
                                                                    "delay", 0.1f, "easeType", "easeOutBack"));
        }
    }

    /// <summary>
    /// Leaves the sprite enabled but at zero scale, so it is invisible yet ready to be scaled in
    /// without re-enabling.
    /// </summary>
    private void AnimMarkOut(UISprite checkMarkSprite)
    {
        if (checkMarkSprite != null)
        {
            checkMarkSprite.enabled = true;
            // Animate check mark scaling out
            iTween.Stop(checkMarkSprite.gameObject);
            iTween.ScaleTo(checkMarkSprite.gameObject, iTween.Hash("scale", new Vector3(0.0f, 0.0f, 0.0f), "time", 0));
        }
    }
    /// <summary>
    /// Unlike AnimMarkOut, this also disables both sprites; AnimMarkIn re-enables whichever mark is
    /// shown next.
    /// </summary>
    private void HideChecks()
    {
        if (_correctCheckSprite != null)
        {
            _correctCheckSprite.enabled = false;
            iTween.ScaleTo(_correctCheckSprite.gameObject, iTween.Hash("scale", new Vector3(0.0f, 0.0f, 0.0f), "time", 0));
        }

        if (_incorrectXSprite != null)
        {
            _incorrectXSprite.enabled = false;
            // Animate check mark scaling out
            iTween.ScaleTo(_incorrectXSprite.gameObject, iTween.Hash("scale", new Vector3(0.0f, 0.0f, 0.0f), "time", 0));
        }
    }

    /// <summary>
    /// Each button must carry a MainButtonAnimations component, since its rotation is started
    /// without a null check.
    /// </summary>
    private void ShowBtns()
    {
        float delayAmount = 0.0f;

        for (int i = 0; i < _buttons.Count; ++i)
        {
            GameObject mainBtn = _buttons[i].gameObject;
            MainButtonAnimations mainBtnAnimation = mainBtn.GetComponent<MainButtonAnimations>();

            // Staggers the pop-in: with three buttons the delays are 0.1, 0.15 and 0.2 s, each
            // lasting 0.25 s.
            delayAmount = 0.1f + i * 0.05f;

            // Stop any previous itween actions on the object
            iTween.Stop(mainBtn);

            // Animate the buttons scaling in
            // Need to add a callback to the end of the scale - so we can enable the colliders...
            if (i == _buttons.Count - 1)
            {
                // Only the last button's tween calls EnableButtonHitboxes, by name on this object,
                // so the buttons become clickable at about 0.45 s, when the staggered tweens have
                // finished. Renaming that method silently breaks this.
                iTween.ScaleTo(mainBtn, iTween.Hash("scale", new Vector3(1.0f, 1.0f, 1.0f), "time", 0.25, "delay",
                                                                        delayAmount, "easeType", "easeOutBack", "oncomplete",
                                                                        "EnableButtonHitboxes", "oncompletetarget",
                                                                        this.gameObject));
            }
            else
            {
                iTween.ScaleTo(mainBtn, iTween.Hash("scale", new Vector3(1.0f, 1.0f, 1.0f), "time", 0.25, "delay",
                                                                        delayAmount, "easeType", "easeOutBack"));
            }
            mainBtnAnimation.StartRotation();
        }
    }

    private void EnableButtonHitboxes()
    {
        EnableBtns(true);
    }

    private void EnableBtns(bool isEnabled)
    {
        for (int i = 0; i < _buttons.Count; ++i)
        {
            UIButton mainBtn = _buttons[i];
            mainBtn.isEnabled = isEnabled;
        }
    }

    #endregion

    #region Daldedor Logic

    /// <summary>
    /// Maps the answer's Type1 string to an NGUI sprite name; any other type yields an empty sprite
    /// name.
    /// </summary>
    private string GetEnergySpriteName(string energyType)
    {
        switch (energyType)
        {
            case "Water":
                return "quiz-icon-water";
            case "Fire":
                return "quiz-icon-fire";
            case "Grass":
                return "quiz-icon-grass";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Same mapping as GetEnergySpriteName, but for the icon shown on the tube.
    /// </summary>
    private string GetTubeEnergySpriteName(string energyType)
    {
        switch (energyType)
        {
            case "Water":
                return "quiz-tube-icon-water";
            case "Fire":
                return "quiz-tube-icon-fire";
            case "Grass":
                return "quiz-tube-icon-grass";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Scales every button except the pressed one to zero; an index of -1 hides them all.
    /// </summary>
    private void HideAnswers(int buttonIndex)
    {
        for (int i = 0; i < _buttons.Count; ++i)
        {
            UIButton mainBtn = _buttons[i];

            if (i != buttonIndex)
            {
                mainBtn.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
            }
        }
    }

    #endregion

    #region Countdown

    /// <summary>
    /// Snaps every countdown item except the last one to zero scale, so each can scale in when its
    /// turn comes. The last item is shown first and is never scaled. The go texture is also shrunk
    /// for its own scale-in.
    /// </summary>
    private void ResetCountdown()
    {
        GameObject countdown;

        for (int i = 0; i < _countdownItems.Count - 1; i++)
        {
            countdown = _countdownItems[i].gameObject;
            iTween.ScaleTo (countdown,
                iTween.Hash ("scale", new Vector3 (0.0f, 0.0f, 0.0f), "time", 0));
        }
        _goTexture.gameObject.transform.localScale = new Vector3 (0.0f, 0.0f, 0.0f);

        _countdownItems [0].enabled = false;
        _countdownItems [1].enabled = false;
        _countdownItems [2].enabled = true;
        _goTexture.enabled = true;
    }

    #endregion

    #region Quiz



    /// <summary>
    /// Releases the previous round's textures: button slots are cleared and each answer texture is
    /// unloaded and nulled, and the tube renderer's texture is unloaded the same way. NewQuiz calls
    /// this before loading new assets, and OnDestroy calls it on exit.
    /// </summary>
    private void UnloadResources()
    {
        if (_quizData != null && _quizData.Answers != null)
        {
            for (int i = 0; i < _buttonCount; ++i)
            {
                _buttonTextures[i].mainTexture = null;
                if (_quizData.Answers[i].AnswerTexture != null)
                {
                    Resources.UnloadAsset(_quizData.Answers[i].AnswerTexture);
                    _quizData.Answers[i].AnswerTexture = null;
                }
            }
        }

        if (_daldedorRenderer != null && _daldedorRenderer.material != null && _daldedorRenderer.material.mainTexture != null)
        {
            Resources.UnloadAsset(_daldedorRenderer.material.mainTexture);
            _daldedorRenderer.material.mainTexture = null;
        }
    }

    /// <summary>
    /// Order matters: old textures are freed, a new quiz is generated and the buttons are disabled
    /// before being filled. Then ShowBtns re-enables them once its tweens end, and GoTubin starts
    /// the object moving.
    /// </summary>
    private void NewQuiz()
    {
        // Free up unused resource space
        UnloadResources();

        // Grab new quiz data
        DaldedorQuizData quizData = Singleton<DaldedorQuizData>.Instance;
        if (quizData != null)
        {
            _quizData = quizData.GenerateEnergyDaldedorQuiz();

            // Value checks
            if (_quizData != null)
            {
                _answers = _quizData.Answers;

                // Null check
                if (_answers != null)
                {
                    // Disabel button ray casting
                    EnableBtns(false);                    

                    // Set the text for the buttons
                    string str = string.Empty;
                    for (int i = 0; i < _buttonCount; ++i)
                    {
                        // Button names are localized and upper-cased; the icon comes from the
                        // answer's first type.
                        str = LocalizationManager.Instance.GetStringForKey(_answers[i].AnswerDaldedor.NameLocalizationKey);
                        _buttonLabels[i].text = str.ToUpper();
                        _buttonTextures[i].mainTexture = _answers[i].AnswerTexture;
                        _buttonEnergyTextures[i].spriteName = GetEnergySpriteName(_answers[i].AnswerDaldedor.Type1);

                        // Resolve the correct answer
                        if (_answers[i].IsCorrect)
                        {
                            _correctAnswerIndex = i;
                        }
                    }

                    // Update watter tube daldedor
                    _daldedorRenderer.material.mainTexture = Resources.Load(_quizData.PromptData.AnswerDaldedor.TexturePathForType(Daldedor.TextureType.Stroke)) as Texture;
                    _daldedorTubeEnergySprite.spriteName = GetTubeEnergySpriteName(_quizData.PromptData.AnswerDaldedor.Type1);

                    // Show the buttons
                    _daldedorRenderer.enabled = true;
                    ShowBtns();
                    GoTubin();
                }
                else
                {
                    Debug.LogError("[QuizGame] No answers were returned!", this);
                }

            }
            else
            {
                Debug.LogError("[QuizGame] Quiz generation failed", this);
            }
        }
        else
        {
            Debug.LogError("[QuizGame] DaldedorQuizData singleton instance is null", this);
        }
    }

    private void GoTubin()
    {
        // Animate the correct daldedor
        iTween.MoveTo(_daldedorObject.gameObject, iTween.Hash("path", _daldedorInnerTubePath, "time", 6.0f, "easetype", "linear"));
        iTween.RotateTo(_daldedorRotationX.gameObject, iTween.Hash("rotation", new Vector3(-_daldedorRotationDeltaX, 0.0f, 0.0f), "time", 0.6f, "easeType", "easeInOutSine",
                                                                    "looptype", "pingpong", "islocal", true));
        iTween.RotateTo(_daldedorRotationZ.gameObject, iTween.Hash("rotation", new Vector3(0.0f, 0.0f, -_daldedorRotationDeltaZ), "time", 1.0f, "easeType", "easeInOutSine",
                                                                    "looptype", "pingpong", "islocal", true));
    }

    /// <summary>
    /// Sends the object out from wherever it is mid-path, at a fixed speed instead of a fixed time.
    /// </summary>
    private void DaldedorExit()
    {
        // Animate the correct daldedor
        List<Transform> pathList = new List<Transform>();
        foreach (Transform trans in _daldedorInnerTubePath)
        {
            // Keeps only waypoints with a smaller world x than the object, meaning the points
            // still ahead along the tube. They are chosen before the tween is stopped, so they
            // reflect the object's current position.
            if (trans.position.x < _daldedorObject.position.x)
            {
                pathList.Add(trans);
            }
        }

        // Daldedor path animation
        iTween.Stop(_daldedorObject.gameObject);
        // Two or more points remaining form a path, and one remaining point becomes a direct move.
        // With none left, nothing moves the object, and Update only starts a new round once local
        // x is at or below -20.
        if (pathList.Count > 1)
        {
            iTween.MoveTo(_daldedorObject.gameObject, iTween.Hash("path", pathList.ToArray(), "speed", 30f, "easetype", "linear"));
        }
        else if (pathList.Count == 1)
        {
            iTween.MoveTo(_daldedorObject.gameObject, iTween.Hash("position", pathList[0], "speed", 30f, "easetype", "linear"));
        }

        // Stop the rotation and rotate the stick up
        iTween.RotateTo(_daldedorRotationZ.gameObject, iTween.Hash("rotation", new Vector3(0.0f, 0.0f, -15.0f), "time", 0.4f, "easeType", "easeOutCubic", "islocal", true));
    }

    #endregion

    #endregion

    #region Button Callback

    /// <summary>
    /// Buttons are disabled before the active check, so presses after time-up still lock them.
    /// While the quiz runs, both branches call DaldedorExit, and the next round starts from Update
    /// when the object leaves.
    /// </summary>
    private void ButtonPressed(int buttonIndex)
    {
        // Disable the button for these options
        EnableBtns(false);

        // Clicks are only accepted if the quiz is active
        if (_quizActive)
        {
            // Records the chosen answer and the correct one as the prompt; an index of -1 skips
            // recording.
            if (buttonIndex != -1)
            {
                _stateManager.Answers.Add(_answers[buttonIndex]);
                _stateManager.Prompts.Add(_answers[_correctAnswerIndex]);
            }

            // Hide all the other buttons
            HideAnswers(buttonIndex);

            // Correct answer
            if (buttonIndex == _correctAnswerIndex)
            {
                // Animate the flag back down
                iTween.RotateTo(_daldedorStick.gameObject, iTween.Hash("rotation", new Vector3(75.0f, 0.0f, 0.0f), "time", 0.4f, "easeType", "easeOutBounce", "islocal", true));

                // Show the correct feedback
                AnimMarkIn(_correctCheckSprite);
                AnimMarkOut(_incorrectXSprite);

                // Increment score
                _stateManager.Score++;
                _correctScoreLabel.text = _stateManager.Score.ToString();

                DaldedorExit();
                AudioManager.Instance.PlaySFX("activities_correct");
            }
            // Incorrect answer
            else
            {
                // Show the incorrect feedback
                AnimMarkIn(_incorrectXSprite);
                AnimMarkOut(_correctCheckSprite);

                // Update the score
                _incorrectScore++;
                _incorrectScoreLabel.text = _incorrectScore.ToString();

                DaldedorExit();
                AudioManager.Instance.PlaySFX("activities_incorrect");
            }
        }
    }

    /// <summary>
    /// Update calls this every frame while the object is past x -20. Resetting it to its origin
    /// ends that condition, so one round starts per exit. After time-up the flag blocks it, and the
    /// object stays where it is.
    /// </summary>
    private void StartNewQuiz()
    {
        if (_quizActive)
        {
            // Reset the daldedor object
            iTween.Stop(_daldedorObject.gameObject, this);
            _daldedorObject.transform.localPosition = _daldedorOriginPosition;
            _daldedorRotationX.transform.localEulerAngles = new Vector3(_daldedorRotationDeltaX, 0.0f, 0.0f);
            _daldedorRotationZ.transform.localEulerAngles = new Vector3(0.0f, 0.0f, _daldedorRotationDeltaZ);
            _daldedorStick.transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);

            HideChecks();
            HideBtns();
            NewQuiz();
        }
    }

    /// <summary>
    /// Public entry points with fixed indices 0 to 2, matching the three button slots.
    /// </summary>
    public void OnButtonOnePressed()
    {
        ButtonPressed(0);
    }

    public void OnButtonTwoPressed()
    {
        ButtonPressed(1);
    }

    public void OnButtonThreePressed()
    {
        ButtonPressed(2);
    }
    /// <summary>
    /// Gets or creates the background audio instance before calling SetVolume with a volume of 0.
    /// </summary>
    private void RemoveBackgroundAudio()
    {
        BGAudio backgroundAudio = BGAudio.Instance;
        if (backgroundAudio == null)
        {
            backgroundAudio = BGAudio.CreateBGAudio();
        }
        
        backgroundAudio.SetVolume(0.0f, 0.2f);
    }

    #endregion

    #region Timer Callbacks

    /// <summary>
    /// _quizActive is cleared first so presses, round restarts and the flashing loop all stop. The
    /// button holder is hidden, the game-over sprite pops in, and a 3 s timer leads to the next
    /// scene.
    /// </summary>
    private void OnTimerComplete()
    {
        _quizActive = false;

        // Do the end of round logic
        _buttonHolder.gameObject.SetActive(false);
        RemoveBackgroundAudio();
        AudioManager.Instance.PlaySFX("FinishGame2");

        // Enable the game over sprite
        iTween.ScaleTo(_gameOverSprite.gameObject, iTween.Hash("scale", new Vector3(1.0f, 1.0f, 1.0f), "time", 0.4, "easeType", "easeOutBack"));
        _gameOverSprite.enabled = true;
        _gameOverSprite.alpha = 1;
        HideBtns();
        HideChecks();

        // Set up the timer for putting the end of quiz screen
        _gameoverTimer = gameObject.AddComponent<Timer>();
        _gameoverTimer.RegisterOnCompleteCallback(OnGameOverTimerComplete);
        _gameoverTimer.StartTimer(3.0f);

        // Compare scores for highscores
        SceneStateManager sm = SceneStateManager.Instance;
        // The high-score check runs before the score is added, so the current score is not
        // compared against itself.
        sm.IsHighScore = QuizStateManager.Instance.IsHighScore(sm.Score, sm.QuizName);
        QuizStateManager.Instance.AddQuizScore(sm.QuizName, sm.Score);

        Debug.Log("[QuizGame] Timer has run out!", this);
    }

    /// <summary>
    /// Drives the progress bar from the timer. If the fraction grows linearly, a 45 s quiz crosses
    /// 0.85 after about 38.25 s, triggering the warning sound and flashing once.
    /// </summary>
    private void OnTimerUpdate(float percentComplete)
    {
        // We can have the UI listen to the timer for updates
        _progressBar.value = percentComplete;
        if (percentComplete > 0.85f && !_isTimerFlashing)
        {
            AudioManager.Instance.PlaySFX("activities_redZone");

            // Start flashing the bar
            _isTimerFlashing = true;
            StartCoroutine(AnimFlashingTimer("light"));
        }
    }

    /// <summary>
    /// Recursive coroutine: every 0.75 s the bar swaps colors, with "light" giving red and "dark"
    /// giving (1, 0.4, 0.4). It restarts itself while the quiz is active and leaves the bar red
    /// once the quiz ends.
    /// </summary>
    private IEnumerator AnimFlashingTimer(string colorType) {
        yield return new WaitForSeconds(0.75f);
        string newColorType = "light";
        if (colorType == "light")
        {
            _bar.color = Color.red;
            newColorType = "dark";
        }
        else
        {
            _bar.color = new Color(1.0f, 0.4f, 0.4f);
        }

        if (_quizActive)
        {
            StartCoroutine(AnimFlashingTimer(newColorType));
        }
        else
        {
            _bar.color = Color.red;
        }
    }

    /// <summary>
    /// Needs an ActivityScene on the same object; without one, the game-over screen stays.
    /// </summary>
    private void OnGameOverTimerComplete()
    {
        // Move to the next scene
        ActivityScene activityScene = GetComponent<ActivityScene>();
        if (activityScene != null)
        {
            activityScene.OnContinueButtonClicked();
        }
    }

    /// <summary>
    /// Step timer trace from StartQuiz: at 2, item 2 is hidden and item 1 shown; at 1, item 1 is
    /// hidden and item 0 shown, each after 1 s. At 0, go is shown, item 0 hidden and the count
    /// becomes -1. At -1, go is hidden and the count becomes -2 after 0.5 s. At -2, the round
    /// starts, about 4.5 s after StartQuiz.
    /// </summary>
    private void OnCountDownTimerComplete()
    {
        // Countdown begins
        switch (_countDown)
        {
            // Begins game
            case -2:
                // The -2 case neither restarts the step timer nor decrements, so the countdown
                // ends here.
                _timer.StartTimer(_quizTime);
                _quizActive = true;

                _daldedorObject.gameObject.SetActive(true);
                StartNewQuiz();
                break;
            // Going
            case -1:
                _goTexture.enabled = false;
                _countdownTimer.StartTimer(0.5f);
                _countDown--;
                break;
            case 0:
                AudioManager.Instance.PlaySFX ("activities_countdownComplete");
                _goTexture.enabled = true;
                // The postfix decrement hides index 0 and leaves _countDown at -1 for the next
                // step.
                _countdownItems [_countDown--].enabled = false;
                iTween.ScaleTo (_goTexture.gameObject,
                    iTween.Hash ("scale", new Vector3 (1.0f, 1.0f, 1.0f), "time", 0.3f, "easeType", "easeOutBack"));
                _countdownTimer.StartTimer (1.0f);
                break;
            case 1:
            case 2:
                AudioManager.Instance.PlaySFX ("activities_countdownAdvance");
                // The postfix decrement hides the current item, and the next line shows the one
                // below it, so 2 becomes 1, then 1 becomes 0.
                _countdownItems [_countDown--].enabled = false;
                _countdownItems [_countDown].enabled = true;
                iTween.ScaleTo (_countdownItems [_countDown].gameObject,
                    iTween.Hash ("scale", new Vector3 (1.0f, 1.0f, 1.0f), "time", 0.3f, "easeType", "easeOutBack"));
                _countdownTimer.StartTimer (1.0f);
                break;
        }
    }
    #endregion

    #region Input

    /// <summary>
    /// NGUI's UIEventListener.Get returns the button's listener, adding one if needed; OnDestroy
    /// removes these same handlers.
    /// </summary>
    private void InitBtns()
    {
        for (int i = 0; i < _buttons.Count; i++)
        {
            GameObject mainBtn = _buttons[i].gameObject;
            UIEventListener.Get(mainBtn).onPress += OnQuizBtnPressHandler;
        }
    }
    /// <summary>
    /// Acts only on press down and routes by the lower-cased object name, so buttons must be named
    /// button1 to button3; any other name is ignored.
    /// </summary>
    private void OnQuizBtnPressHandler(GameObject gameObject, bool onPress)
    {
        if (onPress)
        {
            switch(gameObject.name.ToLower())
            {
                case "button1":
                    OnButtonOnePressed();
                    break;
                 case "button2":
                    OnButtonTwoPressed();
                    break;
                 case "button3":
                    OnButtonThreePressed();
                    break;
            }
        }
    }

	#endregion

    #region Cleanup

    /// <summary>
    /// Undoes Awake: the environment children are switched off, press handlers removed and all
    /// tweens on this object and its children stopped. The round textures are then unloaded before
    /// a full garbage collection and an unused-asset sweep.
    /// </summary>
    void OnDestroy()
    {
		// Disable environments
		if (GeoHolder)
        {
            foreach (Transform child in GeoHolder.gameObject.transform)
			{
				child.gameObject.SetActive(false);
			}
        }

		// Btn Event Cleanup
        for (int i = 0; i < _buttons.Count; i++)
        {
            GameObject mainBtn = _buttons[i].gameObject;
            if (mainBtn != null)
            {
                UIEventListener.Get(mainBtn).onPress -= OnQuizBtnPressHandler;
            }
        }
        iTween.Stop(gameObject, true);
        UnloadResources();
        GC.Collect();
        Resources.UnloadUnusedAssets();
    }

    #endregion
}
