/*
 * Drives the game through TestGame's text commands to check the path from an island building to an
 * activity's stage choice, intro and tutorial. Each test starts a fresh TestGame and reads the
 * screen with "show" or the game's counters with "state". AtStageChoice can change award levels
 * through the PinAwardStateManager singleton before any tap, so the stage screen it reaches shows
 * locks worked out from that progress.
 */
using UnityEngine;
using Xunit;

public class ActivityFlowTests
{
	static TestGame AtStageChoice(string building, System.Action<PinAwardStateManager> progress = null)
	{
		var game = new TestGame();
		// The callback runs after the TestGame is built but before the building is tapped, so the
		// stage screen is drawn from the changed award levels.
		progress?.Invoke(Singleton<PinAwardStateManager>.Instance);
		game.Do("tap " + building, "wait 2", "tap ActivityPlayButton", "wait 3");
		return game;
	}

	static void SetLevel(PinAwardStateManager awards, string reference, Award.AchievementLevel level)
	{
		awards.SetAchieved(awards.GetAwardByReference(reference), level);
	}

	[Fact]
	public void AStagePickRunsTheIntroThenTheTutorialOnAFirstVisit()
	{
		var game = AtStageChoice("LabyrinthBuilding");
		Assert.Contains("TitleLabel:", game.Do("show"));
		game.Do("tap GrassSelection", "wait 3");
		Assert.Equal(ActivityManager.GameEnvironmentType.Grass, ActivityManager.Instance.EnvironmentType);
		Assert.Contains("IntroContent:", game.Do("show"));
		game.Do("tap NextIntroButton", "wait 1", "tap NextIntroButton", "wait 2", "tap NextIntroButton", "wait 2");
		Assert.Contains("TutorialLiveCurrentTimeLabel:", game.Do("show"));
		Assert.Contains("Labyrinthplayed = 1", game.Do("state"));
	}

	[Fact]
	public void ASecondSceneButtonTappedDuringTheTransitionIsIgnored()
	{
		var game = new TestGame();
		game.Do("tap CabinBuilding", "wait 2", "tap ActivityPlayButton", "wait 3");
		// HomeButton and CardScannerButton are tapped with no wait between them, so the second tap
		// falls inside the first transition; ending on Island shows that the second tap was
		// dropped.
		Assert.Contains("scene: Island", game.Do("tap HomeButton", "tap CardScannerButton", "wait 3", "show"));
	}

	[Fact]
	public void RockAndWaterUnlockOnlyAboveSilverOfThePreviousStage()
	{
		var locked = AtStageChoice("MemoryMatchBuilding", a => SetLevel(a, "MemoryMatchGrass", Award.AchievementLevel.Level2));
		locked.Do("tap RockSelection", "wait 2");
		Assert.DoesNotContain("IntroContent:", locked.Do("show"));

		var open = AtStageChoice("MemoryMatchBuilding", a => SetLevel(a, "MemoryMatchGrass", Award.AchievementLevel.Level3));
		Assert.Contains("AchievedRockTitleLabel:", open.Do("show"));
		// Water still shows no intro although MemoryMatchGrass is at Level3, so raising one stage
		// opens only Rock and not the stages after it.
		open.Do("tap WaterSelection", "wait 2");
		Assert.DoesNotContain("IntroContent:", open.Do("show"));
		open.Do("tap RockSelection", "wait 3");
		Assert.Equal(ActivityManager.GameEnvironmentType.Rock, ActivityManager.Instance.EnvironmentType);
		Assert.Contains("IntroContent:", open.Do("show"));
	}
}
