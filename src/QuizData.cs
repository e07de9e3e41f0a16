/*
 * Builds one quiz question from a prompt localization key, an optional QuizAnswerData prompt
 * payload and a list of answers; like answer text, the prompt text is looked up on each read.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuizData {
    private string _promptLocalizationKey;
    private QuizAnswerData _promptQuizData;
    private List<QuizAnswerData> _answers;

    public QuizData(string promptLocalizationKey) {
        _promptLocalizationKey = promptLocalizationKey;
        _answers = new List<QuizAnswerData>();
    }

    public string PromptText {
        get { return LocalizationManager.Instance.GetStringForKey(_promptLocalizationKey); }
    }

    public QuizAnswerData PromptData {
        get { return _promptQuizData; }
        set { _promptQuizData = value; }
    }

    public List<QuizAnswerData> Answers {
        get { return _answers; }
        set { _answers = value; }
    }

    public string PromptLocalizationKey {
        get { return _promptLocalizationKey; }
        set { _promptLocalizationKey = value; }
    }


    public void AddAnswer(QuizAnswerData answer) {
		// Skips null and any answer already in the list; since QuizAnswerData does not override
		// Equals, that check is by reference, and the Answers setter bypasses it entirely.
		if (answer != null && !_answers.Contains(answer)) {
			_answers.Add(answer);
		}
    }
}
