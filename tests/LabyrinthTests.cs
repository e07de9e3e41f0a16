/*
 * Plays the Labyrinth activity by tapping through its first visit and rolling balls with tilt
 * commands. It checks scoring, level picking, levels downloaded from a local GameServer, level
 * order and ball limits. Server tests point the game at the server through GAME_SERVER_URL before
 * the TestGame starts and clear it in finally. Here locates the test source folder, so the
 * LabyrinthServer fixture is served from the source tree.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WelreVik;
using Xunit;

public class LabyrinthTests
{
	static readonly string[] FirstVisit =
	{
		"tap LabyrinthBuilding", "wait 2", "tap ActivityPlayButton", "wait 3", "tap GrassSelection", "wait 3",
		"tap NextIntroButton", "wait 2", "tap NextIntroButton", "wait 5", "tap TutorialPlayButton", "wait 7",
	};

	// One ball placed at the start corner and rolled once round the ring corridor, where the creatures stand.
	static string[] Round(string ball) => new[] { "tap " + ball, "wait 1.5", "tilt 0 1", "wait 2", "tilt 1 0", "wait 2", "tilt 0 -1", "wait 2", "tilt -1 0", "wait 2", "tilt 0 0" };

	/// <summary>
	/// The compiler fills in CallerFilePath with this source file's path, so the result is the
	/// folder holding the tests.
	/// </summary>
	static string Here([System.Runtime.CompilerServices.CallerFilePath] string file = null) => Path.GetDirectoryName(file);

	[Fact]
	public void CatchingEveryCreatureScoresTheTimeAndHandsThePinsOn()
	{
		var game = new TestGame();
		game.Do(FirstVisit);
		// Three rounds, two with the great ball and one with the ultra ball, each rolled once
		// round the ring. The trailing wait lets the completion screen appear.
		game.Do(Round("GreatBallButton").Concat(Round("GreatBallButton")).Concat(Round("UltraBallButton")).Append("wait 4").ToArray());
		string completion = game.Do("show");
		Assert.Contains("CompletionTitle: YOU GOT 3 PINS", completion);
		// Each caught creature adds one DaldedorName line to the completion screen.
		Assert.Equal(3, completion.Split('\n').Count(l => l.StartsWith("DaldedorName:")));
		// The pattern accepts a score from 20 to 39: a 2 or 3 followed by one more digit.
		Assert.Matches("quiz_state_LabyrinthGrass = .*\"score\":(2|3)\\d", game.Do("state"));
		game.Do("tap ContinueButton", "wait 3");
		Assert.Contains("AwardsTitle: YOUR TIME:", game.Do("show"));
	}

	[Fact]
	public void APickedLevelPlayedToTimeUpSavesOneScoreAndShowsTheCompletionScreen()
	{
		var game = new TestGame();
		game.Do(FirstVisit);
		// The 50 s wait outlasts the round. The scores array must then hold exactly one entry,
		// whose score is 45.
		game.Do("tap OpenLevelSelectButton", "wait 1", "tap LevelButton(Clone)", "wait 50");
		Assert.Contains("ToughOneLabel: TRY AGAIN!", game.Do("show"));
		Assert.Matches("\"scores\":\\[\\{\"score\":45,[^}]*}]", game.Do("state"));
	}

	[Fact]
	public void ALevelDownloadedFromTheGameServerIsPlayable()
	{
		// The using declaration disposes the server when the test ends, after the finally has
		// cleared the variable.
		using var server = new GameServer(Path.Combine(Here(), "LabyrinthServer"));
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
		try
		{
			var game = new TestGame();
			game.Do(FirstVisit);
			// The level is downloaded during the first visit and saved as GrassDownload.json under
			// Labyrinth in the data folder.
			Assert.True(File.Exists(Path.Combine(game.DataDir, "Labyrinth", "GrassDownload.json")));
			Assert.Contains("LabyrinthLevelLastUpdate = 2026-12-01", game.Do("state"));
			// The picker lists the downloaded level last; picking it rebuilds the board with it.
			Assert.Contains("LevelButtonText: Meadow Download", game.Do("show"));
			game.Do("tap OpenLevelSelectButton", "wait 1", "tap LevelButton(Clone)", "wait 1");
			Assert.Contains("CurrentLevelText: CurrentLevel: Meadow Download", game.Do("show"));
		}
		finally { Environment.SetEnvironmentVariable("GAME_SERVER_URL", null); }
	}

	[Fact]
	public void ANewManifestIsReportedOnceItsLevelsAreSavedAndAFailedLevelIsFetchedOnTheNextCheck()
	{
		// A fresh temp folder is served holding only the manifest, so the first check finds a
		// manifest whose level file cannot be fetched.
		string source = Path.Combine(Here(), "LabyrinthServer", "labyrinth"), root = Path.Combine(Path.GetTempPath(), "game-server-" + Guid.NewGuid().ToString("N")), served = Path.Combine(root, "labyrinth");
		Directory.CreateDirectory(served);
		File.Copy(Path.Combine(source, "manifest.json"), Path.Combine(served, "manifest.json"));
		using var server = new GameServer(root);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
		try
		{
			var game = new TestGame();
			string level = Path.Combine(game.DataDir, "Labyrinth", "GrassDownload.json");
			var calls = new List<string>();
			// Check starts the asynchronous check with the argument 10f. It records the reported
			// flag together with whether the level file existed at callback time, and waits 2 s
			// for it to finish.
			void Check() { LabyrinthLevelManager.Instance.CheckIfNewAsync(10f, isNew => calls.Add(isNew + " " + File.Exists(level))); game.Do("wait 2"); }
			// The manifest's level file is missing at first, then served.
			Check();
			File.Copy(Path.Combine(source, "GrassDownload.json"), Path.Combine(served, "GrassDownload.json"));
			Check();
			// The first check reports not new with no file, and the second reports new with the
			// file present. A manifest counts as new only after its level is saved.
			Assert.Equal(new[] { "False False", "True True" }, calls);
			Assert.Contains("LabyrinthLevelLastUpdate = 2026-12-01", game.Do("state"));
		}
		finally { Environment.SetEnvironmentVariable("GAME_SERVER_URL", null); Directory.Delete(root, true); }
	}

	[Fact]
	public void LevelsComeInIdOrderAndWrapAround()
	{
		var game = new TestGame();
		game.Do(FirstVisit);
		var data = LabyrinthData.Instance;
		// Three successive Rock requests give ids 1, 2, 1: the rock levels come in id order and
		// the list wraps back to the start.
		Assert.Equal(new[] { 1, 2, 1 }, Enumerable.Range(0, 3).Select(_ => data.GetBoardLayout(LevelType.Rock).LevelId));
		// JSON with only a LevelId parses to null rather than an empty layout.
		Assert.Null(BoardLayout.FromJSON(SimpleJSON.JSON.Parse("{\"LevelId\":4}")));
	}

	[Fact]
	public void SpecialBallsAreLimitedAndBoundToTheirTerrain()
	{
		var game = new TestGame();
		game.Do(FirstVisit);
		// Grass: the dive and dusk balls are locked; the great ball runs out after two.
		Assert.DoesNotContain("BallNameLabel:", game.Do("tap DiveBallButton", "tap DuskBallButton", "wait 1.5", "show"));
		game.Do(Round("GreatBallButton").Concat(Round("GreatBallButton")).ToArray());
		// Two great-ball rounds use up the allowance, so the counter reads 0 on the next tap.
		Assert.Contains("GreatBallsText: 0", game.Do("tap GreatBallButton", "wait 1.5", "show"));

		// The picker's last level is a water one: now the dusk ball is hidden and the dive ball usable.
		game.Do("tap OpenLevelSelectButton", "wait 1", "tap LevelButton(Clone)", "wait 1");
		// TestGame returns an error message rather than throwing when the named object is not
		// active.
		Assert.Contains("no active object named DuskBallButton", game.Do("tap DuskBallButton"));
		// On the water level the dive ball can be selected, and its counter then reads 1.
		Assert.Contains("DiveBallsText: 1", game.Do("tap DiveBallButton", "wait 1.5", "show"));
	}
}
