/*
 * Runs one timed labyrinth round. Awake wires the level-select and layout events, copies the
 * inspector ball counts into working counters and shows them. Start either loads a level and
 * schedules UI, countdown and game start with Invoke, or just loads level 0 for tutorial and
 * intro. A ball click spends one ball of that type, clones it and, once the original has flown to
 * the start block, drops the clone there under physics. Each DaldedorDied event records a catch
 * and places the next one; reaching PossibleCaptures, or the timer running out, calls EndGame,
 * which scores, saves and queues the next scene state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LabyrinthGame : MonoBehaviour
{
    /// <summary>
    /// Seconds given to the timer, and also the upper limit on the recorded score.
    /// </summary>
    public float GameTime = 45f;

    /// <summary>
    /// Inspector starting counts, copied into the private counters in Awake and ResetLevel so that
    /// every reset restores them.
    /// </summary>
    public int DuskBallCount;
    public int DiveBallCount;
    public int GreatBallCount;
    public int UltraBallCount;

    public Text DiveBallsText;
    public Text DuskBallsText;
    public Text GreatBallsText;
    public Text UltraBallsText;

    public LabyrinthLayoutController LayoutController;

    public LabyrinthUIController LabyrinthUI;

	public Transform CameraHolder;

    public LabyrinthLevelSelect LevelSelect;

    public bool IsTutorial;
    public bool IsIntro;

    /// <summary>
    /// Gates BallClicked; it is set true in StartGame and false in EndGame.
    /// </summary>
    private bool _quizActive;

    private Timer _timer;
    private Timer _countdownTimer;

	private Vector3 _startingTimerPos;

    private SceneStateManager _sceneManager;
    private ActivityManager _activityManager;
    private QuizStateManager _quizStateManager;
    private QuizData _quizData;

    /// <summary>
    /// _clickedPokeBall is the UI ball that flies to the start block; _currentPokeBall is its clone
    /// dropped into the maze, and BallClicked allows only one clone at a time.
    /// </summary>
    private PokeballController _clickedPokeBall;
    private PokeballController _currentPokeBall;

    /// <summary>
    /// Catches this round, compared with LabyrinthUI.PossibleCaptures to decide when the round is
    /// won.
    /// </summary>
    private int _daldedorCaught;

    private GameObject _startBlock;

    private ActivityManager.GameEnvironmentType environment;

    private int _diveBallCount;
    private int _duskBallCount;
    private int _greatBallCount;
    private int _ultraBallCount;

    /// <summary>
    /// Balls left of the type just thrown; BallMoveComplete uses it to either show the UI ball
    /// again or turn its particles off.
    /// </summary>
    private int _currentRemainingBalls;

    private List<PokeballController> _pokeballControllers;
    /// <summary>
    /// Every Daldedor caught this round, merged into the scene manager's list by EndGame.
    /// </summary>
    private List<Daldedor> _daldedorCaughtThisSession = new List<Daldedor>();

    void Awake()
    {
        LevelSelect.LevelButtonClicked += LoadLevel;

        Screen.autorotateToLandscapeLeft = false;
        Screen.autorotateToLandscapeRight = false;

        _activityManager = ActivityManager.Instance;
        _quizStateManager = Singleton<QuizStateManager>.Instance;
        _sceneManager = Singleton<SceneStateManager>.Instance;

        _sceneManager.ResetState();
        // The environment type is appended, so scores are stored separately per environment.
        _sceneManager.QuizName = "Labyrinth" + _activityManager.EnvironmentType;
        
        if(NavUIController.Instance != null)
        {
            NavUIController.Instance.SetRequireModalBool(true);
        }

        LayoutController.OnDaldedorDied += DaldedorDied;
        LayoutController.OnDaldedorPlaced += DaldedorPlaced;

        _diveBallCount = DiveBallCount;
        _duskBallCount = DuskBallCount;
        _greatBallCount = GreatBallCount;
        _ultraBallCount = UltraBallCount;

        // Collected once here; ResetLevel walks this list to restore every UI ball.
        _pokeballControllers = GetComponentsInChildren<PokeballController>().ToList();

        UpdateBallTotals();
    }

    // Use this for initialization
    void Start()
    {
        if(!IsTutorial && !IsIntro)
        {
            LayoutController.LoadNewLevel();
            AnimCamera(4f, 0.5f);
            // Timeline after Start: UI at 0.4 s, countdown at 1.5 s, play at 5.5 s, leaving 4
            // seconds for the countdown.
            Invoke("ShowUI", 0.4f);

            Invoke("StartCountDown", 1.5f);
            Invoke("StartGame", 5.5f);
        }else if(IsTutorial)
        {
            AnimCamera(4f, 0.5f);
            LayoutController.LoadNewLevel(0);
        }else if (IsIntro)
        {
            LayoutController.LoadNewLevel(0);
        }
    }

    void Update()
    {
        if(_currentPokeBall != null)
        {
            // A clone below y = -20 has fallen out of the maze; destroying it makes
            // _currentPokeBall compare as null, so BallClicked accepts another throw.
            if (_currentPokeBall.transform.position.y < -20 )
            {
                Destroy(_currentPokeBall.gameObject);
            }
        }
    }

    /// <summary>
    /// Restores counters, UI balls, catch list and text to the start state before a new level is
    /// loaded.
    /// </summary>
    private void ResetLevel()
    {
        Singleton<DaldedorQuizData>.Instance.Reset();

        if (_currentPokeBall != null)
        {
            Destroy(_currentPokeBall.gameObject);
        }

        _diveBallCount = DiveBallCount;
        _duskBallCount = DuskBallCount;
        _greatBallCount = GreatBallCount;
        _ultraBallCount = UltraBallCount;

        UpdateBallTotals();

        LabyrinthUI.HideAllPokeballs();

        for (var i = 0; i < _pokeballControllers.Count; i++)
        {
            _pokeballControllers[i].ShowBallNoStars();
        }

        _daldedorCaughtThisSession = new List<Daldedor>();

        LayoutController.SetEnvironment(_activityManager.EnvironmentType);

        LabyrinthUI.AnimateCenterContainerTextIn(string.Empty);

        LabyrinthUI.AnimateLeftContainerTextIn(string.Empty);

    }

    /// <summary>
    /// Level-select path: resets, loads the chosen level and starts play at once, without the
    /// countdown that Start schedules.
    /// </summary>
    private void LoadLevel(int index)
    {
        ResetLevel();
        LayoutController.LoadNewLevel(index);
        StartGame();
    }

    private void DaldedorDied(Daldedor caughtDaldedor)
    {
        // The index passed is the count before the increment, so the first catch shows pokeball 0.
        LabyrinthUI.ShowPokeball(_daldedorCaught);
        _daldedorCaughtThisSession.Add(caughtDaldedor);

        _daldedorCaught++;

        // Place the next daldedor if we haven't caught the required number of daldedor
        if (_daldedorCaught < LabyrinthUI.PossibleCaptures)
        {
            LayoutController.PlaceDaldedor(true);
        }
        else
        {
            // Pausing keeps the remaining time fixed at the moment of the last catch, which
            // EndGame turns into the score.
            _timer.PauseTimer();
	        EndGame();
        }

    }

    private void DaldedorPlaced(Daldedor placedDaldedor)
    {
        LabyrinthUI.AnimateCenterContainerTextIn(Singleton<LocalizationManager>.Instance.GetStringForKey(placedDaldedor.NameLocalizationKey));
    }

    private void ShowUI()
    {
        LabyrinthUI.ShowUI();
    }

    private void StartCountDown()
    {
        LabyrinthUI.StartCountDown();
    }

    private void StartGame()
    {
        // The Timer component is created once and reused across levels, so its callbacks are
        // registered only once.
        if (_timer == null)
        {
            _timer = gameObject.AddComponent<Timer>();
            _timer.RegisterOnCompleteCallback(OnTimerComplete);
            _timer.RegisterOnUpdateCallback(OnTimerUpdate);
        }
        _timer.ResetTimer();
        _timer.StartTimer(GameTime);

        LayoutController.PlaceDaldedor(true);
        // The count is reset after placement, and placement fires DaldedorPlaced, not DaldedorDied,
        // so the count stays consistent.
        _daldedorCaught = 0;

        _quizActive = true;
    }

    private void AnimCamera(float time, float delay)
    {
        iTween.MoveTo(CameraHolder.gameObject, iTween.Hash("position", new Vector3(0, 14, 0.25f), "time", time, "delay", delay, "easetype", "easeInOutSine", "looktime", 0.5f));
    }

    /// <summary>
    /// Must be called before any ball is thrown, because PlaceBall and BallMoveComplete both read
    /// this block's position.
    /// </summary>
    public void SetStartBlock(GameObject startBlock)
    {
        _startBlock = startBlock;
    }

    public void BallClicked(Button buttonClicked)
    {
        // Ignores clicks outside an active round or while a thrown clone still exists.
        if (_quizActive && _currentPokeBall == null)
        {
            var pokeballController = buttonClicked.gameObject.GetComponentInChildren<PokeballController>();
            
            // BallName picks the counter. For example, with DiveBallCount 3 a click leaves 2,
            // shows 2 and throws; at 0 the incorrect sound plays and nothing is thrown. Names not
            // listed do nothing.
            switch (pokeballController.BallName)
            {
                case "DiveBall" :
                    if (_diveBallCount > 0)
                    {
                        _diveBallCount --;
                        _currentRemainingBalls = _diveBallCount;
                        UpdateBallTotals();
                        PlaceBall(pokeballController);
                    }
                    else
                    {
                        AudioNoBall();
                    }
                    break;

                case "DuskBall":
                    if (_duskBallCount > 0)
                    {
                        _duskBallCount --;
                        _currentRemainingBalls = _duskBallCount;
                        UpdateBallTotals();
                        PlaceBall(pokeballController);
                    }
                    else
                    {
                        AudioNoBall();
                    }
                    break;

                case "GreatBall":
                    if (_greatBallCount > 0)
                    {
                        _greatBallCount --;
                        _currentRemainingBalls = _greatBallCount;
                        UpdateBallTotals();
                        PlaceBall(pokeballController);
                    }
                    else
                    {
                        AudioNoBall();
                    }
                    break;

                case "UltraBall":
                    if (_ultraBallCount > 0)
                    {
                        _ultraBallCount --;
                        _currentRemainingBalls = _ultraBallCount;
                        UpdateBallTotals();
                        PlaceBall(pokeballController);
                    }
                    else
                    {
                        AudioNoBall();
                    }
                    break;
                case "PokeBall":
                    // PokeBall has no counter and is never refused; the remaining count of 1 makes
                    // its UI ball reappear after each throw.
                    _currentRemainingBalls = 1;
                    PlaceBall(pokeballController);
                    break;
            }
        }
    }

    private void AudioNoBall()
    {
        Singleton<AudioManager>.Instance.PlaySFX("activities_incorrect");
    }

    private void PlaceBall(PokeballController clickedPokeBall)
    {
        _clickedPokeBall = clickedPokeBall;
        // The clone starts with its model at zero scale and is grown through SetScale while the
        // original flies away.
        _currentPokeBall = Instantiate(clickedPokeBall);
        _currentPokeBall.transform.rotation = clickedPokeBall.transform.rotation;
        _currentPokeBall.BallModel.transform.localScale = Vector3.zero;
        _currentPokeBall.SetScale(new Vector3(1, 1, 1));
        _currentPokeBall.SetParticleRotation();
        _currentPokeBall.SetStarInShape(2f);
        _currentPokeBall.SetStarTrailShape(0.2f);
        // BallMoveComplete unsubscribes itself, so each throw handles exactly one move completion.
        clickedPokeBall.OnBallMoveComplete += BallMoveComplete;

        clickedPokeBall.HideBall();
        clickedPokeBall.MoveBall(_startBlock.transform.position);

        var ballName = Singleton<LocalizationManager>.Instance.GetStringForKey(clickedPokeBall.BallName);

        Singleton<AudioManager>.Instance.PlaySFX("ball_spawn_01");
    }

    /// <summary>
    /// Runs when the UI ball reaches the start block: it sends the UI ball back, then places the
    /// clone half a unit above the block and releases it to physics.
    /// </summary>
    private void BallMoveComplete()
    {
        _clickedPokeBall.OnBallMoveComplete -= BallMoveComplete;
        _clickedPokeBall.MoveBack();
        // When no balls of this type remain, the UI ball is not shown again and only its particles
        // are switched off.
        if(_currentRemainingBalls > 0 )
        {
            _clickedPokeBall.ShowBallNoStars();
        }else
        {
            _clickedPokeBall.ParticlesOff();
        }
        LabyrinthUI.AnimateLeftContainerTextIn(Singleton<LocalizationManager>.Instance.GetStringForKey(_currentPokeBall.BallName));
        _currentPokeBall.transform.position = new Vector3(_startBlock.transform.position.x, _startBlock.transform.position.y + 0.5f, _startBlock.transform.position.z);
        _currentPokeBall.ShowBall();
        _currentPokeBall.ColliderOn();
        // Turning kinematic off lets gravity take the clone down into the maze.
        _currentPokeBall.gameObject.GetComponent<Rigidbody>().isKinematic = false;
        _currentPokeBall.PlayPokeballDust();
        Singleton<AudioManager>.Instance.PlaySFX("activities_correct");
    }

    private void UpdateBallTotals()
    {
        DuskBallsText.text = _duskBallCount.ToString();
        DiveBallsText.text = _diveBallCount.ToString();
        GreatBallsText.text = _greatBallCount.ToString();
        UltraBallsText.text = _ultraBallCount.ToString();
    }

    private void RemoveBackgroundAudio()
    {
        // A background audio object is created if none exists, so the volume call always has a
        // target; its volume is then set to zero.
        var bgAudio = BGAudio.Instance;

        if (bgAudio == null)
        {
            bgAudio = BGAudio.CreateBGAudio();
        }

        bgAudio.SetVolume(0.0f, 0.2f);
    }

    #region TIMER_CALLBACKS
    private void OnTimerUpdate(float percentComplete)
    {
        LabyrinthUI.UpdateTimerValue(_timer);
    }

    /// <summary>
    /// Time-out path: because the timer has finished, EndGame records the losing branch unless the
    /// last catch arrived first.
    /// </summary>
    private void OnTimerComplete()
    {
        RemoveBackgroundAudio();
        Singleton<AudioManager>.Instance.PlaySFX("FinishGame2");
        EndGame();
    }
    #endregion TIMER_CALLBACKS




    /// <summary>
    /// Scores the round, plays the win or time-up sound, stores the score and caught Daldedor, and
    /// moves to the next scene state 3 seconds later.
    /// </summary>
    private void EndGame()
    {
        _quizActive = false;

        //Convert time left into the score value
        var score = _timer.CurrentTime + 1;
        
        // Example: with 12.3 s left the score is 13.3; with 44.5 s left, 45.5 is capped to
        // GameTime, which is 45 by default.
        _sceneManager.Score = (score > GameTime) ? GameTime : score;

        RemoveBackgroundAudio();

        // On a win, the high-score check runs before the score is added. On time-up, GameTime is
        // stored instead of the remaining time, and the round is never marked as a high score.
        if (_daldedorCaught == LabyrinthUI.PossibleCaptures)
        {
            Singleton<AudioManager>.Instance.PlaySFX("FinishGame_Win");
            _sceneManager.IsHighScore = _quizStateManager.IsHighScoreTimed(_sceneManager.Score, _sceneManager.QuizName);
            _quizStateManager.AddQuizScore(_sceneManager.QuizName, _sceneManager.Score);
            LabyrinthUI.ShowGameOver(true);
        }
        else
        {
            Singleton<AudioManager>.Instance.PlaySFX("FinishGame_TimesUp");
            _sceneManager.IsHighScore = false;
            _quizStateManager.AddQuizScore(_sceneManager.QuizName, GameTime);
            LabyrinthUI.ShowGameOver(false);
        }

        if (_daldedorCaughtThisSession.Count > 0)
        {
            foreach (var daldedor in _daldedorCaughtThisSession)
            {
                // Catches already in the scene manager's list are skipped, so repeated rounds add
                // no duplicates.
                if (!_sceneManager.Daldedor.Contains(daldedor))
                {
                    _sceneManager.Daldedor.Add(daldedor);
                }
            }
        }

        Invoke("NextSceneState", 3);
    }

    private void NextSceneState()
    {
        // The scene advances only when an ActivityScene sits on this same object.
        var activityScene = GetComponent <ActivityScene>();
        if (activityScene != null)
        {
            ActivityManager.Instance.OnSceneComplete(activityScene);
        }
    }

    void OnDestroy()
    {
        // Stops tweens on this object and its children, then collects garbage and unloads unused
        // assets.
        iTween.Stop(gameObject, true);

        GC.Collect();
        Resources.UnloadUnusedAssets();     
    }
}
