/*
 * Lets the player flick a ball at targets. In Update, a press that lands on the ball's collider
 * arms a flick, and the release point gives a screen-space swipe length. A swipe over 70, scaled
 * down on tall screens, launches the rigidbody with gravity and a velocity from
 * CalculateBallVelocity, then starts a one-second timer whose completion calls ResetBall. A
 * trigger contact with a DaldedorTarget resets that timer and reports the hit to CaptureManager.
 * Initialize must run before any throw, because it creates the timer.
 */
using UnityEngine;
using System.Collections.Generic;

public class PokeBall : MonoBehaviour {

	[SerializeField] private Material _basicPokeballMat;
	[SerializeField] private Material _ultraPokeballMat;
	
	public List<DaldedorTarget> Targets;
	public PokeCaptureManager CaptureManager;
	/// <summary>
	/// Gates all input handling in Update; while false, or while the ball is thrown, presses are
	/// ignored.
	/// </summary>
	public bool Enabled;

	private bool _isFlicking;
	private bool _isThrown;
	
	/// <summary>
	/// Stays null until Initialize adds it, so Throw, OnTriggerEnter and ResetBall all need
	/// Initialize called first.
	/// </summary>
	private Timer _throwTimer;
	/// <summary>
	/// Swipe length in screen pixels between press and release; CalculateBallVelocity reads it as
	/// well.
	/// </summary>
	private float _throwVelocity;
	private Vector3 _touchBeginPoint;
	private Vector3 _touchEndPoint;
	private Vector3 _startingPosition;
	private Quaternion _startingRotation;
	private Vector3 _launchingPosition;

	public Vector3 StartingPosition {
		set {
			_startingPosition = value;
		}
	}
	
	
	public Quaternion StartingRotation {
		set {
			_startingRotation = value;
		}
	}

	public Vector3 LaunchingPosition {
		set {
			_launchingPosition = value;
		}
	}

	/// <summary>
	/// Key for SetColor; Initialize and ResetBall both set it back to 1.
	/// </summary>
	public int Weight;

	void Awake() {
		Targets = new List<DaldedorTarget>();
				
		if(_basicPokeballMat == null) {
			Debug.LogError("[Pokeball] basic pokeball material has not been set", this);
		}

		if(_ultraPokeballMat == null) {
			Debug.LogError("[Pokeball] ultra pokeball material has not been set", this);
		}
	}

	void Start () {
	}


	public void Initialize() {
		_throwTimer = gameObject.AddComponent<Timer>();
		_throwTimer.RegisterOnCompleteCallback(ResetBall);
		Weight = 1;
	}

	// Update is called once per frame
	void Update () {
		if(Enabled && !_isThrown) {
			// Both rays start with zero origin and zero direction, and that equality marks a frame
			// with no press or release in the checks below.
			Ray mouseRay = new Ray(Vector3.zero, Vector3.zero), ray = new Ray(Vector3.zero, Vector3.zero);
			// Mouse Logic for testing in editor
			if(Input.GetMouseButtonDown(0)) {
				mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);
				_touchBeginPoint = Input.mousePosition;
			}
			// true mobile touch input handling
			if(Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began) {
				mouseRay = Camera.main.ScreenPointToRay(Input.touches[0].position);
				_touchBeginPoint = Input.touches[0].position;
			}
			// Flick state is recomputed only on a frame with a new press, so a press that misses
			// the ball clears an earlier armed flick.
			if(mouseRay.direction != mouseRay.origin) {
				RaycastHit hit;
				if(GetComponent<Collider>().Raycast(mouseRay, out hit, 1000)) {
					_isFlicking = true;
				} else {
					_isFlicking = false;
				}
			}

			if(_isFlicking && Input.GetMouseButtonUp(0)) {
				ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				_touchEndPoint = Input.mousePosition;
			}

			if(_isFlicking && Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Ended) {
				ray = Camera.main.ScreenPointToRay(Input.touches[0].position);
				_touchEndPoint = Input.touches[0].position;
			}

			if(_isFlicking && ray.direction != ray.origin) {

				// For example, a press at (100,200) released at (100,380) gives 180.
				_throwVelocity = Vector3.Distance(_touchEndPoint, _touchBeginPoint);

				// Account for retina size adjustment
				if(Screen.height > 1000)
				{
					// For example, 180 on a screen 1920 pixels high becomes 100.
					_throwVelocity = _throwVelocity / 1.8f;
				}

				// Anything under 70 is not a flick
				if(_throwVelocity > 70) {
					Throw(ray.direction);
				}
			}
		}
	}
	
	private void Throw(Vector3 direction) {
		GetComponent<Rigidbody>().useGravity = true;
		GetComponent<Rigidbody>().velocity = CalculateBallVelocity(direction);
		GetComponent<Rigidbody>().angularVelocity = new Vector3(-3, 0, 1);
		_isThrown = true;
		_isFlicking = false;
		
		Singleton<AudioManager>.Instance.PlaySFX("balls_flick");

		// If no target is hit within one second, the timer completes and calls ResetBall.
		_throwTimer.ResetTimer();
    	_throwTimer.StartTimer(1);
	}

	private Vector3 CalculateBallVelocity(Vector3 direction) {
		// The forward factor grows from 13.5 at a swipe of 70 up to 17.5 at a swipe of 150 and
		// stays there.
		float zMultiplier = _throwVelocity < 150 ? (_throwVelocity + 200) / 20 : 350f/20;
		// Upward speed is one of two constants chosen by swipe length; direction.y is not used.
		float yMultiplier = _throwVelocity < 300 ? 3.8f : 5.7f;
		
		// Set a minimum
		float minZMultiplier = zMultiplier < 30 ? 30 : zMultiplier;
		
		// For a swipe of 100 and direction (0.1, y, 0.9), zMultiplier is 15, giving (2.5, 3.8, 0.5
		// + 0.9 * 15 / 1.4 ≈ 10.14).
		return new Vector3(direction.x * (minZMultiplier / 1.2f), yMultiplier, 0.5f + direction.z * (zMultiplier  / 1.4f));
	}
	
	void OnTriggerEnter(Collider other) {
		DaldedorTarget target = other.gameObject.GetComponent<DaldedorTarget>();
		if(target != null && CaptureManager != null) {
			_throwTimer.ResetTimer();
			CaptureManager.TargetHit(target);
		}
	}
	
	public void ResetBall() {
		// The manager is told before the ball is stopped and moved back.
		CaptureManager.BallReset();
		GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		GetComponent<Rigidbody>().useGravity = false;
		Weight = 1;
		SetColor(Weight);
		_throwTimer.ResetTimer();
		transform.position = _startingPosition;
		transform.rotation = _startingRotation;

		iTween.MoveTo(gameObject, iTween.Hash("position", _launchingPosition, "time", 0.4f, "easetype", "easeOutBack"));
		// _isThrown clears after 0.3 s, before the 0.4 s tween ends, so a new flick can begin
		// while the ball is still settling.
		Invoke("ResetThrown", 0.3f);
	}

	public void SetColor(int weight)
	{
		Material mat;

		// Weights 2 and 3 both pick the ultra material; any other value picks the basic one.
		switch(weight)
		{
			case 3:
				mat = _ultraPokeballMat;
				break;
			case 2:
				mat = _ultraPokeballMat;
				break;
			default:
				mat = _basicPokeballMat;
				break;
		}

		GetComponent<Renderer>().material = mat;
	}

	public bool IsThrown {
		get {
			return _isThrown;
		}
	}

	private void ResetThrown() {
		_isThrown = false;
	}
}
