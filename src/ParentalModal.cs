/*
 * Shows a multiplication problem that must be answered on a number pad before a gated action can
 * go on. Awake checks the serialized labels, hides the window, fills the localized text and a new
 * problem, then fades the window in. Each digit press adds to the typed answer and checks it. A
 * right answer raises OnParentalModalAcceptClose and destroys the modal; a wrong answer of full
 * length shows a try-again message, locks the pad for 1.5 seconds and sets a new problem.
 */
using UnityEngine;
using System.Collections;

public class ParentalModal : MonoBehaviour 
{

    public delegate void OnCloseHandler ();

    /// <summary>
    /// Raised only by a correct answer or OnCloseAccept, just before the modal is destroyed;
    /// OnClose destroys it without raising this.
    /// </summary>
    public event OnCloseHandler OnParentalModalAcceptClose;

    [SerializeField]
    private UILabel _headLabel;

    [SerializeField]
    private UILabel _titleLabel;

    [SerializeField]
    private UILabel _problemLabel;

    [SerializeField]
    private UILabel _answerInputLabel;

    [SerializeField]
    private GameObject _modalWindow;

    [SerializeField]
    private UIButton[] _numButtons;

    private string _failureString;

    private int _answer;

    private int _ranNumMin = 1;

    private int _ranNumMax = 15;

    private string _yourAnswerString = string.Empty;


    void Awake()
    {
        if (_headLabel == null) {
            Debug.LogError ("_headLabel must be defined", this);
        }

        if (_titleLabel == null) {
            Debug.LogError ("_titleLabel must be defined", this);
        }

        if (_problemLabel == null) {
            Debug.LogError ("_problemLabel must be defined", this);
        }

        if (_answerInputLabel == null) {
            Debug.LogError ("_answerInputLabel must be defined", this);
        }

        if (_modalWindow == null) {
            Debug.LogError ("_modalWindow must be defined", this);
        }

        // Sets alpha to 0 at once, so the 0.4 second fade in ShowModal starts from hidden.
        Hide ();

		InitContent ();

		ShowModal ();
    }
		
	void InitContent () {
        _headLabel.text = LocalizationManager.Instance.GetStringForKey ("parentalModalHead");

        _titleLabel.text = LocalizationManager.Instance.GetStringForKey ("parentalModalTitle");

        _failureString = LocalizationManager.Instance.GetStringForKey ("parentalModalTryAgain");

		CreateRandomProblem ();
	}

    void Hide() {
        TweenAlpha.Begin(_modalWindow, 0, 0);
	}

	void ShowModal () {


        TweenAlpha.Begin(_modalWindow, 0.4f, 1);
	}

	void CreateRandomProblem () {
		// Random.Range on ints leaves out the upper bound, so each factor is 1 to 14 and the
		// answer 1 to 196.
		int ranA = Random.Range (_ranNumMin, _ranNumMax);
		int ranB = Random.Range (_ranNumMin, _ranNumMax);
		_answer = ranA * ranB;
		string problem = ranA.ToString () + " x " + ranB.ToString () + " =";

		_yourAnswerString = string.Empty;

		_problemLabel.text = problem;
		_answerInputLabel.text = string.Empty;


	}

    void CheckAnswer () {
        _answerInputLabel.text = _yourAnswerString;
        // Judges only whole answers: for 7 x 8 = 56, pressing 5 gives one digit against two and
        // waits, then 4 gives 54, two digits, and is denied. A leading 0 is denied at once.
        int guess = int.Parse(_yourAnswerString);

        if (guess == _answer) {
			AcceptParentalModal ();
        }
        else if (guess.ToString().Length == _answer.ToString().Length || guess == 0) {
			DenyParentalModal ();
		}
	}

	void AnimLabel (UILabel label) {
		GameObject go = label.gameObject;
		go.transform.localScale = new Vector3 (0.7f, 0.7f, 0.7f);
		iTween.Stop (go);
		iTween.ScaleTo (go, iTween.Hash ("scale", new Vector3 (1f, 1f, 1f), "time", 0.3f, "easeType", "easeOutBack", "islocal", true));
	}


	void AcceptParentalModal () {
		if (OnParentalModalAcceptClose != null) {
			OnParentalModalAcceptClose.Invoke ();
		}
		Destroy (this.gameObject);
	}

	void DenyParentalModal () {
        _answerInputLabel.text = _failureString;
		DisableNumberButtons ();
        // The number buttons are enabled again only after the coroutine has set the next problem.
        StartCoroutine(StartWaitForNewQuiz());
	}

    IEnumerator StartWaitForNewQuiz()
    {
        yield return new WaitForSeconds(1.5f);

        CreateRandomProblem ();

        EnableNumberButtons ();
    }

    void EnableNumberButtons() {
        for (int i = 0; i < _numButtons.Length; i++) {
            _numButtons[i].enabled = true;
        }
    }

    void DisableNumberButtons() {
        for (int i = 0; i < _numButtons.Length; i++) {
            _numButtons [i].enabled = false;
        }
    }

    public void OnCloseAccept() {
        AcceptParentalModal();
    }

    public void OnCalculatorButtonPress()
    {
        UIButton button = UIButton.current;
        string buttonName = button.name;
        int buttonLength = buttonName.Length;
        // The digit is the last character of the button's name, so a button named Num7 adds 7; the
        // label on its first child gets a short scale bounce.
        int numberPushed = int.Parse(buttonName.Substring(buttonLength - 1, 1));
        UILabel buttonLabel = button.transform.GetChild(0).GetComponent<UILabel>();
        if (buttonLabel != null)
        {
            AnimLabel(buttonLabel);
        }
        _yourAnswerString += numberPushed.ToString();
        CheckAnswer();
    }

    public void OnClose()
	{
		Destroy (this.gameObject);
	}
	
	void OnDestroy(){

		Resources.UnloadUnusedAssets ();
		System.GC.Collect ();
	}
}
