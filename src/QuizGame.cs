/*
 * Runs a timed multiple-choice quiz in which a blurred silhouette is shown and the player picks
 * the matching answer from a row of buttons. Enabling the component flies or snaps the camera into
 * place, then StartQuiz runs a one-second countdown chain whose last step starts the main timer
 * and calls NewQuiz. NewQuiz loads answer textures and labels and sharpens the silhouette through
 * shader lerps, and ShowBtns scales the buttons in. A press scores the answer, reveals the
 * silhouette and queues the next question through StartNewQuiz. When the main timer completes,
 * OnTimerComplete stops every coroutine, shows game over, records the score and hands off to the
 * score screen after three seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuizGame : MonoBehaviour
{
	#region exposed to editor
	[SerializeField] private Camera _3dCam;
	[SerializeField] private MeshRenderer _daldedorRenderer;
	/// <summary>
	/// Length of the main quiz timer in seconds; Awake only logs an error for zero or negative
	/// values and carries on.
	/// </summary>
	[SerializeField] private float _quizTime = 30f;
	/// <summary>
	/// Seconds over which each new silhouette's blur spread sharpens from 0.05 to 0.01.
	/// </summary>
	[SerializeField] private float _revealTime = 4f;
	[SerializeField] private UIProgressBar _progressBar;
	/// <summary>
	/// Sprite taken from the progress bar in Awake and recolored by AnimFlashingTimer once the
	/// timer enters the red zone.
	/// </summary>
	private UISprite _bar;
	[SerializeField] private UILabel _correctScoreLabel;
	[SerializeField] private UILabel _incorrectScoreLabel;
	[SerializeField] private List<UILabel> _buttonLabels;
	[SerializeField] public List<UIButton> _buttons;
	[SerializeField] public List<UITexture> _buttonTextures;
	[SerializeField] private UIWidget _gameOverSprite;
	[SerializeField] private UITexture _gameOverTexture;
	[SerializeField] private UISprite _correctCheckSprite;
	[SerializeField] private UISprite _incorrectXSprite;
	[SerializeField] private Transform[] _introPath;
	[SerializeField] private Transform _cameraLookPoint;
	[SerializeField] private Transform _tentCenter;
	[SerializeField] private Transform _buttonHolder;
	[SerializeField] public List<UISprite> _countdownItems;
	[SerializeField] private UITexture _goTexture;
	/// <summary>
	/// Number of answers requested per question and of button slots filled, so the label and
	/// texture lists and the generated answers must each have at least this many entries.
	/// </summary>
	[SerializeField] private int _buttonCount = 3;
	[SerializeField] private UIWidget _innerTimerContainer;
	#endregion

	#region private members

	private bool _quizActive = false;
	private int _correctAnswerIndex = -1;		// The correct answer index after the buttons have been randomized
	/// <summary>
	/// Countdown step, set to 2 in StartQuiz and stepped down to -2 by OnCountDownTimerComplete.
	/// </summary>
	private int _countDown = 0;

	// Shadow value constants
	private const string _blurFXParam = "_BlurSpread";
	const string _blurColorIntensity = "_ColorScale";
	const string _blurAlpha = "_AlphaScale";
	private string _gameOverTextureStr = "quiz_gameover";
	private TimerPrecise _timer;
	private TimerPrecise _countdownTimer;
	private TimerPrecise _gameoverTimer;
	private Vector3 _startingTimerPos;
	private List<QuizAnswerData> _answers;
	private int _incorrectScore;
	private SceneStateManager _stateManager;
	private QuizData _quizData;
	/// <summary>
	/// Set on the first timer update past 0.8 so the red-zone sound and flash loop start once per
	/// game.
	/// </summary>
	private bool _isTimerFlashing;

	#endregion

	// To maintain consistency between Unity 2.0
	// to 5.3 the object used to hold a shadows 
	// lerp values needs to changed into a class
	// allowing for its use in a StartCoroutine.
	public class ShadowLerpValues
	{
		public ShadowLerpValues() { }
		public ShadowLerpValues(float _startValue, float _endValue, float _time, string _shadowValue)
		{
			startValue = _startValue;
			endValue = _endValue;
			time = _time;
			shadowValue = _shadowValue;
		}
		public float startValue { get; set; }
		public float endValue { get; set; }
		public float time { get; set; }
		public string shadowValue { get; set; }
	}
	/// <summary>
	/// Replaced on every StartLerpingShadow call; each running lerp coroutine keeps the instance it
	/// was started with.
	/// </summary>
	ShadowLerpValues ShadowLerpValuesParam;
	GameObject GeoHolder;

	/// <summary>
	/// Initialize
	/// </summary>
	private void Awake()
	{
		InitGeo();
		InitBtns();
		HideBtns();
		HideChecks();

		// start the quiz as not active to allow 
		// the buttons to have callbacks set before
		// the quiz becomes active. This will also keep any
		// screen taps from registering as incorrect until
		// a question has been shown.

		_quizActive = false;
		_isTimerFlashing = false;

		// The timer container is parked 300 units above its resting spot so AnimTimerIn can slide
		// it back down when the component is enabled.
		_startingTimerPos = _innerTimerContainer.gameObject.transform.localPosition;
		_innerTimerContainer.gameObject.transform.localPosition = new Vector3(_startingTimerPos.x, _startingTimerPos.y + 300, _startingTimerPos.z);

		if (_quizTime <= 0) Debug.LogError("[QuizGame] " + _quizTime + " time has been set for the length of this quiz", this);

		// create a timer that can be shared between the optional countdown and the main quiz timer
		// no matter if duration changes.
		_timer = gameObject.AddComponent<TimerPrecise>();

		if (_buttonLabels == null)
		{
			Debug.LogError("[QuizGame] ButtonLables list has not been set", this);
		}

		// hide the daldedor placeholder, but leave it in place to get color and shadow blur values
		// this will allow the material edit to have a default shadow already set in the material

		if (_daldedorRenderer == null)
		{
			Debug.LogError("[QuizGame] Daldedor Renderer is not set", this);
		}
		else
		{
			// Alpha starts at zero so the silhouette is invisible until NewQuiz fades it to 0.25.
			_daldedorRenderer.material.SetFloat(_blurAlpha, 0f);
		}

		if (_progressBar == null)
		{
			Debug.LogError("[QuizGame] UIProgress bar is not set", this);
		}

		_stateManager = SceneStateManager.Instance;
		_stateManager.ResetState();
		// This name is the key under which the score is checked and stored when the game ends.
		_stateManager.QuizName = "ShadowQuiz";

		DaldedorQuizData.Instance.Reset();

		_gameOverSprite.alpha = 0f;
		// A zero-time tween snaps the game over sprite to zero scale so OnTimerComplete can grow
		// it from nothing.
		iTween.ScaleTo(_gameOverSprite.gameObject, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time", 0));
		_gameOverSprite.enabled = false;

		if (_gameOverTexture != null)
		{
			LocalizationManager localManager = LocalizationManager.Instance;
			_gameOverTexture.mainTexture = localManager.GetTextureForKey(_gameOverTextureStr);
		}
		
		if (_goTexture != null)
		{
			LocalizationManager localManager = LocalizationManager.Instance;
			_goTexture.mainTexture = localManager.GetTextureForKey("quiz_go");
		}

		if (_correctScoreLabel != null)
		{
			_correctScoreLabel.text = _stateManager.Score.ToString();
		}

		if (_incorrectScoreLabel != null)
		{
			_incorrectScore = 0;
			_incorrectScoreLabel.text = _incorrectScore.ToString();
		}

		_bar = _progressBar.GetComponent<UISprite>();

		_3dCam.transform.LookAt(_cameraLookPoint);
	}

	/// <summary>
	/// Finds the scene object named GeoHolder and activates it; OnDestroy deactivates it again.
	/// </summary>
	private void InitGeo()
	{
		GeoHolder = GameObject.Find("GeoHolder");
		GeoHolder.SetActive(true);
	}

	/// <summary>
	/// Start Cam Anim, Start Timer, New Quiz
	/// </summary>
	private void OnEnable()
	{
		// Leaves only countdown item 2 enabled and every item but the last, plus the go texture,
		// at zero scale.
		ResetCountdown();

		_countdownItems[(_countdownItems.Count - 1)].enabled = false;
		_goTexture.enabled = false;

		// set the camera position for the 
		// camera to animate from then start the 
		// camera and quiz animations
		if (SessionStateManager.Instance.SceneTutorialActivated)
		{
			SetStartingCameraPos();
			StartCoroutine(DelayStartQuiz());
		}
		else
		{
			StartCoroutine(AnimCamera(5.0f, 0.5f));
		}

		AnimTimerIn();
		SessionStateManager.Instance.SceneTutorialActivated = false;
	}

	private IEnumerator DelayStartQuiz()
	{
		yield return new WaitForSeconds(.5f);
		StartQuiz();
	}

	private void AnimTimerIn()
	{
		iTween.MoveTo(_innerTimerContainer.gameObject, iTween.Hash("position", new Vector3(_startingTimerPos.x, _startingTimerPos.y, _startingTimerPos.z), "time", .4f, "easeType", "easeOutCirc", "islocal", true));
	}


	/// <summary>
	/// Moves the camera along _introPath while turning toward the look point, which glides to the
	/// tent center over the same time. StartQuiz runs after two seconds, so with the five-second
	/// flight used by OnEnable the countdown begins while the camera is still moving.
	/// </summary>
	private IEnumerator AnimCamera(float time, float delay)
	{
		iTween.MoveTo(_3dCam.gameObject, iTween.Hash("path", _introPath, "time", time, "lookTarget", _cameraLookPoint, "easetype", "easeInOutSine"));
		iTween.MoveTo(_cameraLookPoint.gameObject, iTween.Hash("position", new Vector3(_tentCenter.localPosition.x, _tentCenter.localPosition.y, _tentCenter.localPosition.z), "time", time, "easetype", "easeInOutSine"));
		yield return new WaitForSeconds(2f);
		StartQuiz();

		yield return null;
	}

	/// <summary>
	/// Uses the last transform in _introPath, so the array must hold at least one element.
	/// </summary>
	private void SetStartingCameraPos()
	{
		Transform pos = _introPath.GetValue(_introPath.Length - 1) as Transform;
		_3dCam.transform.position = pos.position;
		_3dCam.transform.LookAt(_tentCenter);
	}

	private void StartQuiz()
	{
		if (_timer != null)
		{
			_timer.RegisterOnCompleteCallback(OnTimerComplete);
			_timer.RegisterOnUpdateCallback(OnTimerUpdate);

			// Start the countdown items
			_countdownItems[(_countdownItems.Count - 1)].enabled = true;
			_countdownTimer = gameObject.AddComponent<TimerPrecise>();
			_countdownTimer.RegisterOnCompleteCallback(OnCountDownTimerComplete);
			_countDown = 2;
			_countdownTimer.StartTimer(1f);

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
			GameObject button = btn.gameObject;
			button.transform.localScale = new Vector3(0f, 0f, 0f);
		}
	}

	/// <summary>
	/// Calls AnimMarkOut first to stop any running tween and snap the mark to zero, then grows it
	/// to full size over 0.4 seconds after a 0.1 second delay.
	/// </summary>
	private void AnimMarkIn(UISprite checkMarkSprite)
	{
		if (checkMarkSprite != null)
		{
			checkMarkSprite.enabled = true;
			AnimMarkOut(checkMarkSprite);
			iTween.Stop(checkMarkSprite.gameObject);
			checkMarkSprite.transform.localScale = new Vector3(0f, 0f, 0f);
			iTween.ScaleTo(checkMarkSprite.gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", .4f, "delay", .1f, "easeType", "easeOutBack"));
		}
	}

	private void AnimMarkOut(UISprite checkMarkSprite)
	{
		if (checkMarkSprite != null)
		{
			checkMarkSprite.enabled = true;
			iTween.Stop(checkMarkSprite.gameObject);
			iTween.ScaleTo(checkMarkSprite.gameObject, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time", 0));
		}
	}

	private void HideChecks()
	{
		if (_correctCheckSprite != null)
		{
			_correctCheckSprite.enabled = false;
			iTween.ScaleTo(_correctCheckSprite.gameObject, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time", 0));
		}
		if(_incorrectXSprite != null)
		{
			_incorrectXSprite.enabled = false;
			iTween.ScaleTo(_incorrectXSprite.gameObject, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time", 0));
		}
	}

	/// <summary>
	/// Shows the buttons
	/// </summary>
	private void ShowBtns()
	{
		if(_quizActive)
		{
			// Delays stagger the buttons: with three buttons they start at 0.1, 0.15 and 0.2
			// seconds.
			for(int i = 0; i < _buttons.Count; i++)
			{
				GameObject button = _buttons[i].gameObject;
				MainButtonAnimations btnAnims = button.GetComponent<MainButtonAnimations>();
				float delay = 0.1f + (i * 0.05f);

				// smoove
				iTween.Stop(button);
				
				// Only the last button's tween, which starts last and ends last, turns the
				// hitboxes back on, so no button answers while the row is still animating in.
				if (i == _buttons.Count - 1)
				{
					// iTween calls EnableButtonHitboxes by name on this object, so renaming that
					// method silently stops the buttons from ever enabling.
					iTween.ScaleTo(button, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", .25, "delay", delay, "easeType", "easeOutBack", "oncomplete", "EnableButtonHitboxes", "oncompletetarget", gameObject));
				}
				else
				{
					iTween.ScaleTo(button, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", .25, "delay", delay, "easeType", "easeOutBack"));
				}
				
				btnAnims.StartRotation();
			}
		}
	}

	private void EnableButtonHitboxes()
	{
		EnableBtns(true);
	}

	private void EnableBtns(bool isEnabled)
	{
		foreach (UIButton btn in _buttons)
		{
			btn.isEnabled = isEnabled;
		}
	}

	private void ResetCountdown()
	{
		// Covers every item except the last, so the last item keeps its scale.
		for (int i = 0; i < _countdownItems.Count - 1; i++)
		{
			GameObject countdownItem = _countdownItems[i].gameObject;
			iTween.ScaleTo(countdownItem, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time", 0));
		}
		_goTexture.gameObject.transform.localScale = new Vector3(0,0,0);

		_countdownItems[0].enabled = false;
		_countdownItems[1].enabled = false;
		_countdownItems[2].enabled = true;
	}

	private void NewQuiz()
	{
		HideBtns();

		DaldedorQuizData pqData = DaldedorQuizData.Instance;
		
		if (pqData != null)
		{
			if (_quizData != null && _quizData.PromptData != null && _quizData.PromptData.AnswerTexture != null)
			{
				// The old prompt texture is detached from the material before it is unloaded.
				_daldedorRenderer.material.mainTexture = null; 
				Resources.UnloadAsset(_quizData.PromptData.AnswerTexture);
			}
			
			// The returned answers include the prompt itself; its position in the list becomes the
			// correct button index below.
			_quizData = pqData.GenerateGuessDaldedorQuiz(_buttonCount);

			if (_quizData != null)
			{
				_answers = _quizData.Answers;

				if (_answers != null)
				{
					// disable the buttons untill after the quiz data as been set
					EnableBtns(false);
					string strText = string.Empty;

					// Reset Buttons
					for (int i = 0; i < _buttonCount; i ++)
					{
						_buttonTextures[i].enabled = false;
						if (_buttonTextures[i].mainTexture != null)
						{
							Resources.UnloadAsset(_buttonTextures[i].mainTexture);
							_buttonTextures[i].mainTexture = null;
						}
					}

					for (int i = 0; i < _buttonCount; i ++) 
					{
						strText = LocalizationManager.Instance.GetStringForKey(_answers[i].AnswerDaldedor.NameLocalizationKey);
						_buttonLabels[i].text = strText.ToUpper();
						_buttonTextures[i].mainTexture = Resources.Load(_answers[i].AnswerDaldedor.TexturePathForType(Daldedor.TextureType.Stroke)) as Texture;
						_buttonTextures[i].enabled = true;
					}
					
					// If the prompt is not in the answer list, IndexOf returns -1 and every press
					// is scored incorrect.
					_correctAnswerIndex = _answers.IndexOf(_quizData.PromptData);
					_daldedorRenderer.material.mainTexture = _quizData.PromptData.AnswerTexture;

					// Fades the silhouette alpha from 0 to 0.25 in 0.3 seconds while the blur
					// spread tightens from 0.05 to 0.01 over _revealTime, so the shape slowly
					// sharpens.
					StartLerpingShadow(0f, .25f, .3f, _blurAlpha);
					StartLerpingShadow(0.05f, 0.01f, _revealTime, _blurFXParam);

					// During the countdown _quizActive is already true before NewQuiz runs, so
					// buttons appear right away; after game over no buttons are shown.
					if (_quizActive)
					{
						ShowBtns();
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

	/// <summary>
	/// Waits one second so the player sees the revealed answer, then fades the silhouette out,
	/// resets blur spread and color, and builds the next question. If the game ends during the
	/// wait, StopAllCoroutines cancels this.
	/// </summary>
	private IEnumerator StartNewQuiz()
	{
		yield return new WaitForSeconds(1.0f);
		if(_quizActive)
		{
			StartLerpingShadow(_daldedorRenderer.material.GetFloat(_blurAlpha), 0f, 0.3f, _blurAlpha);
			_daldedorRenderer.material.SetFloat(_blurFXParam, 0.05f);
			_daldedorRenderer.material.SetFloat(_blurColorIntensity, 0f);
			HideChecks();
			HideBtns();
			NewQuiz();
		}
	}

	/// <summary>
	/// Interpolates one shader float by elapsed time over time each frame. Example: with time 0.3
	/// at 60 fps, about 18 frames step the value, and the final SetFloat lands exactly on endValue.
	/// With zero or negative time the loop is skipped and only the end value is set.
	/// </summary>
	IEnumerator LerpShadowValue(ShadowLerpValues lerpValues)
	{
		float elapsedTime = 0f;
		
		while (elapsedTime < lerpValues.time)
		{
			float value = Mathf.Lerp(lerpValues.startValue, lerpValues.endValue, (elapsedTime / lerpValues.time));
			_daldedorRenderer.material.SetFloat(lerpValues.shadowValue, value);
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		
		_daldedorRenderer.material.SetFloat(lerpValues.shadowValue, lerpValues.endValue);
	}
	
	private void ButtonPressed(int buttonIndex)
	{
		// Buttons are disabled before anything else, so a second press is ignored until ShowBtns
		// enables them for the next question.
		EnableBtns(false);
		if(_quizActive)
		{

			// Stop the lerp function that was changing the bur value from 
			// 0.05f to 0.01f and fade the daldedor in quickly to create a 
			// snap effect
			StopCoroutine("LerpShadowValue");
			StartLerpingShadow(_daldedorRenderer.material.GetFloat(_blurFXParam), 0f, 0.3f, _blurFXParam);
			StartLerpingShadow( 0f, 1f, 0.3f, _blurColorIntensity);

			// Fully show the daldedor when the player answers so its
			// obvious to the player which daldedor was correct
			StartLerpingShadow(_daldedorRenderer.material.GetFloat(_blurAlpha), .9f, 0.3f, _blurAlpha);

			// Each answered question adds its prompt and the chosen answer to the state manager in
			// matching order.
			_stateManager.Prompts.Add(_quizData.PromptData);
			_stateManager.Answers.Add(_answers[buttonIndex]);

			if (buttonIndex == _correctAnswerIndex)
			{
				AnimMarkIn(_correctCheckSprite);
				AnimMarkOut(_incorrectXSprite);
				_stateManager.Score ++;
				_correctScoreLabel.text = _stateManager.Score.ToString();
				AudioManager.Instance.PlaySFX("activities_correct");
			}
			else
			{
				AnimMarkIn(_incorrectXSprite);
				AnimMarkOut(_correctCheckSprite);
				_incorrectScore++;
				_incorrectScoreLabel.text = _incorrectScore.ToString();
				AudioManager.Instance.PlaySFX("activities_incorrect");
			}

			StartCoroutine(StartNewQuiz());
		}
	}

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
		// Fade and stop the background audio
		BGAudio backgroundAudio = BGAudio.Instance;
		if (backgroundAudio == null)
		{
			// If no background audio instance exists, one is created so the volume call has a
			// target.
			backgroundAudio = BGAudio.CreateBGAudio();
		}

		backgroundAudio.SetVolume(0, 0.2f);
	}

	private void OnTimerComplete()
	{
		// Ends the flash loop, any pending StartNewQuiz and all shader lerps; the alpha fade-out
		// below is started after this so it survives.
		StopAllCoroutines();
		_quizActive = false;
		// Block interaction with buttons
		_buttonHolder.gameObject.SetActive(false);

		// Show the game over screen
		iTween.ScaleTo(_gameOverSprite.gameObject, 
		               iTween.Hash("scale", new Vector3(1.0f, 1.0f, 1.0f), 
		            					"time", .4, 
		           						"easeType", "easeOutBack")
		);

		// Show the game over texture
		_gameOverSprite.enabled = true;
		_gameOverSprite.alpha = 1f;

		AnimMarkOut(_correctCheckSprite);
		AnimMarkOut(_incorrectXSprite);
		
		StartLerpingShadow(_daldedorRenderer.material.GetFloat(_blurAlpha), 0f, 0.3f, _blurAlpha);

		// Create a timer to transition to the score screen
		_gameoverTimer = gameObject.AddComponent<TimerPrecise>();
		_gameoverTimer.RegisterOnCompleteCallback(OnGameOverTimerComplete);
		_gameoverTimer.StartTimer(3.0f);

		// Remove background audio
		RemoveBackgroundAudio();

		// Play game over sound effect
		AudioManager.Instance.PlaySFX("FinishGame2");

		HideChecks();
		HideBtns();

		SceneStateManager stateManager = SceneStateManager.Instance;
		// The high-score check runs before AddQuizScore stores this game's score.
		stateManager.IsHighScore = QuizStateManager.Instance.IsHighScore(stateManager.Score, stateManager.QuizName);
		QuizStateManager.Instance.AddQuizScore(stateManager.QuizName, stateManager.Score);
	}

	private void OnTimerUpdate(float percentComplete)
	{
		_progressBar.value = percentComplete;
		if(percentComplete > .8f && !_isTimerFlashing)
		{
			AudioManager.Instance.PlaySFX("activities_redZone");
			_isTimerFlashing = true;
			// Starts a loop that alternates the bar between bright red and light red every 0.75
			// seconds.
			StartCoroutine(AnimFlashingTimer("light"));
		}
	}

	/// <summary>
	/// Each pass waits 0.75 seconds, sets one color and starts a new pass with the other type, so
	/// the loop runs until StopAllCoroutines in OnTimerComplete or the object is disabled.
	/// </summary>
	private IEnumerator AnimFlashingTimer(string colorType)
	{
		yield return new WaitForSeconds(.75f);

		string newColorType = "light";
		if(colorType == "light")
		{
			_bar.color = new Color(1f, 0f, 0f);
			newColorType = "dark";
		}
		else
		{
			_bar.color = new Color(1f, .4f, .4f);
		}

		StartCoroutine(AnimFlashingTimer(newColorType));
	}

	private void OnGameOverTimerComplete()
	{
		// Looks for ActivityScene on this same object; if there is none, nothing happens after
		// game over.
		ActivityScene activityScene = GetComponent<ActivityScene>();

		if (activityScene != null)
		{
			activityScene.OnContinueButtonClicked();
		}
	}

	private void OnCountDownTimerComplete()
	{
		// Trace from StartQuiz: at 2 and 1 the current number hides and the next lower one scales
		// in; at 0 the go texture appears; at -1 it hides and a half-second wait follows; at -2
		// the quiz starts. That is 1 + 1 + 1 + 1 + 0.5 = 4.5 seconds from StartQuiz to the first
		// question.
		switch (_countDown)
		{
			case -2:
				_timer.StartTimer(_quizTime);
				_quizActive = true;
				NewQuiz();
				break;
			case -1:
				_goTexture.enabled = false;
				_countdownTimer.StartTimer(0.5f);
				_countDown --;
				break;
			case 0:
				AudioManager.Instance.PlaySFX("activities_countdownComplete");
				_goTexture.enabled = true;
				// Post-decrement hides item 0 and leaves _countDown at -1 for the next step.
				_countdownItems[_countDown --].enabled = false;
				iTween.ScaleTo(_goTexture.gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", .3f, "easeType", "easeOutBack"));
				_countdownTimer.StartTimer(1f);
				break;
			case 1:
			case 2:
				AudioManager.Instance.PlaySFX("activities_countdownAdvance");
				// Post-decrement hides the current item, and the next line shows the item one
				// index lower.
				_countdownItems[_countDown --].enabled = false;
				_countdownItems[_countDown].enabled = true;
				iTween.ScaleTo(_countdownItems[_countDown].gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", .3f, "easeType", "easeOutBack"));
				_countdownTimer.StartTimer(1f);
				break;
		}
	}

	private void InitBtns()
	{
		foreach(UIButton btn in _buttons)
		{
			GameObject button = btn.gameObject;

			// add the control message listener for each button
			UIEventListener.Get(button).onPress += OnQuizBtnPressHandler;
		}
	}

	private void OnQuizBtnPressHandler(GameObject gameObject, bool onPress)
	{
		if (onPress)
		{
			// Names are compared lowercased, so only objects named button1 to button3 in any case
			// map to answers 0 to 2; any other name is ignored.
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

	private void StartLerpingShadow(float startValue, float endValue, float time, string shadowValue)
	{
		ShadowLerpValuesParam = new ShadowLerpValues(startValue, endValue, time, shadowValue);
		// Starting by string name is what lets ButtonPressed stop these coroutines by name, and
		// the string form passes only one argument, so the values travel in a ShadowLerpValues
		// object.
		StartCoroutine("LerpShadowValue", ShadowLerpValuesParam);
	}

	private void OnDestroy()
	{
		if(GeoHolder)
		{
			GeoHolder.SetActive(false);
		}

		// Remove all button press callbacks
		foreach(UIButton btn in _buttons)
		{
			GameObject button = btn.gameObject;
			if(button != null)
			{
				UIEventListener.Get(button).onPress -= OnQuizBtnPressHandler;
			}
		}

		// Passing true also stops tweens on child objects.
		iTween.Stop(this.gameObject, true);

		// Only the first three button textures are released here, so the list must hold at least
		// three.
		if (_buttonTextures[0].mainTexture != null)
		{
			Resources.UnloadAsset(_buttonTextures[0].mainTexture);
			_buttonTextures[0].mainTexture = null;
		}

		if (_buttonTextures[1].mainTexture != null)
		{
			Resources.UnloadAsset(_buttonTextures[1].mainTexture);
			_buttonTextures[1].mainTexture = null;
		}

		if (_buttonTextures[2].mainTexture != null)
		{
			Resources.UnloadAsset(_buttonTextures[2].mainTexture);
			_buttonTextures[2].mainTexture = null;
		}

		if (_quizData != null && _quizData.PromptData != null && _quizData.PromptData.AnswerTexture != null)
		{
			_daldedorRenderer.material.mainTexture = null; 
			Resources.UnloadAsset(_quizData.PromptData.AnswerTexture);
		}

		// Assets no longer referenced after the texture unloads above are released, followed by a
		// garbage collection.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
}
