/*
 * Runs a scripted intro for a quiz tutorial scene, then hands control back to the scene when the
 * player presses play. Awake hides the UI, fills the labels from localization and tilts the
 * character rig. Start begins a four-second camera walk and, after a short delay, Show schedules
 * staggered reveals through separate Timer components. At the third reveal a quiz is generated,
 * and its answer decides the character's texture and tube icon before it travels along a path.
 * Pressing play fades the UI, moves the character out and, after 1.3 seconds, calls the
 * ActivityScene on the same GameObject.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuizEnergyTypesTutorial : MonoBehaviour {
	[SerializeField] UIWidget _backgroundCoverContainer = null;

	[SerializeField] UILabel _timerLabel = null;
	[SerializeField] UILabel _questionLabel = null, _answerLabel = null;
	[SerializeField] UISprite _timerSprite = null;
	[SerializeField] List<UISprite> _buttonSprites = null;

	[SerializeField] UIWidget _timerCalloutWidget = null;
	[SerializeField] UIWidget _questionCalloutWidget = null;
	[SerializeField] UIWidget _answerCalloutWidget = null;

	[SerializeField] Transform _cameraHolder = null;
	/// <summary>
	/// On-screen rest position of the timer sprite, recorded by Hide before it pushes the sprite
	/// 300 units up; AnimTimerIn tweens back to it.
	/// </summary>
	Vector3 _startingTimerPos;

	[SerializeField] Transform _daldedorObject = null;
	[SerializeField] Transform[] _daldedorInnerTubePath = default(Transform[]);
	[SerializeField] Transform[] _walkUpWaypoints = default(Transform[]);
	[SerializeField] Transform _riverCenter = null;

	[SerializeField] Transform _daldedorRotationX = null;
	[SerializeField] Transform _daldedorRotationZ = null;
	/// <summary>
	/// Tilt amplitudes in degrees: InitContent sets +delta and GoTubin ping-pongs to -delta, so the
	/// default of 5 swings the rig between 5 and -5.
	/// </summary>
	[SerializeField] float _daldedorRotationDeltaX = 5f;
	[SerializeField] float _daldedorRotationDeltaZ = 5f;

	[SerializeField] MeshRenderer _daldedorRenderer = null;
	[SerializeField] UISprite _daldedorTubeEnergySprite = null;
	[SerializeField] UISprite _playBtnSprite = null;
	[SerializeField] UILabel _pokeLabel1 = null, _pokeLabel2 = null, _pokeLabel3 = null;

	[SerializeField] GameObject _UIRoot = null;
	UIPanel _uiPanel;
	[SerializeField] Transform _finalTransformPos = null;

	GameObject GeoHolder;

    /// <summary>
    /// Seconds Start waits before Show, so every reveal time in Show is offset by this amount.
    /// </summary>
    float _delayIntro = 0.4f;

	void Awake() {
		if (_playBtnSprite == null) {
			Debug.LogError("_playBtn is not set!", this);
		}

		if (_UIRoot == null) {
			Debug.LogError("_UIRoot is not set!", this);
		}

		
		GeoHolder = GameObject.Find("GeoHolder");
		// Every direct child of GeoHolder is activated, whatever state the scene saved it in.
		foreach(Transform child in GeoHolder.gameObject.transform) {
		child.gameObject.SetActive(true);
		}

		// Hide must run before anything else moves the timer sprite, because it reads the sprite's
		// current position as the resting one; a second call would record the raised position.
		Hide();
		InitContent();

		_cameraHolder.LookAt(_riverCenter);
	}

	void Start() {
	    AnimCamera();
        StartCoroutine(DelayIntro());
	}

    IEnumerator DelayIntro()
    {
        yield return new WaitForSeconds(_delayIntro);
        Show();
    }

	void Hide() {
		_backgroundCoverContainer.alpha = 0f;

		// Captured before the offset below is applied.
		_startingTimerPos = _timerSprite.gameObject.transform.localPosition;
		_timerCalloutWidget.alpha = 0f;
		_questionCalloutWidget.alpha = 0f;
		_answerCalloutWidget.alpha = 0f;

		_playBtnSprite.gameObject.SetActive(false);

		foreach (var buttonSprite in _buttonSprites) {
			GameObject buttonObject = buttonSprite.gameObject;
			// Zero scale hides each button until AnimButtonsIn scales it back to 1.
			buttonObject.transform.localScale = new Vector3(0f, 0f, 0f);
		}

		_timerSprite.gameObject.transform.localPosition = new Vector3(_startingTimerPos.x, _startingTimerPos.y + 300f, _startingTimerPos.z);
	}

	void InitContent() {
		Singleton<SessionStateManager>.Instance.SceneTutorialActivated = true;
		LocalizationManager localization = Singleton<LocalizationManager>.Instance;

		if (_timerLabel != null) {
			_timerLabel.text = localization.GetStringForKey("quizEnergyTypesTutorialTimer");
		}

		if (_questionLabel != null) {
			_questionLabel.text = localization.GetStringForKey("quizEnergyTypesTutorialFloat");
		}
		if (_answerLabel != null) {
			_answerLabel.text = localization.GetStringForKey("quizEnergyTypesTutorialEnergy");
		}
		if (_pokeLabel1 != null) {
			_pokeLabel1.text = localization.GetStringForKey("Rowlet").ToUpper();
		}
		if (_pokeLabel2 != null) {
			_pokeLabel2.text = localization.GetStringForKey("Litten").ToUpper();
		}
		if (_pokeLabel3 != null) {
			_pokeLabel3.text = localization.GetStringForKey("Popplio").ToUpper();
		}

		_uiPanel = _UIRoot.GetComponent<UIPanel>();

		// Starts each tilt at +delta so the ping-pong in GoTubin covers the full range from the
		// first frame.
		_daldedorRotationX.transform.localEulerAngles = new Vector3(_daldedorRotationDeltaX, 0, 0);
		_daldedorRotationZ.transform.localEulerAngles = new Vector3(0, 0, _daldedorRotationDeltaZ);

		// Kept inactive until AnimBackgroundIn, so it cannot be seen during the camera walk.
		_daldedorObject.gameObject.SetActive(false);
	}

	void AnimCamera() {
		iTween.MoveTo(_cameraHolder.gameObject, iTween.Hash("path", _walkUpWaypoints, "time", 4f, "easetype", "easeInOutSine", "looktarget", _riverCenter, "looktime", 0.5f));
	}

	void Show() {
		// Each reveal has its own Timer component counted from this call. With the 0.4 s intro
		// delay, the background appears at 4.4 s after Start, the timer at 6.4 s, the character at
		// 7.4 s, the buttons at 8.4 s and the play button at 8.9 s.
		float animDelayBase = 4f;

		Timer backgroundTimer = gameObject.AddComponent<Timer>();
		backgroundTimer.RegisterOnCompleteCallback(AnimBackgroundIn);
		backgroundTimer.StartTimer(animDelayBase);

		Timer timerTimer = gameObject.AddComponent<Timer>();
		timerTimer.RegisterOnCompleteCallback(AnimTimerIn);
		timerTimer.StartTimer(animDelayBase + 2f);

		Timer daldedorTimer = gameObject.AddComponent<Timer>();
		daldedorTimer.RegisterOnCompleteCallback(AnimDaldedorIn);
		daldedorTimer.StartTimer(animDelayBase + 3f);

		Timer buttonsTimer = gameObject.AddComponent<Timer>();
		buttonsTimer.RegisterOnCompleteCallback(AnimButtonsIn);
		buttonsTimer.StartTimer(animDelayBase + 4f);

		Timer playBtnTimer = gameObject.AddComponent<Timer>();
		playBtnTimer.RegisterOnCompleteCallback(AnimPlayBtnIn);
		playBtnTimer.StartTimer(animDelayBase + 4.5f);
	}

	void AnimBackgroundIn() {
		TweenAlpha.Begin(_backgroundCoverContainer.gameObject, 0.4f, 1.0f);
		// Shown together with the background fade, three seconds before GoTubin starts moving it.
		_daldedorObject.gameObject.SetActive(true);
	}

	void AnimTimerIn() {
		iTween.MoveTo(_timerSprite.gameObject, iTween.Hash("position", new Vector3(_startingTimerPos.x, _startingTimerPos.y, _startingTimerPos.z), "time", 0.4f, "easeType", "easeOutCirc", "islocal", true));
		TweenAlpha.Begin(_timerCalloutWidget.gameObject, 0.6f, 1.0f);
	}
	void AnimDaldedorIn() {
		TweenAlpha.Begin(_questionCalloutWidget.gameObject, 0.6f, 1.0f);
		GoTubin();
	}
	void AnimButtonsIn() {
		// loop through and pop up
		GameObject buttonObject;
		float delay = 0;
		for (int i = 0; i < _buttonSprites.Count; i++) {
			buttonObject = _buttonSprites[i].gameObject;
			// Staggers the pop-ups: button 0 waits 0.1 s, button 1 waits 0.15 s and button 2 waits
			// 0.2 s.
			delay = 0.1f + i * 0.05f;
			iTween.ScaleTo(buttonObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.25, "delay", delay, "easeType", "easeOutBack"));
		}

		TweenAlpha.Begin(_answerCalloutWidget.gameObject, 0.8f, 1.0f);
	}

	void AnimPlayBtnIn() {
		_playBtnSprite.gameObject.SetActive(true);
	}

	void AnimOut() {
		iTween.MoveTo(_daldedorObject.gameObject, iTween.Hash("position", _finalTransformPos, "time", 1.0f, "easetype", "linear"));

		// Fades the whole UI panel out in 0.25 s while the character moves away for 1 s.
		TweenAlpha.Begin(_uiPanel.gameObject, 0.25f, 0);

		StartCoroutine(DelayOutro());
	}

	IEnumerator DelayOutro() {
		// Waits 1.3 s, longer than the 1 s exit move, so the character has reached its final
		// position before the scene continues.
		yield return new WaitForSeconds(1.3f);

		ActivityScene activityScene = GetComponent<ActivityScene>();
		// Needs an ActivityScene component on this same GameObject.
		activityScene.OnContinueButtonClicked();
	}

	void GoTubin() {
		DaldedorQuizData data = Singleton<DaldedorQuizData>.Instance;

		// A fresh quiz is generated on each call; its answer supplies both the stroke texture and
		// the tube icon.
		QuizData quizData = data.GenerateEnergyDaldedorQuiz();
		
		_daldedorRenderer.material.mainTexture = Resources.Load(quizData.PromptData.AnswerDaldedor.TexturePathForType(Daldedor.TextureType.Stroke)) as Texture;
		_daldedorTubeEnergySprite.spriteName = GetTubeEnergySpriteName(quizData.PromptData.AnswerDaldedor.Type1);

		// Travels the tube path at constant speed over 3 s, while the two looping rotations below
		// rock the rig around it.
		iTween.MoveTo(_daldedorObject.gameObject, iTween.Hash("path", _daldedorInnerTubePath, "time", 3f, "easetype", "linear"));
		// The X and Z loops use different periods (0.6 s and 1.0 s), so the combined wobble does
		// not repeat in lockstep.
		iTween.RotateTo(_daldedorRotationX.gameObject, iTween.Hash("rotation", new Vector3(-_daldedorRotationDeltaX, 0, 0), "islocal", true, "time", 0.6f, "easeType", "easeInOutSine", "looptype", "pingpong"));
		iTween.RotateTo(_daldedorRotationZ.gameObject, iTween.Hash("rotation", new Vector3(0, 0, -_daldedorRotationDeltaZ), "islocal", true, "time", 1.0f, "easeType", "easeInOutSine", "looptype", "pingpong"));
	}

	string GetTubeEnergySpriteName(string energyType) {
		// Only the three types Water, Fire and Grass have icons; any other value gives an empty
		// sprite name.
		switch (energyType) {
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

	public void OnPlayBtnClicked() {
		_playBtnSprite.gameObject.SetActive(false);
		AnimOut();
	}

	void OnDestroy() {
		// Passing true also stops tweens on child objects, so looping rotations on the rig end
		// with this object.
		iTween.Stop(gameObject, true);
	}
}
