/*
 * Plays the grass capture activity by dragging the ball, then checks pins, saved state, medals and
 * timing. InGame passes through the intro and the tutorial's pages. Before Play, it sets Targets
 * on the game prefab, so the round that spawns uses that count. The "state" command returns saved
 * key lines and JSON quiz records, which the tests match with regular expressions. The Theory
 * skips play: it seeds a best time and a run score, then instantiates the awards screen directly.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class PokeCaptureTests
{
	/// <summary>
	/// Throw flicks straight up by 200; ThrowWide drags 300 sideways, so the ball misses.
	/// </summary>
	const string Throw = "drag PokeBall(Clone) 0 200", ThrowWide = "drag PokeBall(Clone) 300 100";

	/// <summary>Island, building, Play, the grass stage, the intro and the tutorial's three pages, then the countdown.</summary>
	static TestGame InGame(int targets = 3)
	{
		var game = new TestGame();
		game.Do("tap PokeCaptureBuilding", "wait 2", "tap ActivityPlayButton", "wait 3", "tap GrassSelection", "wait 3");
		// Changes the loaded prefab asset after the stage is picked and before PlayButton, so the
		// game screen built after Play spawns this many targets.
		Resources.Load<PokeCaptureManager>("Prefabs/PokeCapture/Game").Targets = targets;   // the game screen's inspector value
		Assert.Contains("IntroContent: FLICK THE BALL", game.Do("show"));
		game.Do("tap PlayButton", "wait 4");
		Assert.Contains("Page1Label:", game.Do("show"));
		game.Do("swipe left", "wait 1", "tap PageButton3", "wait 1");
		Assert.Contains("Page3UltraballLabel:", game.Do("show"));
		game.Do("tap TutorialPlayButton", "wait 8");
		Assert.Contains("LiveCurrentTimeLabel: 0:0", game.Do("show"));   // the game's clock runs
		return game;
	}

	/// <summary>
	/// Counts the pattern's non-overlapping matches.
	/// </summary>
	static int Count(string text, string pattern) => Regex.Matches(text, pattern).Count;

	[Fact]
	public void CatchingEveryTargetGrantsTheirPinsAndAMedalByTime()
	{
		var game = InGame();
		for (int i = 0; i < 60 && game.Do("show").Contains("LiveCurrentTimeLabel"); i++) game.Do(Throw, "wait 1");
		game.Do("wait 3");
		string completion = game.Do("show");
		// The title and the number of name labels must both say six.
		Assert.Contains("CompletionTitle: YOU GOT 6 PINS", completion);
		Assert.Equal(6, Count(completion, "DaldedorName: "));
		string state = game.Do("state");
		// Pin keys end in a number that can be negative, hence the optional minus.
		Assert.Equal(6, Count(state, @"pin_state_-?\d+ = 1"));
		// The first stored PokeCaptureGrass score is the round's time in whole seconds.
		int time = int.Parse(Regex.Match(state, @"PokeCaptureGrass"",""scores"":\[\{""score"":(\d+)").Groups[1].Value);
		Assert.InRange(time, 10, 80);
		game.Do("tap ContinueButton", "wait 3");
		string awards = game.Do("show");
		// The awards screen shows that time through UnitConversion.SecondsToMinutes.
		Assert.Contains("CurrentScore: " + UnitConversion.SecondsToMinutes(time), awards);
		Assert.Matches(@"award_state_4 = [123]", game.Do("state"));
		game.Do("tap ExitButton", "wait 4");
		Assert.Contains("scene: Island", game.Do("show"));
	}

	[Fact]
	public void MissingUntilTimeIsUpSavesTheFullTimeAndGrantsNothing()
	{
		var game = InGame();
		game.Do(ThrowWide);
		Assert.True(Object.FindObjectOfType<PokeBall>().IsThrown);
		for (int i = 0; i < 10; i++) game.Do("wait 1", ThrowWide);
		var manager = Object.FindObjectOfType<PokeCaptureManager>();
		// The last Timer is the game clock. At 12.3 seconds elapsed this waits (int)79.2 = 79,
		// landing at 91.3, past the 90-second limit.
		game.Do("wait " + (int)(91.5f - manager.gameObject.GetComponents<Timer>().Last().CurrentTime));   // just past time-up
		Assert.True(manager.UIGameOverTexture.gameObject.activeSelf);
		Assert.Equal(Vector3.one, manager.UIGameOverTexture.transform.localScale);   // the game-over image pops in to full size
		game.Do("wait 10");
		string shown = game.Do("show");
		Assert.Contains("ToughOneLabel: TRY AGAIN!", shown);
		Assert.Contains("ReplayLabel:", shown);
		string state = game.Do("state");
		Assert.DoesNotContain("pin_state_", state);
		Assert.DoesNotContain("award_state_", state);
		// A round that times out saves the full 90.
		Assert.Contains(@"""scores"":[{""score"":90", state);
		game.Do("tap ReplayButton", "wait 7");
		// The saved best of 90 seconds shows as 1:30 on replay.
		Assert.Contains("LiveBestTimeLabel: 1:30", game.Do("show"));
	}

	[Fact]
	public void AnUltraBallTakesTwoWeightAndTheThirdPointCatches()
	{
		var game = InGame();
		// The hit target's weight falls from 3 to 1, so an ultra ball removes two.
		game.Do("wait 1", "tap UltraBall1", Throw, "wait 1");
		DaldedorTarget first = Object.FindObjectsOfType<DaldedorTarget>().Single(t => t._weight < 3);
		Assert.Equal(1, first._weight);
		var manager = Object.FindObjectOfType<PokeCaptureManager>();
		// The used ball's icon is faded to zero and comes back at full alpha after the next hit.
		Assert.Equal(0f, manager.UIPokeBalls[0].alpha);
		game.Do(Throw, "wait 1");
		Assert.True(first._weight <= 0);
		Assert.Equal(1f, manager.UIPokeBalls[0].alpha);
		game.Do("wait 1");
		// Unity's bool test on a destroyed object is false, so the caught target is gone one
		// second later.
		Assert.False(first);
	}

	[Fact]
	public void FourTargetsOnThreeRailsAllSpawn()
	{
		InGame(4);
		Assert.Equal(4, Object.FindObjectOfType<PokeBall>().Targets.Count);
	}

	[Fact]
	public void AFlickJustShortOf200IsNoFasterThanTheCap()
	{
		var game = InGame();
		PokeBall ball = Object.FindObjectOfType<PokeBall>();
		// Targets are raised 50 units so nothing stops the ball before its velocity is read.
		foreach (DaldedorTarget target in ball.Targets) target.transform.position += new Vector3(0f, 50f, 0f);   // out of the ball's way
		game.Do("drag PokeBall(Clone) 0 190");
		Assert.True(ball.IsThrown);
		// Upper bound 0.5 + 17.5 / 1.4 = 13.0.
		Assert.InRange(ball.GetComponent<Rigidbody>().velocity.z, 10f, 0.5f + 17.5f / 1.4f);   // the forward factor stops at 17.5
	}

	/// <summary>Tiers are upper bounds on the best time (bronze 80, silver 60, gold 45); the award level only rises.</summary>
	[Theory]
	[InlineData(85f, 0, "BronzeTime: 1:20")]
	[InlineData(70f, 1, "SilverTime: 1:00")]
	[InlineData(50f, 2, "GoldTime: 0:45")]
	[InlineData(45f, 3, null)]
	public void TheMedalsFollowTheBestTime(float best, int level, string stillLocked)
	{
		new TestGame();
		// The run score of 90 is above every tier, so the seeded best decides the level: 85 is
		// over 80 and gives level 0, while 45 meets gold and gives level 3.
		QuizStateManager.Instance.AddQuizScore("PokeCaptureGrass", best);
		SceneStateManager.Instance.QuizName = "PokeCaptureGrass";
		SceneStateManager.Instance.Score = 90f;
		Object.Instantiate(Resources.Load<ActivityScene>("Prefabs/PokeCapture/Awards"));
		HostLoop.Run(2f);
		Assert.Equal((Award.AchievementLevel)level, PinAwardStateManager.Instance.GetAwardByReference("PokeCaptureGrass").AchievedLevel);
		// The visible labels ending in "Time", other than CurrentTime, are the goals still locked;
		// each level reached hides one.
		var locked = UILabel.VisibleLabels().Where(l => l.name.EndsWith("Time") && l.name != "CurrentTime").Select(l => l.name + ": " + l.text).ToList();
		Assert.Equal(3 - level, locked.Count);
		if (stillLocked != null) Assert.Contains(stillLocked, locked);
	}
}
