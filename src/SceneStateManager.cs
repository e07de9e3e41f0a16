using System.Collections.Generic;

/// <summary>
/// Results of the current activity run, written by a game and read by its completion and awards
/// screens.
/// </summary>
public class SceneStateManager : Singleton<SceneStateManager>
{
	protected SceneStateManager()
	{
		ResetState();
	}

	public string QuizName { get; set; }

	/// <summary>
	/// Seconds for timed activities (lower is better), otherwise points.
	/// </summary>
	public float Score { get; set; }

	public bool IsHighScore { get; set; }

	public List<Daldedor> Daldedor { get; private set; }

	public List<Card> Cards { get; private set; }

	public List<QuizAnswerData> Prompts { get; private set; }

	/// <summary>
	/// The player's answers, index-aligned with Prompts.
	/// </summary>
	public List<QuizAnswerData> Answers { get; private set; }

	public void ResetState()
	{
		QuizName = null;
		Score = 0f;
		IsHighScore = false;
		Daldedor = new List<Daldedor>();
		Cards = new List<Card>();
		Prompts = new List<QuizAnswerData>();
		Answers = new List<QuizAnswerData>();
	}
}
