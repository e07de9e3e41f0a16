/*
 * Plays the three quiz activities, then checks QuizStateManager's scoring and DaldedorQuizData's
 * question generation. Button reads each game's private _correctAnswerIndex by reflection, so a
 * test can tap a right or wrong answer. Start and PlayRightThenWrong script a first visit: one
 * right answer, one wrong, a wait to time-up, then the completion, awards screen, saved record and
 * the return to the island. The generator tests call DaldedorQuizData.Instance in a loop. On each
 * QuizData they check distinct answers, a single correct one and no repeated prompts.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class QuizTests
{
	/// <summary>What the player sees on screen (the shadow, the hidden stage, the tube's energy): the right button's name.</summary>
	static string Button<T>(bool right) where T : MonoBehaviour
	{
		T game = Object.FindObjectOfType<T>();
		int correct = (int)typeof(T).GetField("_correctAnswerIndex", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
		// The index is 0-based and the wrong button is the next one round: with correct index 2,
		// right is button3 and wrong is (2 + 1) % 3 = 0, button1.
		return "button" + ((right ? correct : (correct + 1) % 3) + 1);
	}

	/// <summary>The energy quiz's prompt: the energy icon on the tube the creature floats down.</summary>
	static string TubeIcon() => GameHost.Find("TubeEnergy").GetComponent<UISprite>().spriteName;

	/// <summary>Island, the building, Play, the first-visit tutorial and its Play, the countdown: the first question is up.</summary>
	static TestGame Start(string building)
	{
		var game = new TestGame();
		// Thirteen seconds covers the first-visit tutorial until its Play label shows.
		game.Do("tap " + building, "wait 2", "tap ActivityPlayButton", "wait 13");
		Assert.Contains("PlayLabel: PLAY", game.Do("show"));
		game.Do("tap PlayButton", "wait 7");
		return game;
	}

	static void PlayRightThenWrong<T>(TestGame game, string quizName, float answerWait, float toTimeUp) where T : MonoBehaviour
	{
		// Button reads the current question's index, so the wrong tap is built only after the wait
		// has brought up the next question.
		game.Do("tap " + Button<T>(true), "wait " + answerWait);
		string shown = game.Do("show");
		Assert.Contains("CorrectScore: 1", shown);
		Assert.Contains("IncorrectScore: 0", shown);
		game.Do("tap " + Button<T>(false), "wait " + answerWait);
		Assert.Contains("IncorrectScore: 1", game.Do("show"));
		// toTimeUp is what remains of each quiz's clock after the two answers.
		game.Do("wait " + toTimeUp);
		shown = game.Do("show");
		Assert.Contains("COMPLETE", shown);
		Assert.Contains("Mark: right", shown);
		Assert.Contains("Mark: wrong", shown);
		game.Do("tap ContinueButton", "wait 2");
		shown = game.Do("show");
		Assert.Contains("Score: 1", shown);
		Assert.Contains("YOUR HIGH SCORE IS 1", shown);
		// The saved record's first score is the run's 1.
		Assert.Contains("quiz_state_" + quizName + " = {\"name\":\"" + quizName + "\",\"scores\":[{\"score\":1", game.Do("state"));
		game.Do("tap ExitButton", "wait 3");
		Assert.Contains("scene: Island", game.Do("show"));
	}

	[Fact]
	public void ShadowQuizScoresRightAndWrongUntilTimeUpAndKeepsTheHighScoreForTheNextVisit()
	{
		var game = Start("ShadowQuizBuilding");
		PlayRightThenWrong<QuizGame>(game, "ShadowQuiz", 1.5f, 30f);
		// The next visit goes straight to the game; a worse run keeps the best score.
		game.Do("tap ShadowQuizBuilding", "wait 2", "tap ActivityPlayButton", "wait 9");
		game.Do("tap " + Button<QuizGame>(false), "wait 32", "tap ContinueButton", "wait 2");
		string shown = game.Do("show");
		Assert.Contains("Score: 0", shown);
		Assert.Contains("YOUR HIGH SCORE IS 1", shown);
		// Play again without answering: nothing to list, so the completion offers replay and the tutorial.
		game.Do("tap PlayAgainButton", "wait 45");
		shown = game.Do("show");
		Assert.Contains("ToughOne: TRY AGAIN!", shown);
		Assert.DoesNotContain("ContinueLabel", shown);
		game.Do("tap TutorialButton", "wait 11");
		Assert.Contains("ShadowCalloutLabel", game.Do("show"));
	}

	[Fact]
	public void EvolutionQuizPicksTheHiddenStage()
	{
		PlayRightThenWrong<QuizEvolutionGame>(Start("EvolutionQuizBuilding"), "EvolutionQuiz", 4f, 40f);
	}

	[Fact]
	public void EnergyQuizPicksTheStrongCreatureAndMovesOnWhenTheCreatureLeaves()
	{
		var game = Start("EnergyQuizBuilding");
		string first = TubeIcon();
		game.Do("wait 7");
		Assert.StartsWith("quiz-tube-icon-", first);
		Assert.StartsWith("quiz-tube-icon-", TubeIcon());
		Assert.NotEqual(first, TubeIcon());   // the next creature, of the other energy type
		PlayRightThenWrong<QuizEnergyTypesGame>(game, "EnergyType", 2f, 38f);
	}

	[Fact]
	public void AwardsLightTheBestScoresMedalsAndRaiseTheAwardToTheRunsLevel()
	{
		var game = new TestGame();
		// The seeded best of 13 beats the bronze and silver goals, which are hidden, while gold's
		// 16 still shows and award 3 is saved at level 2.
		QuizStateManager.Instance.AddQuizScore("EnergyType", 13f);
		SceneStateManager.Instance.QuizName = "EnergyType";
		SceneStateManager.Instance.Score = 9f;
		Object.Instantiate(Resources.Load<GameObject>("Prefabs/QuizEnergyType/Awards"));
		string shown = game.Do("wait 1", "show");
		Assert.Contains("Score: 9", shown);
		Assert.Contains("YOUR HIGH SCORE IS 13", shown);
		Assert.DoesNotContain("BronzeGoal", shown);
		Assert.DoesNotContain("SilverGoal", shown);
		Assert.Contains("GoldGoal: 16", shown);
		Assert.Contains("award_state_3 = 2", game.Do("state"));
	}

	[Fact]
	public void ScoresAreFlooredAndTheBestIsTheHighestOrTheFastest()
	{
		new TestGame();
		QuizStateManager q = QuizStateManager.Instance;
		Assert.Equal(0f, q.GetHighestScore("Q"));
		Assert.Equal(0f, q.GetHighestScoreTimed("Q"));
		Assert.True(q.IsHighScoreTimed(30f, "Q"));   // the first timed result is the best
		q.AddQuizScore("Q", 7.9f);
		q.AddQuizScore("Q", 0f);
		// Scores are floored as stored: 7.9 becomes 7 and 12.5 becomes 12.
		q.AddQuizScore("Q", 12.5f);
		Assert.Equal(new[] { 7f, 0f, 12f }, q.GetQuizScores("Q"));
		Assert.Equal(12f, q.GetHighestScore("Q"));
		// IsHighScore is strict: equalling the best of 12 is not a new high score.
		Assert.False(q.IsHighScore(12f, "Q"));
		Assert.True(q.IsHighScore(13f, "Q"));
		// Timed: the lowest positive score wins; zero never counts.
		Assert.Equal(7f, q.GetHighestScoreTimed("Q"));
		Assert.True(q.IsHighScoreTimed(6f, "Q"));
		Assert.False(q.IsHighScoreTimed(7f, "Q"));
		q.AddQuizScore("T", 1500f);
		// With this score as the only entry, the timed best stays 0.
		Assert.Equal(0f, q.GetHighestScoreTimed("T"));
	}

	[Fact]
	public void GuessQuizHasOneRightAnswerAndNeverRepeatsAPromptUntilReset()
	{
		new TestGame();
		DaldedorQuizData data = DaldedorQuizData.Instance;
		var prompts = new System.Collections.Generic.HashSet<int>();
		for (int i = 0; i < 15; i++)
		{
			QuizData quiz = data.GenerateGuessDaldedorQuiz(3);
			Assert.Equal(3, quiz.Answers.Select(a => a.AnswerDaldedor.Id).Distinct().Count());
			Assert.Same(quiz.PromptData, quiz.Answers.Single(a => a.IsCorrect));
			Assert.False(quiz.PromptData.AnswerDaldedor.IsLegendary);
			// HashSet.Add returns false on a repeat, so fifteen prompts must all be new.
			Assert.True(prompts.Add(quiz.PromptData.AnswerDaldedor.Id));
		}
	}

	[Fact]
	public void EvolutionQuizHidesEachStageOfAChainInTurnFromTheFollowingGenerations()
	{
		new TestGame();
		DaldedorQuizData data = DaldedorQuizData.Instance;
		data.Reset();
		var asked = new System.Collections.Generic.List<string>();
		var bases = new System.Collections.Generic.List<string>();
		for (int i = 0; i < 12; i++)
		{
			QuizData quiz = data.GenerateEvolutionDaldedorQuiz(3);
			Daldedor[] chain = quiz.PromptData.AnswerDaldedorEvolution;
			Assert.All(chain, Assert.NotNull);
			// The chain holds the stages in the order of its base's Evolutions names.
			Assert.Equal(chain[0].Evolutions, chain.Select(d => d.Name).ToArray());
			// The last stage belongs to generation 3, matched by Id through IdComparer.
			Assert.Contains(chain[2], DaldedorData.Instance.GetDaldedorForGeneration(DaldedorData.DaldedorGeneration.Generation3), new IdComparer());
			// Stage is the position of the hidden creature in its chain: 0 for the base, 1 for the
			// middle.
			int stage = System.Array.IndexOf(chain, quiz.PromptData.AnswerDaldedor);
			// A chain's first visit hides its base, the next one the middle stage.
			Assert.Equal(bases.Count(b => b == chain[0].Name), stage);
			// The same chain never comes back within the two previous questions.
			Assert.DoesNotContain(chain[0].Name, bases.Skip(System.Math.Max(0, bases.Count - 2)));
			Assert.DoesNotContain(quiz.PromptData.AnswerDaldedor.Name, asked);
			Assert.Equal(3, quiz.Answers.Count);
			Assert.Contains(quiz.PromptData, quiz.Answers);
			asked.Add(quiz.PromptData.AnswerDaldedor.Name);
			bases.Add(chain[0].Name);
		}
	}

	[Fact]
	public void EnergyQuizHasExactlyOneAnswerStrongAgainstThePromptAndAlternatesTypes()
	{
		new TestGame();
		DaldedorQuizData data = DaldedorQuizData.Instance;
		data.Reset();
		string last = null;
		for (int i = 0; i < 10; i++)
		{
			QuizData quiz = data.GenerateEnergyDaldedorQuiz();
			string type = quiz.PromptData.AnswerDaldedor.Type1;
			// The prompt's type changes every question.
			Assert.NotEqual(last, type);
			Assert.Equal(3, quiz.Answers.Count);
			QuizAnswerData right = quiz.Answers.Single(a => a.IsCorrect);
			Assert.Equal(type, right.AnswerDaldedor.Effective);
			// Exactly one answer's Effective equals the prompt's type, and it is the correct one.
			Assert.Single(quiz.Answers, a => a.AnswerDaldedor.Effective == type);
			last = type;
		}
	}

	/// <summary>
	/// Compares creatures by integer Id, which also serves as the hash.
	/// </summary>
	class IdComparer : System.Collections.Generic.IEqualityComparer<Daldedor>
	{
		public bool Equals(Daldedor a, Daldedor b) => a.Id == b.Id;
		public int GetHashCode(Daldedor d) => d.Id;
	}
}
