/*
 * Describes one quiz answer: a localization key turned into text on each read, a correctness flag,
 * and optional texture, audio clip, arbitrary object and Daldedor values that callers attach
 * through setters after construction.
 */
using UnityEngine;
using System;

public class QuizAnswerData {
    private string _answerLocalizationTextKey;

    private Texture2D _answerTexture;
    private AudioClip _answerAudioClip;
    private System.Object _answerObject;

    private Daldedor _answerDaldedor;
    /// <summary>
    /// Array of Daldedor values, null until a caller assigns it.
    /// </summary>
    private Daldedor[] _answerDaldedorEvolution;

    private bool _isCorrect;

    public QuizAnswerData(string answerLocalizationTextKey, bool correct) {
        _answerLocalizationTextKey = answerLocalizationTextKey;
        _isCorrect = correct;
    }

    public string AnswerText {
        // The key is looked up on every read and the result is not cached, so each access goes
        // through LocalizationManager again.
        get { return LocalizationManager.Instance.GetStringForKey(_answerLocalizationTextKey); }
    }

    public bool IsCorrect {
        get { return _isCorrect; }
        set { _isCorrect = value; }
    }

    public Texture2D AnswerTexture {
        get { return _answerTexture; }
        set { _answerTexture = value; }
    }

    public AudioClip AnswerAudioClip {
        get { return _answerAudioClip; }
        set { _answerAudioClip = value; }
    }

    public System.Object AnswerObject {
        get { return _answerObject; }
        set { _answerObject = value; }
    }

    public Daldedor AnswerDaldedor {
        get { return _answerDaldedor; }
        set { _answerDaldedor = value; }
    }

    public Daldedor[] AnswerDaldedorEvolution {
        get { return _answerDaldedorEvolution; }
        set { _answerDaldedorEvolution = value; }
    }

}
