/*
 * Plays the intro of the capture scene. Awake hides the root panel and the word-bubble container,
 * records the trainer and word-bubble positions, pushes the trainer 200 left and the bubble 200
 * down, and shrinks the play and tutorial buttons to zero. It also fills the title and content
 * labels from localized keys. After one second, Show fades the panel in, tweens the trainer and
 * bubble back, pops in the buttons and plays the narration clip.
 */
using UnityEngine;
using System.Collections;

public class PokeCaptureIntro : MonoBehaviour {

	[SerializeField]
	GameObject _trainer;

	[SerializeField]
	GameObject _title;
	[SerializeField]
	GameObject _content;

	[SerializeField]
	UIWidget _wordBubbleContainer;

	[SerializeField]
	GameObject _wordBubble;
	[SerializeField]
	UISprite _playBtn;
	[SerializeField]
	UISprite _tutorialBtn;

	[SerializeField]
	GameObject _UIRoot;
	
	Vector3 _startingTrainerPos;
	Vector3 _startingWordBubblePos;

	UIPanel _uiPanel;

	float _delayIntro = 1f;
	
	void Awake() {
		Hide();
		InitContent();
	}

	void Start() {
		StartCoroutine(DelayIntro());
	}

	System.Collections.IEnumerator DelayIntro() {
		yield return new WaitForSeconds(_delayIntro);
		Show();
	}
	
	void Hide() {
		// _uiPanel is assigned only here, so Show depends on Hide having run first.
		_uiPanel = _UIRoot.GetComponent<UIPanel>();
		_uiPanel.alpha = 0f;	// avoid an annoying flickering
		
		_wordBubbleContainer.alpha = 0f;
		
		_startingTrainerPos = _trainer.transform.localPosition;
		_startingWordBubblePos = _wordBubble.transform.localPosition;
		iTween.MoveTo(_trainer, iTween.Hash("position", new Vector3(_startingTrainerPos.x - 200, _startingTrainerPos.y, _startingTrainerPos.z), "time", 0, "islocal", true));
		iTween.MoveTo(_wordBubble, iTween.Hash("position", new Vector3(_startingWordBubblePos.x, _startingWordBubblePos.y - 200, _startingWordBubblePos.z), "time", 0, "islocal", true));
		iTween.ScaleTo(_playBtn.gameObject, iTween.Hash("scale", new Vector3(0, 0, 0), "time", 0));
		iTween.ScaleTo(_tutorialBtn.gameObject, iTween.Hash("scale", new Vector3(0, 0, 0), "time", 0));
	}

	void InitContent() {
		LocalizationManager localizationManager = Singleton<LocalizationManager>.Instance;
		UILabel titleLabel = _title.GetComponent<UILabel>(); 
		if(titleLabel != null) {
			titleLabel.text = localizationManager.GetStringForKey("captureDaldedorTitle").ToUpper();
		}
		UILabel contentLabel = _content.GetComponent<UILabel>(); 
		if(contentLabel != null) {
			contentLabel.text = localizationManager.GetStringForKey("captureDaldedorIntro").ToUpper();
		}
	}
	
	void Show() {
		_uiPanel.alpha = 1f;	// avoid an annoying flickering

		iTween.MoveTo(_trainer, iTween.Hash("position", 
		                                    new Vector3(_startingTrainerPos.x, _startingTrainerPos.y, _startingTrainerPos.z),
		                                    "time", 0.4f,
		                                    "easeType", "easeOutBack",
		                                    "islocal", true));
		// The onstart callback runs ShowWordBubbleContainer on this object. The container
		// therefore becomes visible when the bubble starts moving after its 0.2 s delay, not
		// before.
		iTween.MoveTo(_wordBubble, iTween.Hash("onstart", "ShowWordBubbleContainer",
		                                       "onstarttarget", gameObject,
		                                       "position", new Vector3(_startingWordBubblePos.x, _startingWordBubblePos.y, _startingWordBubblePos.z), 
		                                       "time", 0.4f,
		                                       "delay", 0.2f,
		                                       "easeType", "easeOutBack",
		                                       "islocal", true));
		// The play button starts growing as the trainer's 0.4 s move ends. The tutorial button
		// follows 0.2 s later.
		iTween.ScaleTo(_playBtn.gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "time", .4f, "delay", 0.4f, "easeType", "easeOutBack"));
		iTween.ScaleTo(_tutorialBtn.gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "time", .4f, "delay", 0.6f, "easeType", "easeOutBack"));

		// The narration clip uses the same key as the content label text.
		AudioClip audio = Singleton<LocalizationManager>.Instance.GetAudioClipForKey("captureDaldedorIntro");
		Singleton<AudioManager>.Instance.PlayClip(audio);
	}
	
	/// <summary>
	/// iTween calls this method by its string name through "onstart", so renaming it breaks the
	/// call silently.
	/// </summary>
	void ShowWordBubbleContainer() {
		_wordBubbleContainer.alpha = 1f;
	}
}
