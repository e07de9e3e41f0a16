/*
 * Runs a timed throwing game where targets move along rails and must be hit until MaxTargets are
 * captured or 90 seconds pass. Start tweens the camera and grass into view, builds the first
 * targets through Initialize and SpawnTarget, and schedules StartCountDown at 1.5 seconds and
 * StartGame at 5.7 seconds. Update moves targets only after StartGame sets _playing and clears
 * _starting. TargetHit, reachable from the ball through its CaptureManager field, lowers target
 * weight, spawns replacements and calls EndGame on the final capture; the game timer also calls
 * EndGame. EndGame saves caught entries and the score, then OnContinue hands the scene back to the
 * ActivityManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PokeCaptureManager : MonoBehaviour
{
	public GameObject[] TargetRails;
	/// <summary>
	/// Number of targets spawned at start; Initialize splits them across TargetRails.
	/// </summary>
	public int Targets;
	/// <summary>
	/// Captures needed to win, and also the total number of targets ever spawned, because
	/// replacements stop once hits plus Targets would exceed it.
	/// </summary>
	public int MaxTargets;
	public GameObject GrassFront;
	public GameObject GrassBack;
	public GameObject Camera;
	public UITexture UIGameOverTexture;
	public UITexture UISuccessTexture;
	public UILabel UICurrentTimeLabel;
	public UILabel UILiveCurrentTimeLabel;
	public UILabel UIBestTimeLabel;
	public UILabel UILiveBestTimeLabel;
	/// <summary>
	/// One sprite per capture, indexed up to _currentHits - 1 in TargetHit, so it needs at least
	/// MaxTargets entries.
	/// </summary>
	public UISprite[] UIPokeBalls;
	public UISprite PokeBallWeight2;
	public UISprite PokeBallWeight3;
	public UIProgressBar GameProgressBar;
    public List<GameObject> CountdownItems;

	/// <summary>
	/// Matched by index to SpawnTarget calls: the index passed to SpawnTarget selects the entry the
	/// target represents.
	/// </summary>
	private List<Daldedor> _targetDaldedor;
	/// <summary>
	/// Created on the first capture, so it stays null if nothing is caught.
	/// </summary>
	private List<Daldedor> _daldedorCaughtThisSession;
	private int _currentHits;
	/// <summary>
	/// True until StartGame; Update does nothing while it is set.
	/// </summary>
	private bool _starting = true;
	/// <summary>
	/// Counts down from 3 and doubles as the index of the visible CountdownItems entry.
	/// </summary>
	private int _countDown;
	private Timer _gameTimer;
    private Timer _countdownTimer;
	private bool _playing;
	/// <summary>
	/// Keeps AnimFlashingTimer rescheduling itself; EndGame clears it.
	/// </summary>
	private bool _quizActive = true;
	/// <summary>
	/// Game-timer time of the last accepted hit; TargetHit ignores hits less than 0.5 seconds
	/// later.
	/// </summary>
	private float _lastHitTime;
	/// <summary>
	/// Time limit in seconds, and the score recorded when the player runs out of time.
	/// </summary>
	private const float _gameTime = 90f;
	private DaldedorData.DaldedorEnvironment _currentEnvironment;
	/// <summary>
	/// Effects spawned when an ultra ball is chosen, kept so BallReset can destroy them.
	/// </summary>
	private GameObject[] ultraEffects;
	private bool _isTimerFlashing;
	private ActivityManager _activityManager;

	[SerializeField] private DaldedorTarget _daldedorTargetPrefab;
	[SerializeField] private PokeBall _pokeballPrefab;
	private PokeBall _pokeBall;
	[SerializeField] private GameObject _pokeballStartingPosition;
	[SerializeField] private GameObject _pokeballLaunchingPosition;
	/// <summary>
	/// Every stroke texture SpawnTarget loads, so OnDestroy can unload each one.
	/// </summary>
	private List<UnityEngine.Object> _loadedResources;

	private void Awake()
	{
		#region Can't fix these references, they come from Unity hierarchy
		// Check if the prefabs are not assigned
		_loadedResources = null;
		// An early return here leaves _pokeBall null, and Start and Initialize go on to use it.
		if (_daldedorTargetPrefab == null || _pokeballPrefab == null)
		{
			Debug.LogError("[PokeCaptureManager] daldedorTarget or pokeball prefab is null", this);
			return;
		}

		if (_pokeballStartingPosition == null || _pokeballLaunchingPosition == null)
		{
			Debug.LogError("[PokeCaptureManager] pokeball starting or launching position is null", this);
			return;
		}
		#endregion

		// Instantiating and Setting up the pokeBall
		_pokeBall = Instantiate(_pokeballPrefab);
		if (_pokeBall != null)
		{
			// Parenting the ball to the camera makes it travel with the camera tween that Start
			// runs.
			_pokeBall.transform.parent = Camera.transform;
			// Setting the world position after the parent is assigned puts the ball at the
			// starting marker no matter where the camera is.
			_pokeBall.transform.position = _pokeballStartingPosition.transform.position;
			_pokeBall.transform.forward = _pokeballStartingPosition.transform.forward;
			_pokeBall.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		}
		else
		{
			// Handle the case where the pokeball instantiation is null
			Debug.LogError("[PokeCaptureManager] Failed to load pokeball", this);
		}
	}

	// Use this for initialization
	void Start()
	{
		_isTimerFlashing = false;
		// Capture sprites stay hidden until TargetHit reveals one per capture.
		for (int x = 0; x < UIPokeBalls.Length; x++)
		{
			UIPokeBalls[x].alpha = 0f;
		}

		_activityManager = ActivityManager.Instance;
		SceneStateManager.Instance.ResetState();
		// This name is the key for the best time shown below and for the scores EndGame saves, so
		// each environment keeps its own records.
		SceneStateManager.Instance.QuizName = "PokeCapture" + _activityManager.EnvironmentType.ToString();
		DaldedorQuizData.Instance.Reset();
		UICurrentTimeLabel.text = LocalizationManager.Instance.GetStringForKey("dictionaryCurrentTime");
		UIBestTimeLabel.text = LocalizationManager.Instance.GetStringForKey("dictionaryBestTime");
		UILiveBestTimeLabel.text = UnitConversion.SecondsToMinutes(QuizStateManager.Instance.GetHighestScoreTimed(SceneStateManager.Instance.QuizName));

		// Animating the camera and environment to start the game
		iTween.MoveAdd(Camera,
			iTween.Hash(
				"amount", new Vector3(0, 0, 7f),
				"time", 4f,
				"delay", 0.5f,
				"easetype", "easeInOutCubic",
				"oncomplete", "MovePokeBallToLaunch",
				"oncompletetarget", gameObject
			)
		);

		// The camera tween above calls MovePokeBallToLaunch by name about 4.5 seconds in. Both
		// grass layers rise 2 units over 2 seconds, starting 1 and 1.5 seconds in.
		iTween.MoveAdd(GrassBack,
			iTween.Hash(
				"amount", new Vector3(0, 2f, 0),
				"time", 2f,
				"delay", 1f
			)
		);

		iTween.MoveAdd(GrassFront,
			iTween.Hash(
				"amount", new Vector3(0, 2f, 0),
				"time", 2f,
				"delay", 1.5f
			)
		);

        // Runs in the same frame as the tweens, so every starting target exists, inactive, before
        // play begins.
        Initialize();
		NavUIController.Instance.SetRequireModalBool(true);
		// The countdown shows 3, 2, 1 and GO at one-second steps from about 1.5 seconds, and GO is
		// hidden near 5.5 seconds, so StartGame at 5.7 seconds begins play just after it.
		Invoke("StartCountDown", 1.5f);
		Invoke("StartGame", 5.7f);
    }

	// Move pokeball animation
	private void MovePokeBallToLaunch()
	{
		// Called as the camera tween's oncomplete, so the camera has stopped when the ball moves
		// to its launching marker.
		iTween.MoveTo(_pokeBall.gameObject, iTween.Hash("position", _pokeballLaunchingPosition.transform.position, "time", 1f, "easetype", "easeOutBack"));
	}
	
	void Initialize()
	{
		// This list is shared: SpawnTarget adds to it, Update moves its entries and TargetHit
		// removes captured ones.
		_pokeBall.Targets = new List<DaldedorTarget>();
		_pokeBall.CaptureManager = this;

		DaldedorData.DaldedorEnvironment currentEnvironment;
		// Maps the activity's environment onto the data environment, falling back to Grass for
		// unknown values or a missing manager.
		if (_activityManager != null)
		{
			switch (_activityManager.EnvironmentType)
			{
				case ActivityManager.GameEnvironmentType.Grass:
					currentEnvironment = DaldedorData.DaldedorEnvironment.Grass;
					break;
				case ActivityManager.GameEnvironmentType.Rock:
					currentEnvironment = DaldedorData.DaldedorEnvironment.Rock;
					break;
				case ActivityManager.GameEnvironmentType.Water:
					currentEnvironment = DaldedorData.DaldedorEnvironment.Water;
					break;
				default:
					currentEnvironment = DaldedorData.DaldedorEnvironment.Grass;
					Debug.LogWarning("[DaldedorCaptureManager] Unknown Environment type '" + _activityManager.EnvironmentType + "'. Defaulting to Grass landscape", this);
					break;
			}
		}
		else
		{
			currentEnvironment = DaldedorData.DaldedorEnvironment.Grass;
			Debug.LogWarning("[PokeCaptureManager] Activity Manager Is not initialized, can't query environment type. Defaulting to Grass landscape", this);
		}
		_currentEnvironment = currentEnvironment;
		// SpawnTarget indexes this list from 0 to Targets - 1, so it has to return at least
		// Targets entries.
		_targetDaldedor = DaldedorQuizData.Instance.GetRandomDaldedor(Targets, _currentEnvironment);

		// The division rounds up and the total check stops at Targets, so a remainder goes to the
		// first rails. For example, 7 targets on 3 rails spawns 3, 3 and 1. An empty TargetRails
		// array throws here.
		int perRail = (Targets + TargetRails.Length - 1) / TargetRails.Length;
		int total = 0;
		for (int i = 0; i < TargetRails.Length; i++)
		{
			for (int j = 0; j < perRail; j++)
			{
				if (total < Targets)
				{
					// total++ passes the current count as the index, then advances it, so indices
					// run 0, 1, 2 across all rails.
					SpawnTarget(TargetRails[i], total++, perRail, false);
				}
			}
		}

		_currentHits = 0;
	}

	void Update()
	{	
		// Targets freeze while paused (timeScale 0), before StartGame and after EndGame.
		if (_playing == false || _starting == true || Time.timeScale == 0)
		{
			return;
		}

		foreach (DaldedorTarget daldedorObject in _pokeBall.Targets)
		{
			// Delay counts Update calls, not seconds: a target stays hidden and in place for that
			// many frames.
			if (daldedorObject.Delay > 0)
			{
				daldedorObject.gameObject.SetActive(false);
				daldedorObject.Delay--;
			} else {
				daldedorObject.gameObject.SetActive(true);
				// Horizontal speed is Speed × direction × 30 units per second; for example, Speed
				// 0.02 moves 0.6 units per second. Vertical speed is BobAmount.y × 30 in the same
				// way.
				daldedorObject.transform.position = new Vector3(daldedorObject.transform.position.x + (daldedorObject.Speed * daldedorObject.MoveDirecton.x * 30f * Time.deltaTime), daldedorObject.transform.position.y + daldedorObject.BobAmount.y * 30 * Time.deltaTime, daldedorObject.transform.position.z);
				// Rail edges are the rail's x position plus or minus half its renderer's width.
				float railThreshRight = daldedorObject.Rails.transform.position.x + daldedorObject.Rails.GetComponent<Renderer>().bounds.size.x / 2;
				float railThreshLeft = daldedorObject.Rails.transform.position.x - daldedorObject.Rails.GetComponent<Renderer>().bounds.size.x / 2;
				
				// Crossing an edge forces the direction back toward the rail, so targets bounce
				// between the edges.
				if (daldedorObject.transform.position.x > railThreshRight)
				{
					daldedorObject.MoveDirecton = new Vector3(-1, 0f, 0f);
				} else if (daldedorObject.transform.position.x < railThreshLeft)
				{
					daldedorObject.MoveDirecton = new Vector3(1, 0f, 0f);
				} else if (_gameTimer.CurrentTime > 5 && UnityEngine.Random.Range(0, 500) == 15)			
				{
					// Random reversals start after 5 seconds, with a 1 in 500 chance per frame.
					// The margins subtract a quarter of each edge's coordinate. For example, edges
					// at 4 and -4 allow a reversal only for x between -5 and 3.
					if (daldedorObject.transform.position.x < railThreshRight - (railThreshRight / 4))
					{
						if (daldedorObject.transform.position.x > railThreshLeft + (railThreshLeft / 4))
						{
							daldedorObject.MoveDirecton = new Vector3(-daldedorObject.MoveDirecton.x, daldedorObject.MoveDirecton.y, daldedorObject.MoveDirecton.z);
						}		
					}			
				}

				// Bobbing toggles with a 1 in 500 chance per frame; turning it off zeroes
				// BobAmount so the target stops drifting vertically.
				if (UnityEngine.Random.Range(0, 500) == 15)
				{
					daldedorObject.Bobbing = daldedorObject.Bobbing ? false : true;
					if (daldedorObject.Bobbing == false)
					{
						daldedorObject.BobAmount.y = 0;
					}
				}

				// BobAmount.y changes by 0.005 per frame and turns around once past ±0.04. From 0
				// it takes 9 steps up to 0.045, then 18 steps down to -0.045.
				if (daldedorObject.Bobbing && daldedorObject.BobUp)
				{
					daldedorObject.BobAmount.y += 0.005f;
					daldedorObject.BobUp = (daldedorObject.BobAmount.y > 0.04f) ? false : daldedorObject.BobUp;
				} else if (daldedorObject.Bobbing)
				{
					daldedorObject.BobAmount.y -= 0.005f;
					daldedorObject.BobUp = (daldedorObject.BobAmount.y < -0.04f) ? true : daldedorObject.BobUp;
				}
			}		
		}

		// Runs only while playing, so the live timer and progress bar stop when EndGame runs.
		UpdateTimerValue();
	}

	private void SpawnTarget(GameObject rails, int index, int count, bool spawnImmediately)
	{
		// Load the daldedor target stroke texture and save it until the component is destroyed
		if (_loadedResources == null)
		{
			_loadedResources = new List<UnityEngine.Object>();
		}
		// The index must be valid in _targetDaldedor. Each loaded texture is kept so that
		// OnDestroy can unload it.
		var textureStroke = UnityEngine.Resources.Load<Texture2D>(_targetDaldedor[index].TexturePathForType(Daldedor.TextureType.Stroke));
		_loadedResources.Add(textureStroke);
		
		DaldedorTarget daldedorTarget = Instantiate(_daldedorTargetPrefab);
		if (daldedorTarget != null)
		{
			// The material gets the stroke texture of the entry this index selects.
			daldedorTarget.DaldedorRenderer.material.SetTexture("_MainTex", textureStroke);
			// Kept inactive until Update has counted its Delay down to zero.
			daldedorTarget.gameObject.SetActive(false);
			daldedorTarget.transform.parent = gameObject.transform;
			// Even indices start at the rail's left edge moving right. Odd indices start at the
			// right edge moving left and sit 0.3 units lower in z, so neighbouring targets don't
			// overlap.
			float horizontalRandomizer = index % 2 == 0 ? -(rails.GetComponent<Renderer>().bounds.size.x / 2) : (rails.GetComponent<Renderer>().bounds.size.x / 2);
			float depthRandomizer = index % 2 == 0 ? 0 : 0.3f;
			daldedorTarget.transform.position = new Vector3(  rails.transform.position.x + horizontalRandomizer, rails.transform.position.y + 0.3f, rails.transform.position.z - depthRandomizer);
			daldedorTarget.Speed = UnityEngine.Random.Range(0.015f, 0.035f);
			daldedorTarget.BobAmount = Vector3.zero;
			daldedorTarget.BobUp = true;
			daldedorTarget.Rails = rails;
			daldedorTarget.Bobbing = UnityEngine.Random.Range(0, 2) == 0 ? true : false;
			daldedorTarget.MoveDirecton = (index % 2 == 0) ? new Vector3(1, 0f, 0f) : new Vector3(-1, 0f, 0f);
			// The first target and replacements appear after 50 frames. The others wait between 0
			// and 499 frames, because integer Random.Range excludes its maximum.
			daldedorTarget.Delay = (index == 0 || spawnImmediately == true) ? 50 : UnityEngine.Random.Range(0, 500);
			// Weight 3 takes three hits from a weight-1 ball or one hit from a weight-3 ultra
			// ball.
			daldedorTarget.SetWeight(3);
			daldedorTarget.Daldedor = _targetDaldedor[index];

			_pokeBall.Targets.Add(daldedorTarget);
		}
	}

	public void TargetHit(DaldedorTarget target)
	{
		// Hits after EndGame, or within half a second of the last accepted hit, are ignored and
		// the ball is not reset.
		if (!_playing || _gameTimer.CurrentTime - _lastHitTime < 0.5f)
		{
			return;
		}

		// Kept before the weight resets to 1 below; it picks the sound when the target survives.
		int ballWeight = _pokeBall.Weight;
		// For example, a weight-3 target hit by a weight-2 ball drops to weight 1.
		target.SetWeight(target._weight - _pokeBall.Weight);
		// Every surviving hit makes the target move faster.
		target.Speed += 0.01f;
		_pokeBall.Weight = 1;
		_lastHitTime = _gameTimer.CurrentTime;
		if (target._weight <= 0)
		{
			Daldedor daldedor = target.Daldedor;
			if (_daldedorCaughtThisSession == null)
			{
				_daldedorCaughtThisSession = new List<Daldedor>();
			}
			_daldedorCaughtThisSession.Add(daldedor);
				
			
			_pokeBall.Targets.Remove(target);

			// Handle the case where the removed target's daldedor wasn't on the target daldedor list to begin with
			_targetDaldedor.Remove(target.Daldedor);
			
			// Spawn a new target if there are still daldedor that have to be captured
			if (++_currentHits + Targets <= MaxTargets)
			{
				Daldedor addedDaldedor = DaldedorQuizData.Instance.GetRandomDaldedor(_currentEnvironment);
				_targetDaldedor.Add(addedDaldedor);
				// The count argument is unused by SpawnTarget. If the same daldedor is already
				// listed, IndexOf returns the earlier entry.
				SpawnTarget(target.Rails, _targetDaldedor.IndexOf(addedDaldedor), 0, true);
			}

			// Sprites 0 to _currentHits - 1 are checked, but only the one still transparent gets
			// the pop-in tween, so each capture animates one new sprite.
			for (int x = 0; x < _currentHits; x++)
			{
				if (UIPokeBalls[x].alpha < 1f)
				{
					UIPokeBalls[x].alpha = 1f;
					UIPokeBalls[x].transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
					iTween.ScaleTo(UIPokeBalls[x].gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.4f, "easeType", "easeOutBack"));
				}
			}
			
			EffectUtil.ApplyEffects(new string[] { "fx_hitBasic_BLUE" }, target.gameObject, target.gameObject, 1, new Vector3(0, 1.5f, 0));
			iTween.RotateBy(target.gameObject, iTween.Hash("amount", new Vector3(0.4f, 0, 0), "time", 0.8f, "easeType", "easeOutSine"));
			// The delay lets the effect and rotation play; the target has already left the shared
			// list, so Update no longer moves it.
			Destroy(target.gameObject, 1f);
			AudioManager.Instance.PlaySFX("balls_ultra_hit");
			if (_currentHits == MaxTargets)
			{
				EndGame();
			}
		} else {
			// A surviving target stops its current tweens before the punch, so the two rotations
			// don't combine.
			iTween.Stop(target.gameObject, true);
			iTween.PunchRotation(target.gameObject, new Vector3(50, 0, 0), 1.2f);
			EffectUtil.ApplyEffects(new string[] { "fx_hitBasic_WHITE" }, target.gameObject, target.gameObject, 1, new Vector3(0, 1.5f, 0));
			if (ballWeight > 1)			
			{
				AudioManager.Instance.PlaySFX("activities_correct");
			} else {
				AudioManager.Instance.PlaySFX("global_modal_confirm");
			}
		}

		// Every accepted hit resets the ball, whether or not the target was captured.
		_pokeBall.ResetBall();
	}

	// Start the game
	private void StartGame()
	{
		// These two flags let Update move targets and TargetHit accept hits.
		_playing = true;
		_starting = false;
		_pokeBall.Initialize();
		_pokeBall.LaunchingPosition = _pokeballLaunchingPosition.transform.position;
		_pokeBall.StartingPosition = _pokeballStartingPosition.transform.position;
		_pokeBall.StartingRotation = _pokeballStartingPosition.transform.rotation;
		_pokeBall.Enabled = true;
		// EndGame runs when this 90-second timer completes; a win can reach EndGame sooner through
		// TargetHit.
		_gameTimer = gameObject.AddComponent<Timer>();
		_gameTimer.RegisterOnCompleteCallback(EndGame);
		_gameTimer.StartTimer(_gameTime);
	}

	private void RemoveBackgroundAudio()
	{
		// Creates the background audio if none exists, so the volume change always has an instance
		// to act on.
		BGAudio bgAudio = BGAudio.Instance;
		if (bgAudio == null)
			bgAudio = BGAudio.CreateBGAudio();
		bgAudio.SetVolume(0, 0.2f);
	}
	
	private void EndGame()
	{
		// Handle case where EndGame is called by timer before anything had been done to start the game
		if (!_playing) {
			return;
		}

		// Stop all game activity
		_quizActive = false;
		// Clearing _playing also makes any later EndGame call return at once, so a win followed by
		// the timer's callback is scored only once.
		_playing = false;
		_pokeBall.Enabled = false;
		SceneStateManager stateManager = SceneStateManager.Instance;

		RemoveBackgroundAudio();

		// An entry already in the scene state is not added again, even if caught more than once.
		if (_daldedorCaughtThisSession != null)
		{
			foreach (Daldedor daldedor in _daldedorCaughtThisSession)
			{
				if (!SceneStateManager.Instance.Daldedor.Contains(daldedor))
				{
					SceneStateManager.Instance.Daldedor.Add(daldedor);
				}
			}
		}

		// Display the right texture
        // if player captured all daldedors show success texture otherwise show game over texture

		if (UIGameOverTexture != null)
		{
			// Success is catching MaxTargets, as for the score below.
			var feedbackTexture = _currentHits == MaxTargets ? UISuccessTexture : UIGameOverTexture;
			feedbackTexture.mainTexture = _currentHits == MaxTargets ? LocalizationManager.Instance.GetTextureForKey("quiz_youdidit") : LocalizationManager.Instance.GetTextureForKey("quiz_gameover");
			feedbackTexture.gameObject.SetActive(true);
			iTween.ScaleFrom(feedbackTexture.gameObject, iTween.Hash("scale", new Vector3(0, 0, 0), "time", 0.4f, "easeType", "easeOutBack"));
		}

		// Set game score to either completion time or max time
		float elapsedTime = _gameTimer.CurrentTime + 1;
		stateManager.Score = elapsedTime > _gameTime ? _gameTime : elapsedTime;
		
		// Process SFX and save score
		if (_currentHits == MaxTargets)
		{
			AudioManager.Instance.PlaySFX("FinishGame_Win");
			// A win saves the uncapped elapsed time; a loss below saves the full 90 seconds.
			stateManager.IsHighScore = QuizStateManager.Instance.IsHighScoreTimed(elapsedTime, stateManager.QuizName);
			QuizStateManager.Instance.AddQuizScore(stateManager.QuizName, elapsedTime);
		}
		else
		{
			AudioManager.Instance.PlaySFX("FinishGame_TimesUp");
			stateManager.IsHighScore = false;
			QuizStateManager.Instance.AddQuizScore(stateManager.QuizName, _gameTime);
		}

		_gameTimer.ResetTimer();

		// Leaves the result on screen for three seconds before the scene completes.
		Invoke("OnContinue", 3f);
	}

	public void OnContinue()
	{
		// Stops tweens on this object and its children before control passes to the
		// ActivityManager.
		iTween.Stop(gameObject, true);
		_activityManager.OnSceneComplete(gameObject.GetComponent<ActivityScene>());
	}

	/// <summary>
	/// CountdownItems holds the GO texture at index 0 and sprites at 1 to 3; index 3 is shown
	/// first. Every item except the last is shrunk to zero at once, and OnCountDownTimerComplete
	/// scales each in as it appears.
	/// </summary>
	private void StartCountDown() {
        // Start by setting all of the texture and sprite for the count down to false
        for (var i = 0; i < CountdownItems.Count - 1; i++)
		{
			iTween.ScaleTo(CountdownItems[i].gameObject, iTween.Hash("scale", new Vector3(0, 0, 0), "time", 0));
		}

		// Hidden by deactivating, not by scale: EndGame scales it in from zero to its own size.
		UIGameOverTexture.gameObject.SetActive(false);

        CountdownItems[0].GetComponent<UITexture>().enabled = false; 
		CountdownItems[1].GetComponent<UISprite>().enabled = false;
		CountdownItems[2].GetComponent<UISprite>().enabled = false;
        CountdownItems[3].GetComponent<UISprite>().enabled = true;
        // Adds a timer that is set to one second and calls the method OnCountDownTimerComplete when timer is finished.
        _countdownTimer = gameObject.AddComponent<Timer>();
        _countdownTimer.RegisterOnCompleteCallback(OnCountDownTimerComplete);
        // Starts at 3 to match the CountdownItems[3] sprite enabled above.
        _countDown = 3;
        _countdownTimer.StartTimer(1f);

        // Play countdown SFX
        AudioManager.Instance.PlaySFX("activities_countdownAdvance");
	}

	// Update the timer to keep track of each second so the level has a time limit
	void UpdateTimerValue()
	{
		// Uses the same +1 as EndGame, so the label and the recorded score agree.
		UILiveCurrentTimeLabel.text = UnitConversion.SecondsToMinutes(_gameTimer.CurrentTime + 1);
		GameProgressBar.value = _gameTimer.PercentComplete();

		// The flag makes the warning sound and the flashing coroutine start only once.
		if (GameProgressBar.value > 0.85f && !_isTimerFlashing)
		{
			AudioManager.Instance.PlaySFX("activities_redZone");
			_isTimerFlashing = true;
			StartCoroutine(AnimFlashingTimer("light"));
		}
	}

	IEnumerator AnimFlashingTimer(string colorType)
	{
		// Alternates the bar between red and light red every 0.75 seconds by restarting itself
		// with the other colour.
		yield return new WaitForSeconds(0.75f);
		string newColorType = "light";
		UISprite _bar = GameProgressBar.GetComponent<UISprite>();
		if (colorType == "light")
		{
			_bar.color = new Color(1f, 0f, 0f);
			newColorType = "dark";
		} else {
			_bar.color = new Color(1, 0.4f, 0.4f);
		}

		if (_quizActive)
		{
			StartCoroutine(AnimFlashingTimer(newColorType));
		} else {
			// Once EndGame clears _quizActive, the chain ends with the bar left solid red.
			_bar.color = new Color(1f, 0f, 0f);
		}
	}

	private void OnCountDownTimerComplete()
	{
		// Each tick hides the item shown one step before. At 2 and 1 it shows that sprite. At 0 it
		// shows the GO texture and restarts the timer once more. At -1 it only hides GO.
		if (--_countDown >= 0)
		{
			CountdownItems[_countDown + 1].GetComponent<UISprite>().enabled = false;
			if(_countDown != 0)
            {
				CountdownItems[_countDown].GetComponent<UISprite>().enabled = true;
			}
            else
            {
                CountdownItems[_countDown].GetComponent<UITexture>().mainTexture = LocalizationManager.Instance.GetTextureForKey("quiz_go");
                CountdownItems[_countDown].GetComponent<UITexture>().enabled = true;
            }
			
			iTween.ScaleTo(CountdownItems[_countDown].gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.3f, "easeType", "easeOutBack"));

			// Start a new timer for the next countdown value
			_countdownTimer.StartTimer(_countDown == 0 ? 1f : 1f);
		}
		else
		{
            // Reached when _countDown is -1, so this hides the GO texture at index 0.
            CountdownItems[_countDown + 1].GetComponent<UITexture>().enabled = false;
		}

        // Play countdown SFX
        if (_countDown > 0) {
            AudioManager.Instance.PlaySFX("activities_countdownAdvance");
        } else if (_countDown == 0) {
            AudioManager.Instance.PlaySFX("activities_countdownComplete");
        }
    }

	// Set the Ultraball
	public void EnableUltraBall1()
	{
		// The weight can't change once the ball is thrown.
		if (_pokeBall.IsThrown) {
			return;
		}

		// Each ultra button works only while its sprite is enabled, the ball is unthrown, and the
		// ball is at weight 1. The first button sets weight 2, the second weight 3.
		if (PokeBallWeight2.enabled == true && _pokeBall.Weight == 1)
		{
			AudioManager.Instance.PlaySFX("balls_ultra_select");
			_pokeBall.Weight = 2;
			_pokeBall.SetColor(_pokeBall.Weight);
			// Stored so BallReset can destroy these effects later.
			ultraEffects = EffectUtil.ApplyEffects(new string[] { "fx_SPAWN_ULTRABALL" }, _pokeBall.gameObject, _pokeBall.gameObject, 0.2f);
			iTween.ScaleTo(PokeBallWeight2.gameObject, iTween.Hash("scale", new Vector3(0, 0, 0), "time", 0.5f, "easeType", "easeInBack"));
		}
	}

	public void EnableUltraBall2()
	{
		if (_pokeBall.IsThrown) {
			return;
		}

		// Same checks as EnableUltraBall1, but this button sets weight 3, enough to capture a
		// fresh target in one hit.
		if (PokeBallWeight3.enabled == true && _pokeBall.Weight == 1)
		{
			AudioManager.Instance.PlaySFX("balls_ultra_select");
			_pokeBall.Weight = 3;
			_pokeBall.SetColor(_pokeBall.Weight);
			ultraEffects = EffectUtil.ApplyEffects(new string[] { "fx_SPAWN_ULTRABALL" }, _pokeBall.gameObject, _pokeBall.gameObject, 0.2f);
			iTween.ScaleTo(PokeBallWeight3.gameObject, iTween.Hash("scale", new Vector3(0, 0, 0), "time", 0.5f, "easeType", "easeInBack"));
		}
	}

	public void BallReset()
	{
		// Nothing to do if no ultra ball was chosen; setting the field to null afterwards makes
		// later calls return here as well.
		if (ultraEffects == null)
		{
			return;
		}

		for (int i = 0; i < ultraEffects.Length; i++)
		{
			Destroy(ultraEffects[i]);
		}

		ultraEffects = null;
	}
	
	void OnDestroy()
	{
		// Unload targets
		if (_loadedResources != null) {
			// Walking backwards lets each texture be unloaded and removed from the list without
			// shifting the indices still to visit.
			for (int i = _loadedResources.Count - 1; i >= 0; i--) {
				UnityEngine.Resources.UnloadAsset(_loadedResources[i]);
				_loadedResources.RemoveAt(i);
			}
			_loadedResources = null;
		}

		// Unload unused resources. Should clean everything by this point
		UnityEngine.Resources.UnloadUnusedAssets();
	}
}
