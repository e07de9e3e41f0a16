/*
 * Slides the gameplay HUD pieces into place at scene start. Awake records each piece's layout
 * position and jumps it off screen: the left cover 350 left, the right cover 350 right, the bottom
 * cover 200 down and the timer 200 up. The root panel is made transparent at the same time. After
 * _delayIntro seconds, Show restores the panel and tweens each piece back to its recorded position
 * over 0.4 s with staggered delays. Each piece is optional; a missing one is simply skipped.
 */
using UnityEngine;
using System.Collections;

public class PokeCaptureGameplayAnim : MonoBehaviour {

	[SerializeField]
	UIWidget _leftCoverWidget;
	[SerializeField]
	UIWidget _rightCoverWidget;
	[SerializeField]
	UISprite _bottomCoverSprite;
	[SerializeField]
	UIWidget _innerTimerWidget;
	[SerializeField]
	UIRoot _UIRoot;

	/// <summary>
	/// These positions are captured in Hide before the offset is applied, and Show returns the
	/// pieces to them, so Hide must run first.
	/// </summary>
	Vector3 _leftCoverPos;
	Vector3 _rightCoverPos;
	Vector3 _bottomCoverPos;
	Vector3 _innerTimePos;

	UIPanel _uiPanel;

	float _delayIntro = 0.4f;
	
	void Awake() {
		_uiPanel = _UIRoot.GetComponent<UIPanel>();
		Hide();
	}

	void Start() {
		StartCoroutine(DelayIntro());
	}
	
	System.Collections.IEnumerator DelayIntro() {
		yield return new WaitForSeconds(_delayIntro);
		Show();
	}
	
	void Hide() {
		if(_uiPanel != null) {
			_uiPanel.alpha = 0f;	// avoid an annoying flickering
		}

		if(_leftCoverWidget != null) {
			_leftCoverPos = _leftCoverWidget.transform.localPosition;
			iTween.MoveTo(_leftCoverWidget.gameObject, iTween.Hash("position", new Vector3(_leftCoverPos.x-350, _leftCoverPos.y, _leftCoverPos.z), "time", 0f, "islocal", true));
		}
		if(_rightCoverWidget) {
			_rightCoverPos = _rightCoverWidget.transform.localPosition;
			iTween.MoveTo(_rightCoverWidget.gameObject, iTween.Hash("position", new Vector3(_rightCoverPos.x+350, _rightCoverPos.y, _rightCoverPos.z), "time", 0f, "islocal", true));
		}
		
		if(_bottomCoverSprite) {
			_bottomCoverPos = _bottomCoverSprite.transform.localPosition;
			iTween.MoveTo(_bottomCoverSprite.gameObject, iTween.Hash("position", new Vector3(_bottomCoverPos.x, _bottomCoverPos.y-200, _bottomCoverPos.z), "time", 0f, "islocal", true));
		}

		if(_innerTimerWidget) {
			_innerTimePos = _innerTimerWidget.transform.localPosition;
			iTween.MoveTo(_innerTimerWidget.gameObject, iTween.Hash("position", new Vector3(_innerTimePos.x, _innerTimePos.y+200, _innerTimePos.z), "time", 0f, "islocal", true));
		}
	}
	
	void Show() {
		if(_uiPanel != null) {
			_uiPanel.alpha = 1f;	// avoid an annoying flickering
		}

		if(_leftCoverWidget != null) {
			// The left cover moves first. The right cover and timer follow after 0.1 s, and the
			// bottom cover after 0.25 s.
			iTween.MoveTo(_leftCoverWidget.gameObject, iTween.Hash("position", new Vector3(_leftCoverPos.x, _leftCoverPos.y, _leftCoverPos.z), "time", 0.4f, "easetype", "easeOutCubic", "islocal", true));
		}
		
		if(_rightCoverWidget != null) {
			iTween.MoveTo(_rightCoverWidget.gameObject, iTween.Hash("position", new Vector3(_rightCoverPos.x, _rightCoverPos.y, _rightCoverPos.z), "time", 0.4f, "delay", 0.1f, "easetype", "easeOutCubic", "islocal", true));
		}
		
		if(_bottomCoverSprite != null) {
			iTween.MoveTo(_bottomCoverSprite.gameObject, iTween.Hash("position", new Vector3(_bottomCoverPos.x, _bottomCoverPos.y, _bottomCoverPos.z), "time", 0.4f, "delay", 0.25f, "easetype", "easeOutCubic", "islocal", true));
		}

		if(_innerTimerWidget != null) {
			iTween.MoveTo(_innerTimerWidget.gameObject, iTween.Hash("position", new Vector3(_innerTimePos.x, _innerTimePos.y, _innerTimePos.z), "time", 0.4f, "delay", 0.1f, "easetype", "easeOutCubic", "islocal", true));
		}
	}
}
