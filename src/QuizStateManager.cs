/*
 * Stores a history of quiz results for each quiz name, as one JSON string in StateManager under
 * "quiz_state_" plus the name. Each entry holds a floored score and a tick timestamp. The readers
 * parse that string again on every call and derive either the highest score or, for timed quizzes,
 * the lowest positive score.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class QuizStateManager : Singleton<QuizStateManager>
{
    protected QuizStateManager()
    {
    }

    private const string _quizStatePrefix = "quiz_state_";

    public void AddQuizScore(string quizName, float score)
    {
        // Scores are floored before saving: 7.9 is stored as 7.
        score = Mathf.Floor(score);
        string quizData = Singleton<StateManager>.Instance.GetString(_quizStatePrefix + quizName);

        // An empty or missing stored string starts a new object holding the quiz name and an empty
        // scores array. Otherwise the existing record is parsed and extended.
        JSONNode quizDataJSONNode = (quizData != null && quizData.Length > 0) ? JSON.Parse(quizData) : GenerateNewQuizState(quizName);

        quizDataJSONNode["scores"].Add( GenerateNewQuizItem( score ) );

        Singleton<StateManager>.Instance.SetString(_quizStatePrefix + quizName, quizDataJSONNode.ToString());
    }

    public List<float> GetQuizScores(string quizName)
    {
        JSONNode state = GetQuizState(quizName);
        List<float> result = new List<float>();
        if (state == null) return result;
        foreach (JSONNode jsonScore in state["scores"].Childs)
        {
            result.Add( jsonScore["score"].AsFloat );
        }

        return result;
    }

    public float GetHighestScore(string quizName)
    {
        JSONNode state = GetQuizState(quizName);
        if (state == null) return 0.0f;

        float result = 0.0f;

        foreach (JSONNode jsonScore in state["scores"].Childs)
        {
            float score = jsonScore["score"].AsFloat;
            // Starts at 0, so negative scores never win, and an empty history returns 0.
            result = ( score > result ) ? score : result;
        }

        return result;
    }

    public float GetHighestScoreTimed(string quizName)
    {
        JSONNode state = GetQuizState(quizName);
        if (state == null) return 0.0f;

        // Lower is better. 1000 acts as a sentinel, so only positive scores below 1000 can win. If
        // none qualify, 0 is returned. Example: scores 0, 42 and 37 give 37.
        float result = 1000.0f;

        foreach (JSONNode jsonScore in state["scores"].Childs)
        {
            float score = jsonScore["score"].AsFloat;
            if(score > 0.0f)
            	result = ( score < result ) ? score : result;
        }
        if (result == 1000.0f) return 0.0f;

        return Mathf.Floor(result);
    }

    public bool IsHighScore(float score, string quizName)
    {
        var currHighest = GetHighestScore(quizName);
        // This is a strict comparison, so matching the current best is not a new high score.
        return (score > currHighest);
    }

    public bool IsHighScoreTimed(float score, string quizName)
    {
        var currHighest = GetHighestScoreTimed(quizName);
        // A best of 0 means no timed score is stored yet, so any positive time is the best.
        return (currHighest == 0.0f) ? (score > 0.0f) : (score < currHighest);
    }

    private JSONClass GenerateNewQuizState(string quizName)
    {
        JSONClass quizState = new JSONClass();
        quizState.Add("name", new JSONData(quizName));
        quizState.Add("scores", new JSONArray());

        return quizState;
    }

    private JSONClass GenerateNewQuizItem(float score)
    {
        JSONClass currScore = new JSONClass();
        currScore.Add("score", new JSONData(score));
        currScore.Add("timestamp", new JSONData((double)System.DateTime.Now.Ticks));

        return currScore;
    }

    private JSONNode GetQuizState(string quizName)
    {
        string quizData = Singleton<StateManager>.Instance.GetString(_quizStatePrefix + quizName);
        if ( quizData == null || quizData.Length == 0 ) return null;

        JSONNode quizDataJSONNode = JSON.Parse(quizData);

        return quizDataJSONNode;
    }
}
