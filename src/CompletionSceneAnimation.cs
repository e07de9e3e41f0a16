/*
 * Drives the end-of-quiz completion screen. Awake hides everything, fills the localized labels,
 * and uses the prompt count on the shared SceneStateManager to choose between the capture
 * container and the no-capture container, which also brings in the counselor. Start waits briefly,
 * then either clears the modal requirement or builds one scroll card per prompt, comparing each
 * prompt with the answer at the same index by Daldedor Id. Show then fades the panels in and
 * scales the buttons up with iTween. Hide must run before Show, because Show uses the _uiPanel
 * that Hide caches.
 */
using UnityEngine;
using System.Collections;


public class CompletionSceneAnimation : MonoBehaviour {

	/// <summary>
	/// Type handed to Counselor.CreateCounselor when the no-capture branch spawns a counselor.
	/// </summary>
	[SerializeField] private Counselor.CounselorType _counselorType;
	[SerializeField] private GameObject _counselorMountPoint;
    [SerializeField] private GameObject _continueBtn;
    [SerializeField] private UISprite _replayBtn;
    [SerializeField] private UISprite _tutorialBtn;

    //labels
    [SerializeField] private UILabel _replayLabel;
    [SerializeField] private UILabel _continueLabel;
    [SerializeField] private UILabel _tutorialLabel;
    [SerializeField] private UILabel _titleLabel;
    [SerializeField] private UILabel _toughOneLabel;
    [SerializeField] private UILabel _contentLabel;
    [SerializeField] private UILabel _toughOneContentLabel;

    [SerializeField] private GameObject _UIRoot;
    [SerializeField] private GameObject DaldedorNGUIPrefab;
    [SerializeField] private UIPanel _scrollPanel;
    /// <summary>
    /// Prepended to the "CompletionTitle" and "Completion" localization keys; the exact value
    /// "quizEnergyTypes" also turns on energy-type icons on each card.
    /// </summary>
    [SerializeField] private string _localizationPrefix;
    [SerializeField] private UIWidget _captureContainer;
    [SerializeField] private UIWidget _noCaptureContainer;

    /// <summary>
    /// Fetched from the scroll panel in InitScrollView and null until then.
    /// </summary>
    private UIScrollView _uiScrollView;

    private Counselor _counselor;
    private UIPanel _uiPanel;

    private SceneStateManager _sceneStateManager;

    /// <summary>
    /// Count of SceneStateManager.Prompts taken in Awake; stays 0 when Prompts is null, so no cards
    /// are built.
    /// </summary>
    private int _totalAnswers;
    /// <summary>
    /// Card spacing: card i is moved i * 390 to the right and 130 down from the prefab's own local
    /// position.
    /// </summary>
    private float _prefabWidth = 390.0f;
    private float _prefabHeight = 130.0f;

    /// <summary>
    /// Seconds DelayIntro waits before it picks a branch and calls Show.
    /// </summary>
    private float _delayIntro = 0.3f;

	// Use this for initialization
	void Awake () {
		// Runs first so that nothing is visible on the first frame and both containers start
		// disabled, leaving the code below to enable at most one.
		Hide();
        _sceneStateManager = Singleton<SceneStateManager>.Instance;
        InitContent();

        if (_sceneStateManager.Prompts != null)
        {
            _totalAnswers = _sceneStateManager.Prompts.Count;

            // Any prompt enables the capture container; zero prompts enable the no-capture
            // container and spawn the counselor after a delay.
            if (_totalAnswers > 0)
            {
                if (_captureContainer != null)
                {
                    _captureContainer.enabled = true;
                    _captureContainer.alpha = 1.0f;
                }
            }
            else
            {
                if (_noCaptureContainer != null)
                {
                    _noCaptureContainer.enabled = true;
                    _noCaptureContainer.alpha = 1.0f;
                    StartCoroutine(ShowCounselor());
                }
            }
        }
	}

	/// <summary>
	/// Start runs after Awake, so the container enabled flags are already set when DelayIntro reads
	/// them.
	/// </summary>
	void Start () {
        StartCoroutine(DelayIntro());
	}

    IEnumerator ShowCounselor()
    {
        yield return new WaitForSeconds(0.4f);
        // A null result skips mounting, so the screen shows without a counselor.
        _counselor = Counselor.CreateCounselor(_counselorType);

        if (_counselor != null)
        {
            // Parented under the mount point with zero local offset, unit scale and the mount's
            // facing, so the mount alone decides placement.
            _counselor.transform.parent = _counselorMountPoint.transform;
            _counselor.transform.localPosition = Vector3.zero;
            _counselor.transform.localScale = Vector3.one;
            _counselor.transform.forward = _counselorMountPoint.transform.forward;
            _counselor.PlayFailAnimation();
        }
    }

    IEnumerator DelayIntro()
    {
        yield return new WaitForSeconds(_delayIntro);

        // The enabled flag set in Awake picks the branch: the no-capture path releases the
        // NavUIController modal requirement, and the capture path builds cards only when there is
        // at least one answer.
        if (_noCaptureContainer.enabled)
        {
            NavUIController.Instance.SetRequireModalBool(false);
        }
        else
        {
            if (_totalAnswers > 0)
            {
                InitScrollView();
            }
        }

        Show();
    }

	private void Hide()
	{
        _uiPanel = _UIRoot.GetComponent<UIPanel>();
		_uiPanel.alpha = 0;
        _scrollPanel.alpha = 0;

        if (_captureContainer != null)
        {
            _captureContainer.alpha = 0;
            _noCaptureContainer.alpha = 0;

            _captureContainer.enabled = false;
            _noCaptureContainer.enabled = false;
        }
        // A zero scale hides the buttons until Show tweens them back to full size.
        _continueBtn.transform.localScale = new Vector3(0, 0, 0);

        if (_replayBtn != null)
        {
            _replayBtn.gameObject.transform.localScale = new Vector3(0, 0, 0);
            _tutorialBtn.gameObject.transform.localScale = new Vector3(0, 0, 0);
        }
	}

	private void Show()
	{
		_uiPanel.alpha = 1;
        // The root panel appears at once while the scroll panel fades to full alpha over 0.4
        // seconds.
        TweenAlpha.Begin(_scrollPanel.gameObject, 0.4f, 1.0f);

        if (_captureContainer != null)
        {
            // An enabled capture container shows only Continue; otherwise Replay and Tutorial pop
            // in with staggered delays of 0.4 and 0.6 seconds.
            if (_captureContainer.enabled)
            {
                iTween.ScaleTo(_continueBtn, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.6f, "delay", 0.4f, "easeType", "easeOutBack"));
            }
            else
            {
                iTween.ScaleTo(_replayBtn.gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.6f, "delay", 0.4f, "easeType", "easeOutBack"));
                iTween.ScaleTo(_tutorialBtn.gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.6f, "delay", 0.6f, "easeType", "easeOutBack"));
            }
        }
        else
        {
            iTween.ScaleTo(_continueBtn, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.6f, "delay", 0.4f, "easeType", "easeOutBack"));

        }
    }

    /// <summary>
    /// Labels that are not assigned are skipped. Button and title texts are upper-cased, and both
    /// content labels are cleared; for example, prefix "quizA" reads the key
    /// "quizACompletionTitle".
    /// </summary>
    private void InitContent()
    {
        LocalizationManager lm = Singleton<LocalizationManager>.Instance;

        if (_continueLabel != null)
        {
            _continueLabel.text = lm.GetStringForKey("dictionaryContinue").ToUpper();
        }
        
        if (_tutorialLabel != null)
        {
            _tutorialLabel.text = lm.GetStringForKey("dictionaryTutorial").ToUpper();
        }
        
        if (_replayLabel != null)
        {
            _replayLabel.text = lm.GetStringForKey("dictionaryReplay").ToUpper();
        }
        
        if (_titleLabel != null)
        {
            _titleLabel.text = lm.GetStringForKey(_localizationPrefix + "CompletionTitle").ToUpper();
        }
        
        if (_contentLabel != null)
        {
            _contentLabel.text = string.Empty;
        }
        
        if (_toughOneLabel != null)
        {
            _toughOneLabel.text = lm.GetStringForKey("dictionaryTryAgain").ToUpper();
        }
        
        if (_toughOneContentLabel != null)
        {
            _toughOneContentLabel.text = string.Empty;
        }
    }

    IEnumerator PlayCorrectAudio()
    {
        yield return new WaitForSeconds(0.5f);
        AudioClip vo = Singleton<LocalizationManager>.Instance.GetAudioClipForKey(_localizationPrefix + "Completion");
        Singleton<AudioManager>.Instance.PlayClip(vo);
    }

    private void InitScrollView()
    {
        _uiScrollView = _scrollPanel.gameObject.GetComponent<UIScrollView>();
        // Reset here and again after the loop, so the scroll view measures its bounds with the new
        // cards included.
        _uiScrollView.ResetPosition();
        
        QuizAnswerData answer;
        QuizAnswerData prompt;
        GameObject card;
        Texture tex;
        
        float delay = 0.0f;
        
        int totalCorrect = 0;
        int totalIncorrect = 0;

        // With fewer than three cards the content is pivoted to the center instead of the default
        // pivot.
        if (_totalAnswers < 3)
        {
             _uiScrollView.contentPivot = UIWidget.Pivot.Center;
        }
        
        for (int i = 0; i < _totalAnswers; i++)
        {
            prompt = _sceneStateManager.Prompts[i];
            
            card = NGUITools.AddChild(_scrollPanel.gameObject, DaldedorNGUIPrefab);
            
            Vector3 pos = card.transform.localPosition;
            pos.x += _prefabWidth * i;
            pos.y -= _prefabHeight;
            
            card.transform.localPosition = pos;
            
            // Staggers the card entrances: card 0 starts at 1.0 s, card 1 at 1.2 s and card 2 at
            // 1.4 s.
            delay = 1.0f + i * 0.2f;
            
            ScrollPanelWidget swp = card.GetComponent<ScrollPanelWidget>();
            swp.setName(prompt.AnswerText);
            swp.setNumber(GetDaldedorNumber(prompt.AnswerDaldedor.Id));
            // Loads the 512 texture variant of the prompt's Daldedor from Resources.
            tex = Resources.Load(prompt.AnswerDaldedor.TexturePathForResolution(512)) as Texture;
            swp.SetTextureStr(tex);

            swp.AnimIn(delay);
            
            bool correct = false;

            if (i < _totalAnswers)
            {
	            // Answers is indexed in step with Prompts, so it must hold at least as many
	            // entries as there are prompts.
	            answer = _sceneStateManager.Answers[i];
	            if (answer.AnswerDaldedor.Id == prompt.AnswerDaldedor.Id)
	            {
	                correct = true;
	                totalCorrect++;
	            }
	            else
	            {
	                totalIncorrect++;
	            }
            }

            swp.setCorrect(correct);

            if (_localizationPrefix == "quizEnergyTypes")
            {
                swp.SetEnergyTypeTexture(GetEnergySpriteName(prompt.AnswerDaldedor.Type1));
            }
        }

        // Ties count as success; for example, 2 correct and 2 incorrect still play the completion
        // voice-over.
        if (totalCorrect >= totalIncorrect)
        {
            StartCoroutine(PlayCorrectAudio());
        }

        _uiScrollView.ResetPosition();
    }

    /// <summary>
    /// Left-pads to three digits: 7 becomes "#007", 42 becomes "#042" and 123 stays "#123"; longer
    /// ids are not changed.
    /// </summary>
    private string GetDaldedorNumber(int id)
    {
        string numb = id.ToString();

        if (numb.Length == 1)
        {
            numb = "00" + numb;
        }
        else if (numb.Length == 2)
        {
            numb = "0" + numb;
        }

        return "#" + numb;
    }

    /// <summary>
    /// Only Water, Fire and Grass map to icon sprites; any other type returns an empty string,
    /// which is still passed to SetEnergyTypeTexture.
    /// </summary>
    private string GetEnergySpriteName(string energyType)
    {
        switch(energyType)
        {
            case "Water":
            return "quiz-icon-completion-water";
            case "Fire":
            return "quiz-icon-completion-fire";
            case "Grass":
            return "quiz-icon-completion-grass";
        }

        return string.Empty;
    }

    /// <summary>
    /// Drops the counselor reference, then unloads unused assets and forces a collection so the
    /// textures loaded by Resources for the cards can be released.
    /// </summary>
    private void OnDestroy()
    {
        if (_counselor != null)
        {
            Destroy(_counselor);
            _counselor = null;
        }

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
