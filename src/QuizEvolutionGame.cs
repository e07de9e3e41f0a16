/*
 * Runs a timed evolution quiz scene: three renderers show the prompt's three evolution stages, one
 * door per stage either shows a question mark or is teased open, and the player picks one of
 * several named answer buttons. Awake hides the UI and resets the shared scene score state.
 * OnEnable moves the camera and calls StartQuiz, which runs a countdown through
 * OnCountDownTimerComplete before the main Timer starts. Each answer goes through ButtonPressed,
 * which scores it and runs StartNewQuiz to reopen the doors and load the next question with
 * NewQuiz. OnTimerComplete ends the loop and records the score. The shared state is _quizActive,
 * _quizData and _answers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuizEvolutionGame : MonoBehaviour {
    [SerializeField]
    private Transform _cameraHolder;
    [SerializeField]
    private Transform[] _waypoints;
    [SerializeField]
    private Transform _hutsCenter;
    [SerializeField]
    private Transform _lookPoint;
    [SerializeField]
    private float _quizTime = 45;
    [SerializeField]
    private MeshRenderer _daldedorRenderer1;
    [SerializeField]
    private MeshRenderer _daldedorRenderer2;
    [SerializeField]
    private MeshRenderer _daldedorRenderer3;
    [SerializeField]
    private UIProgressBar _progressBar;

    [SerializeField]
    private UILabel _correctScoreLabel;
    [SerializeField]
    private UILabel _incorrectScoreLabel;
    /// <summary>
    /// Number of answers requested from the quiz generator, and the number of labels and textures
    /// NewQuiz fills, so _buttonLabels, _buttonTextures and the returned answers each need at least
    /// this many entries.
    /// </summary>
    [SerializeField]
    private int _buttonCount = 3;
    [SerializeField]
    private List<UILabel> _buttonLabels;
    [SerializeField]
    public List<UIButton> _buttons;
    [SerializeField]
    public List<UITexture> _buttonTextures;
    
    [SerializeField]
    private UIWidget _gameOverSprite;
    [SerializeField]
    private UITexture _gameOverTexture;
    private string _gameOverTextureStr = "quiz_gameover";

    [SerializeField]
    private UISprite _correctCheckSpriteRight;
    [SerializeField]
    private UISprite _incorrectXSpriteRight;
    [SerializeField]
    private UISprite _correctCheckSpriteMid;
    [SerializeField]
    private UISprite _incorrectXSpriteMid;
    [SerializeField]
    private UISprite _correctCheckSpriteLeft;
    [SerializeField]
    private UISprite _incorrectXSpriteLeft;
    [SerializeField]
    private Transform _buttonHolder;

    [SerializeField]
    public List<UISprite> _countdownItems;
    [SerializeField]
    private UITexture _goTexture;
    [SerializeField]
    private UIWidget _innerTimerContainer;
    
    [SerializeField]
    private int _doorCount = 3;
    [SerializeField]
    private int _doorPartCount = 3;
    [SerializeField]
    private float _doorOpenSpeed = 2.0f;
    [SerializeField]
    private float _doorPartSpeed = 2.0f;
    /// <summary>
    /// Base opening angle in degrees; rotations are made negative and jittered around it, by ±20 in
    /// DoorReveal and ±10 in OpenDoorParts.
    /// </summary>
    [SerializeField]
    private float _doorRotationOffset = 120f;

    /// <summary>
    /// Gates scoring and button display: it is set true only when the countdown finishes and false
    /// when the main timer completes.
    /// </summary>
    private bool _quizActive;
    /// <summary>
    /// Countdown step, walked from 2 down to -2 by OnCountDownTimerComplete; 2, 1 and 0 also index
    /// _countdownItems.
    /// </summary>
    private int _countDown = 0;
    /// <summary>
    /// Stays -1 until NewQuiz runs, and is also -1 if the prompt is not among the generated
    /// answers, which makes every button count as wrong.
    /// </summary>
    private int _correctAnswerIndex = -1;
    private Timer _timer;
    private Timer _countdownTimer;
    private Timer _gameoverTimer;
    /// <summary>
    /// Resting local position of the timer widget; Awake moves it 300 units above this so
    /// AnimTimerIn can slide it back down.
    /// </summary>
    private Vector3 _startingTimerPos;
    private List<QuizAnswerData> _answers;
    /// <summary>
    /// Kept only in this component, while the correct count lives in SceneStateManager.Score.
    /// </summary>
    private int _incorrectScore;
    private SceneStateManager _stateManager;
    private QuizData _quizData;
    private GameObject GeoHolder;

    //timer progress bar
    private bool _isTimerFlashing = false;
    /// <summary>
    /// Sprite on the progress bar that AnimFlashingTimer recolours.
    /// </summary>
    private UISprite _bar;

    /// <summary>
    /// Copied from the GeoHolder's door array; index i pairs with evolution stage i in DoorReveal
    /// and ButtonPressed.
    /// </summary>
    private Transform[] _doors;

    private void Awake()
    {
        // Must run before the loop at the end of Awake, which walks _doors.
        InitDoors();
        
        InitBtns();

        HideBtns();
        HideChecks();
        EnableBtns(false);

        _quizActive = false;
        _isTimerFlashing = false;
        // Saves the resting position, then lifts the container by 300 so it starts off its final
        // place.
        _startingTimerPos = _innerTimerContainer.gameObject.transform.localPosition;
        _innerTimerContainer.gameObject.transform.localPosition = new Vector3(_startingTimerPos.x, _startingTimerPos.y + 300, _startingTimerPos.z);

        if (_quizTime <= 0)
        {
            Debug.LogError("[QuizGame] " + _quizTime + " time has been set for the length of this quiz", this);
        }

        // Reuses a Timer already on this object if there is one; later timers are always added as
        // new components.
        _timer = gameObject.GetComponent<Timer>();
        if (_timer == null)
        {
            _timer = gameObject.AddComponent<Timer>();
        }

        if (_goTexture != null)
        {
            LocalizationManager localizationManager = LocalizationManager.Instance;
            _goTexture.mainTexture = localizationManager.GetTextureForKey("quiz_go");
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

        _stateManager = SceneStateManager.Instance;
        // Clears score and prompt history in the shared scene state before any answer is recorded.
        _stateManager.ResetState();
        _stateManager.QuizName = "EvolutionQuiz";
        DaldedorQuizData.Instance.Reset();

        _gameOverSprite.alpha = 0;
        // A zero-time tween snaps the game-over panel to scale 0, so OnTimerComplete can grow it
        // in from nothing.
        iTween.ScaleTo(_gameOverSprite.gameObject, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time", 0));
        _gameOverSprite.enabled = false;
        if (_gameOverTexture != null)
        {
            LocalizationManager localizationManager = LocalizationManager.Instance;
            _gameOverTexture.mainTexture = localizationManager.GetTextureForKey(_gameOverTextureStr);
        }

        if (_correctScoreLabel != null)
        {
            // Shows the score after ResetState, so it reflects the reset value.
            _correctScoreLabel.text = _stateManager.Score.ToString();
        }

        if (_incorrectScoreLabel != null)
        {
            _incorrectScore = 0;
            _incorrectScoreLabel.text = _incorrectScore.ToString();
        }

        // Flattens each door's question marks to zero height so ShowDoorQuestionMark can grow them
        // in.
        foreach (Transform door in _doors)
        {
            for (int j = 0; j < _doorCount; j++)
            {
                Transform doorPart = door.GetChild(j);
                Transform doorPartQMark = doorPart.GetChild(0);
                doorPartQMark.transform.localScale = new Vector3(1, 0, 1);
            }
        }
    }

    private void InitDoors()
    {
        // Looks the holder up by object name and activates it; OnDestroy deactivates it again.
        GeoHolder = GameObject.Find("GeoHolder");
        GeoHolder.SetActive(true);
        QuizEvolutionGeoHolder doorsHolder = GeoHolder.GetComponent<QuizEvolutionGeoHolder>();

        int count = doorsHolder._doors.Length;
        _doors = new Transform[count];
        Array.Copy(doorsHolder._doors, _doors, count);
    }

    private void OnEnable()
    {
        // The last countdown item and the GO texture stay hidden until StartQuiz and the countdown
        // reveal them.
        ResetCountdown();
        _countdownItems[_countdownItems.Count - 1].enabled = false;
        _goTexture.enabled = false;
        // After the tutorial the camera fly-in is skipped: the camera jumps to the last waypoint
        // and the quiz starts after 0.5 s. Otherwise a 6 s flight runs and the quiz starts about
        // 2.1 s into it.
        if (SessionStateManager.Instance.SceneTutorialActivated)
        {
            SetStartingCameraPos();
            StartCoroutine(DelayStartQuiz());
        }
        else
        {
            StartCoroutine(AnimCamera(6, 0.5f));
        }

        AnimTimerIn();
        // Clears the flag so the next enable plays the full camera flight.
        SessionStateManager.Instance.SceneTutorialActivated = false;
    }

    IEnumerator DelayStartQuiz()
    {
        yield return new WaitForSeconds(0.5f);
        StartQuiz();
    }

    private void AnimTimerIn()
    {
        iTween.MoveTo(_innerTimerContainer.gameObject, iTween.Hash("position", new Vector3(_startingTimerPos.x, _startingTimerPos.y, _startingTimerPos.z), "time", 0.4f, "easeType", "easeOutCirc", "islocal", true));
    }

    private IEnumerator AnimCamera(float time, float delay)
    {
        // Flies the camera holder along every waypoint while it faces _lookPoint, which is itself
        // tweened towards the huts centre over 3 s. iTween then calls StartCameraBob on this
        // object when the path ends.
        iTween.MoveTo(_cameraHolder.gameObject, iTween.Hash("path", _waypoints, "time", time, "easetype", "easeInOutSine", "looktarget", _lookPoint, "looktime", 0.5f, "oncomplete", "StartCameraBob", "oncompletetarget", gameObject));
        iTween.MoveTo(_lookPoint.gameObject, iTween.Hash("position", new Vector3(_hutsCenter.localPosition.x, _hutsCenter.localPosition.y, _hutsCenter.localPosition.z), "time", 3, "easetype", "easeInOutSine"));

        // The quiz starts through a 0.1 s Timer two seconds in, so the countdown overlaps the rest
        // of the flight.
        yield return new WaitForSeconds(2f);
        Timer startQuizTimer = this.gameObject.AddComponent<Timer>();
        startQuizTimer.RegisterOnCompleteCallback(StartQuiz);
        startQuizTimer.StartTimer(0.1f);
    }

    private void SetStartingCameraPos()
    {
        // Uses the last waypoint, the same place where the flight in AnimCamera ends.
        Transform lastWayPoint = _waypoints.GetValue(_waypoints.Length - 1) as Transform;
        _cameraHolder.transform.position = lastWayPoint.position;
        _cameraHolder.LookAt(_hutsCenter);

        StartCameraBob();
    }

    private void StartCameraBob()
    {
        // Two looping ping-pong tweens: the holder rises 0.15 over 3 s and the child named
        // "3DCamera" shifts 0.25 on x over 4 s, both facing the huts centre.
        Transform cameraBob = _cameraHolder.Find("3DCamera");
        iTween.MoveTo(_cameraHolder.gameObject, iTween.Hash("position", new Vector3(_cameraHolder.transform.localPosition.x, _cameraHolder.transform.localPosition.y + 0.15f, _cameraHolder.transform.localPosition.z), "time", 3, "loopType", "pingpong", "easetype", "easeInOutSine", "looktarget", _hutsCenter, "islocal", true));
        iTween.MoveTo(cameraBob.gameObject, iTween.Hash("position", new Vector3(cameraBob.transform.localPosition.x + 0.25f, cameraBob.transform.localPosition.y, cameraBob.transform.localPosition.z), "time", 4, "loopType", "pingpong", "easetype", "easeInOutSine", "looktarget", _hutsCenter, "islocal", true));      
    }

    private void StartQuiz()
    {
        if (_timer != null)
        {
            // Main timer callbacks are registered here; the main timer itself is started only when
            // the countdown reaches -2.
            _timer.RegisterOnCompleteCallback(OnTimerComplete);
            _timer.RegisterOnUpdateCallback(OnTimerUpdate);
            _countdownItems[_countdownItems.Count - 1].enabled = true;
            _countdownTimer = this.gameObject.AddComponent<Timer>();
            _countdownTimer.RegisterOnCompleteCallback(OnCountDownTimerComplete);
            // With _countDown at 2, the steps run 1 + 1 + 1 + 1 + 0.5 s, so questions appear 4.5 s
            // after this call.
            _countDown = 2;
            _countdownTimer.StartTimer(1);
            AudioManager.Instance.PlaySFX("activities_countdownAdvance");
        }
        else
        {
            Debug.LogError("[QuizGame] No timer script is attached to this quiz", this);
        }
    }

    private void HideBtns()
    {
        foreach (UIButton btn in _buttons)
        {
            btn.gameObject.transform.localScale = new Vector3(0f, 0f, 0f);
        }
    }

    private void AnimMarkIn(UISprite checkMarkSprite)
    {
        if (checkMarkSprite != null)
        {
            checkMarkSprite.enabled = true;
            // Resets the sprite to scale 0 first, so a mark that is still animating restarts from
            // nothing before it grows back to full size.
            AnimMarkOut(checkMarkSprite);
            iTween.Stop(checkMarkSprite.gameObject);
            checkMarkSprite.transform.localScale = new Vector3(0f, 0f, 0f);
            iTween.ScaleTo(checkMarkSprite.gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.4, "delay", 0.1, "easeType", "easeOutBack"));
        }
    }

    private void AnimMarkOut(UISprite checkMarkSprite)
    {
        if (checkMarkSprite != null)
        {
            // Enables the sprite but snaps it to scale 0, so it stays invisible until AnimMarkIn
            // grows it.
            checkMarkSprite.enabled = true;
            iTween.Stop(checkMarkSprite.gameObject);
            iTween.ScaleTo(checkMarkSprite.gameObject, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time", 0));
        }
    }

    private void ShowDoorQuestionMark(Transform door)
    {
        for (int j = 0; j < _doorCount; j++)
        {
            Transform doorPart = door.GetChild(j);
            Transform doorPartQMark = doorPart.GetChild(0);
            // Unflattens the question marks with an elastic bounce; only the door whose stage
            // matches the answer gets this.
            iTween.ScaleTo(doorPartQMark.gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.7f, "easeType", "easeOutElastic"));
        }
    }

    private void HideDoorQuestionMark(Transform[] doors)
    {
        foreach (Transform door in doors)
        {
            for (int j = 0; j < _doorCount; j++)
            {
                Transform doorPart = door.GetChild(j);
                Transform doorPartQMark = doorPart.GetChild(0);
                // Snaps the question marks back to zero height on every door.
                iTween.ScaleTo(doorPartQMark.gameObject, iTween.Hash("scale", new Vector3(1f, 0f, 1f), "time", 0));
            }
        }
    }

    private void HideChecks()
    {
        // Each mark is disabled and snapped to scale 0; a mark field that is not set is skipped.
        if (_correctCheckSpriteRight != null)
        {
            _correctCheckSpriteRight.enabled = false;
            iTween.ScaleTo(_correctCheckSpriteRight.gameObject, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time", 0));
        }

        if (_incorrectXSpriteRight != null)
        {
            _incorrectXSpriteRight.enabled = false;
            iTween.ScaleTo(_incorrectXSpriteRight.gameObject, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time", 0));
        }

        if (_correctCheckSpriteMid != null)
        {
            _correctCheckSpriteMid.enabled = false;
            iTween.ScaleTo(_correctCheckSpriteMid.gameObject, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time", 0));
        }

        if (_incorrectXSpriteMid != null)
        {
            _incorrectXSpriteMid.enabled = false;
            iTween.ScaleTo(_incorrectXSpriteMid.gameObject, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time", 0));
        }

        if (_correctCheckSpriteLeft != null)
        {
            _correctCheckSpriteLeft.enabled = false;
            iTween.ScaleTo(_correctCheckSpriteLeft.gameObject, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time", 0));
        }

        if (_incorrectXSpriteLeft != null)
        {
            _incorrectXSpriteLeft.enabled = false;
            iTween.ScaleTo(_incorrectXSpriteLeft.gameObject, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time", 0));
        }
    }

    private void ShowBtns()
    {
        GameObject buttonGo;
        MainButtonAnimations buttonAnims;
        float delay = 0f;
        for (int i = 0; i < _buttons.Count; i++)
        {
            buttonGo = _buttons[i].gameObject;
            buttonAnims = buttonGo.GetComponent<MainButtonAnimations>();
            // Buttons pop in one after another: delays of 0.1, 0.15 and 0.2 s for three buttons.
            delay = 0.1f + i * 0.05f;
            iTween.Stop(buttonGo);
            // Only the last button's tween calls EnableButtonHitboxes, so no button accepts input
            // until all have finished scaling in.
            if (i == _buttons.Count - 1)
            {
                iTween.ScaleTo(buttonGo, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.25, "delay", delay, "easeType", "easeOutBack", "oncomplete", "EnableButtonHitboxes", "oncompletetarget", this.gameObject));
            }
            else
            {
                iTween.ScaleTo(buttonGo, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.25, "delay", delay, "easeType", "easeOutBack"));
            }
            // Every button must have a MainButtonAnimations component.
            buttonAnims.StartRotation();
        }
    }

    private void EnableButtonHitboxes()
    {
        // Reached through iTween's oncomplete message from ShowBtns.
        EnableBtns(true);
    }

    private void EnableBtns(bool isEnabled)
    {
        foreach (UIButton btn in _buttons)
        {
            btn.isEnabled = isEnabled;
        }
    }

    private void HideAnswers(int buttonIndex)
    {
        for (int i = 0; i < _buttons.Count; i++)
        {
            if (i != buttonIndex)
            {
                // The chosen button stays visible; an index of -1 hides all of them.
                _buttons[i].transform.localScale = new Vector3(0f, 0f, 0f);
            }
        }
    }

    private void ResetCountdown()
    {
        // Snaps every item except the last to scale 0, then enables only index 2. The code assumes
        // at least three items.
        for (int i = 0; i < _countdownItems.Count - 1; i++)
        {
            GameObject countdownItem = _countdownItems[i].gameObject;
            iTween.ScaleTo(countdownItem, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time", 0));
        }      

        _goTexture.gameObject.transform.localScale = new Vector3(0, 0, 0);
        _countdownItems[0].enabled = false;
        _countdownItems[1].enabled = false;
        _countdownItems[2].enabled = true;
    }

    private void NewQuiz()
    {
        var transShader = Shader.Find("Legacy Shaders/Transparent/Cutout/Soft Edge Unlit");
        DaldedorQuizData quizData = DaldedorQuizData.Instance;

        if (quizData != null)
        {
            // Each call gets a fresh question from the shared generator, with _buttonCount
            // answers.
            _quizData = quizData.GenerateEvolutionDaldedorQuiz(_buttonCount);
            if (_quizData != null)
            {
                _answers = _quizData.Answers;
                if (_answers != null)
                {
                    string formattedName = string.Empty;
                    for (int i = 0; i < _buttonCount; ++i)
                    {
                        formattedName = LocalizationManager.Instance.GetStringForKey(_answers[i].AnswerDaldedor.NameLocalizationKey);
                        _buttonLabels[i].text = formattedName.ToUpper();
                        _buttonTextures[i].mainTexture = _answers[i].AnswerTexture;
                    }                    
                    // The answer list must hold the prompt object itself for the index to be
                    // found.
                    _correctAnswerIndex = _answers.IndexOf(_quizData.PromptData);

                    // Stage textures are loaded by path, and the renderers are set to full alpha
                    // with the cutout shader; the prompt needs at least three evolution entries.
                    _daldedorRenderer1.material.mainTexture = Resources.Load(_quizData.PromptData.AnswerDaldedorEvolution[0].TexturePath) as Texture;
                    Color alpha = _daldedorRenderer1.material.color;
                    alpha.a = 1;
                    _daldedorRenderer1.material.color = alpha;
                    _daldedorRenderer1.material.shader = transShader;
                    _daldedorRenderer1.enabled = true;

                    _daldedorRenderer2.material.mainTexture = Resources.Load(_quizData.PromptData.AnswerDaldedorEvolution[1].TexturePath) as Texture;
                    alpha = _daldedorRenderer2.material.color;
                    alpha.a = 1;
                    _daldedorRenderer2.material.color = alpha;
                    _daldedorRenderer2.material.shader = transShader;
                    _daldedorRenderer2.enabled = true;

                    _daldedorRenderer3.material.mainTexture = Resources.Load(_quizData.PromptData.AnswerDaldedorEvolution[2].TexturePath) as Texture;
                    alpha = _daldedorRenderer3.material.color;
                    alpha.a = 1;
                    _daldedorRenderer3.material.color = alpha;
                    _daldedorRenderer3.material.shader = transShader;
                    _daldedorRenderer3.enabled = true;

                    // Before the countdown ends the question is loaded but no buttons or doors are
                    // shown.
                    if (_quizActive) 
                    {
                        ShowBtns();

                        // Started by name so StartNewQuiz can stop it with
                        // StopCoroutine("DoorReveal").
                        StartCoroutine("DoorReveal");
                    }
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

    private IEnumerator DoorReveal()
    {
        List<Transform> doorParts = new List<Transform>();
        List<Transform> doorPartsToOpen = new List<Transform>();
        List<Transform> doors = new List<Transform>();

        // Gives the buttons a short head start before the doors move.
        yield return new WaitForSeconds(0.3f);

        for (int i = 0; i < _doors.Length; i++)
        {
            // Doors whose stage differs from the answer are collected for teasing, with their
            // first _doorPartCount children. The matching door stays shut and shows its question
            // mark.
            if (_quizData.PromptData.AnswerDaldedor != _quizData.PromptData.AnswerDaldedorEvolution[i])
            {
                doors.Add(_doors[i]);
                for (int j = 0; j < _doorPartCount; j++)
                {
                    doorParts.Add(_doors[i].transform.GetChild(j));
                }
            }
            else
            {
                ShowDoorQuestionMark(_doors[i]);
            }
        }

        // One step per collected part, for example 6 steps for two teased doors with three parts
        // each.
        for (int i = 0; i < _doorPartCount * doors.Count; i++)
        {
            // Range for the door chosen by i modulo the door count. The size of that range comes
            // from the current doorParts count, which shrinks as parts are removed. First step
            // with 6 parts over 2 doors: low 0, high 2.
            int lowRange = (i % doors.Count) * (doorParts.Count / doors.Count);
            int highRange = lowRange + ((doorParts.Count / doors.Count) - 1);
            // The integer overload of Random.Range excludes its upper bound, so the example above
            // picks index 0 or 1.
            int doorPartIndex = UnityEngine.Random.Range(lowRange, highRange);
            doorPartsToOpen.Add(doorParts[doorPartIndex]);
            // Every part picked so far swings open again at each step, so the teased openings
            // build up, each with a new angle.
            foreach (Transform doorPart in doorPartsToOpen)
            {
                float doorRotationOffset = -UnityEngine.Random.Range(_doorRotationOffset - 20.0f, _doorRotationOffset + 20.0f);
                // Removes the part from the candidate pool.
                doorParts.Remove(doorPart);

                //if its the last door part, bounce at the end
                if (i != _doorPartCount * doors.Count - 1)
                {
                    RotateDoorPart(doorPart, doorRotationOffset, _doorPartSpeed, "easeOutSine");
                }
                else
                {
                    RotateDoorPart(doorPart, doorRotationOffset, _doorPartSpeed + 0.2f, "easeOutBack");
                }  
            }

            // Waits for the swing to finish; on every step but the last all picked parts then
            // close again for the same time, so each step takes 2 × _doorPartSpeed.
            yield return new WaitForSeconds(_doorPartSpeed);

            //if its the last door part keep the door open
            if (i != _doorPartCount * doors.Count - 1)
            {
                foreach (Transform doorPart in doorPartsToOpen)
                {
                    RotateDoorPart(doorPart, 0f, _doorPartSpeed, "easeOutSine");
                }
                yield return new WaitForSeconds(_doorPartSpeed);
            }
        }
    }

    private void RotateDoorPart(Transform doorPart, float doorRotationOffset, float speed, string easeType)
    {
        // Sets an absolute local Y angle; 0 is closed.
        iTween.RotateTo(doorPart.gameObject, iTween.Hash("rotation", new Vector3(0, doorRotationOffset, 0), "time", speed, "easeType", easeType, "isLocal", true));
    }

    private void CloseDoorParts(Transform[] doors)
    {
        foreach (Transform door in doors)
        {
            // Walks every child of the door, not only the first _doorPartCount, so question-mark
            // holders and any other children are rotated too.
            foreach (Transform doorpart in door)
            {
                RotateDoorPart(doorpart, 0, _doorOpenSpeed - 0.8f, "easeOutQuad");
            }
        }
    }

    private void OpenDoorParts(Transform[] doors)
    {
        foreach (Transform door in doors)
        {
            foreach (Transform doorPart in door)
            {
                // The float overload is inclusive: with an offset of 120 each part opens somewhere
                // between -130 and -110 degrees.
                float doorRotationOffset = UnityEngine.Random.Range(-_doorRotationOffset - 10.0f, -_doorRotationOffset + 10.0f);
                RotateDoorPart(doorPart, doorRotationOffset, _doorOpenSpeed, "easeOutBack");
            }
        }
    }

    private void ButtonPressed(int buttonIndex)
    {
        // Input is switched off at once so a second tap cannot score the same question; ShowBtns
        // turns it back on for the next question.
        EnableBtns(false);
        if (_quizActive)
        {
            //adding additonal information
            if (buttonIndex != -1)
            {
                _stateManager.Prompts.Add(_quizData.PromptData);
                _stateManager.Answers.Add(_answers[buttonIndex]);
            }

            HideAnswers(buttonIndex);

            if (buttonIndex == _correctAnswerIndex)
            {
                // The mark's side comes from which stage equals the answer: stage 2 uses the left
                // marks, stage 1 the middle ones, and anything else the right ones.
                if (_quizData.PromptData.AnswerDaldedor == _quizData.PromptData.AnswerDaldedorEvolution[2])
                {
                    AnimMarkIn(_correctCheckSpriteLeft);
                    AnimMarkOut(_incorrectXSpriteLeft);
                }
                else if (_quizData.PromptData.AnswerDaldedor == _quizData.PromptData.AnswerDaldedorEvolution[1])
                {
                    AnimMarkIn(_correctCheckSpriteMid);
                    AnimMarkOut(_incorrectXSpriteMid);
                }
                else
                {
                    AnimMarkIn(_correctCheckSpriteRight);
                    AnimMarkOut(_incorrectXSpriteRight);
                }

                // The correct count is kept in the shared scene state, so the score recorded at
                // game over includes it.
                _stateManager.Score++;
                _correctScoreLabel.text = _stateManager.Score.ToString();
                AudioManager.Instance.PlaySFX("activities_correct");
            }
            else
            {
                if (_quizData.PromptData.AnswerDaldedor == _quizData.PromptData.AnswerDaldedorEvolution[2])
                {
                    AnimMarkIn(_incorrectXSpriteLeft);
                    AnimMarkOut(_correctCheckSpriteLeft);
                }
                else if (_quizData.PromptData.AnswerDaldedor == _quizData.PromptData.AnswerDaldedorEvolution[1])
                {
                    AnimMarkIn(_incorrectXSpriteMid);
                    AnimMarkOut(_correctCheckSpriteMid);
                }
                else
                {
                    AnimMarkIn(_incorrectXSpriteRight);
                    AnimMarkOut(_correctCheckSpriteRight);
                }

                _incorrectScore = _incorrectScore + 1;
                _incorrectScoreLabel.text = _incorrectScore.ToString();
                AudioManager.Instance.PlaySFX("activities_incorrect");
            }
            // Runs for both correct and wrong answers, so every answered question leads to the
            // next one.
            StartCoroutine(StartNewQuiz());
        }
    }

    private IEnumerator StartNewQuiz()
    {
        if (_quizActive)
        {
            // Stops any tease still running so its rotations don't fight the full opening.
            StopCoroutine("DoorReveal");
            OpenDoorParts(_doors);
            // All doors stay open for _doorOpenSpeed seconds so the answer stays visible; the
            // marks and buttons are then cleared while the doors close, which takes 0.8 s less.
            yield return new WaitForSeconds(_doorOpenSpeed);
            HideDoorQuestionMark(_doors);
            HideChecks();
            HideBtns();
            CloseDoorParts(_doors);
            // If the main timer ends during these waits, StopAllCoroutines in OnTimerComplete
            // stops this coroutine before NewQuiz.
            yield return new WaitForSeconds(_doorOpenSpeed - 0.8f);
            NewQuiz();
        }
    }

    /// <summary>
    /// Button entry points used by OnQuizBtnPressHandler; the index matches the order of the
    /// answers in _answers.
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

    private void RemoveBackgroundAudio()
    {
        // Creates the background audio object if none exists, then sets its volume to zero,
        // passing 0.2 as the second argument.
        BGAudio bgAudio = BGAudio.Instance;
        if (bgAudio == null)
        {
            bgAudio = BGAudio.CreateBGAudio();
        }
        //set volume to 0
        bgAudio.SetVolume(0.0f, 0.2f);
    }

    private void OnTimerComplete()
    {
        // Set first so any later NewQuiz call does not show buttons again.
        _quizActive = false;

        _buttonHolder.gameObject.SetActive(false);

        // Stops DoorReveal, StartNewQuiz, the camera start and the timer flashing loop; iTween
        // animations keep running.
        base.StopAllCoroutines();

        CloseDoorParts(_doors);
        HideDoorQuestionMark(_doors);

        RemoveBackgroundAudio();

        AudioManager.Instance.PlaySFX("FinishGame2");

        iTween.ScaleTo(_gameOverSprite.gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.4, "easeType", "easeOutBack"));
        _gameOverSprite.enabled = true;
        _gameOverSprite.alpha = 1;

        HideBtns();
        HideChecks();

        _gameoverTimer = this.gameObject.AddComponent<Timer>();
        _gameoverTimer.RegisterOnCompleteCallback(OnGameOverTimerComplete);
        _gameoverTimer.StartTimer(3f);

        SceneStateManager sceneStateManager = SceneStateManager.Instance;
        // The high-score check runs before AddQuizScore, so the new score is compared only with
        // earlier scores.
        sceneStateManager.IsHighScore = QuizStateManager.Instance.IsHighScore(sceneStateManager.Score, sceneStateManager.QuizName);
        QuizStateManager.Instance.AddQuizScore(sceneStateManager.QuizName, sceneStateManager.Score);
        Debug.Log("[QuizGame] Timer has run out!", this);        
    }

    private void OnTimerUpdate(float percentComplete)
    {
        _progressBar.value = percentComplete;
        // Flashing starts once, when more than 85% of the time has passed; the flag blocks later
        // updates from starting it again.
        if (percentComplete > 0.85f && _isTimerFlashing == false)
        {
            AudioManager.Instance.PlaySFX("activities_redZone");
            _isTimerFlashing = true;
            StartCoroutine(AnimFlashingTimer("light"));
        }
    }

    /// <summary>
    /// Every 0.75 s the bar switches between full red and light red: "light" sets full red and
    /// passes "dark" to the next call.
    /// </summary>
    private IEnumerator AnimFlashingTimer(string colorType)
    {
        yield return new WaitForSeconds(0.75f);
        string newColorType = "light";
        if (colorType == "light")
        {
            _bar.color = new Color(1f, 0.0f, 0.0f);
            newColorType = "dark";
        }
        else
        {
            _bar.color = new Color(1f, 0.4f, 0.4f);
        }

        // Runs by starting a fresh copy of itself each time instead of looping, and continues
        // until the coroutines are stopped.
        StartCoroutine(AnimFlashingTimer(newColorType));
    }

    private void OnGameOverTimerComplete()
    {
        // After the 3 s game-over display, an ActivityScene on the same object, if there is one,
        // moves the scene on.
        ActivityScene activityScene = GetComponent<ActivityScene>();
        if(activityScene != null)
        {
            activityScene.OnContinueButtonClicked();
        }
    }

    private void OnCountDownTimerComplete()
    {
        // Each finished second moves one step: 2 and 1 switch to the next lower item, 0 shows GO,
        // -1 hides it with a half-second pause, and -2 starts the quiz.
        switch (_countDown)
        {
            case -2:
                // The main timer starts here, so the countdown is not counted against the quiz
                // time.
                _timer.StartTimer(_quizTime);
                _quizActive = true;
                NewQuiz();
                break;
            case -1:
                _goTexture.enabled = false;
                _countdownTimer.StartTimer(0.5f);
                _countDown--;
                break;
            case 0:
                AudioManager.Instance.PlaySFX("activities_countdownComplete");
                _goTexture.enabled = true;
                // Hides item 0 and leaves _countDown at -1, because the postfix decrement indexes
                // first and decrements after.
                _countdownItems[_countDown--].enabled = false;
                iTween.ScaleTo(_goTexture.gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.3f, "easeType", "easeOutBack"));
                _countdownTimer.StartTimer(1);
                break;
            case 1:
            case 2:
                AudioManager.Instance.PlaySFX("activities_countdownAdvance");
                // Hides the current item, then shows and scales in the item one lower, for example
                // item 2 then item 1.
                _countdownItems[_countDown--].enabled = false;

                _countdownItems[_countDown].enabled = true;
                
                iTween.ScaleTo(_countdownItems[_countDown].gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.3f, "easeType", "easeOutBack"));
                _countdownTimer.StartTimer(1);
                break;
        }
    }

    private void InitBtns()
    {
        foreach (UIButton btn in _buttons)
        {
            GameObject btnGo = btn.gameObject;
            // Every button is routed through one press handler, which tells them apart by object
            // name.
            UIEventListener.Get(btnGo).onPress += OnQuizBtnPressHandler;
        }
    }

    private void OnQuizBtnPressHandler(GameObject gameObject, bool onPress)
    {
        if (onPress == true)
        {
            // Fires on press-down, not release. Names are matched case-insensitively, and names
            // other than button1, button2 and button3 are ignored.
            switch (gameObject.name.ToLower())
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

    void OnDestroy()
    {
        // Unity's implicit bool check on GeoHolder handles a holder that was never found or has
        // already been destroyed.
        if (GeoHolder)
        {
            GeoHolder.SetActive(false);
        }

        foreach (UIButton btn in _buttons)
        {
            GameObject btnGo = btn.gameObject;
            if (btnGo != null)
            {
                // Unsubscribes the handler that InitBtns added, for each button object that still
                // exists.
                UIEventListener.Get(btnGo).onPress -= OnQuizBtnPressHandler;
            }
        }
    }
}
