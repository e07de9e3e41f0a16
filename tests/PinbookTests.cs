/*
 * Drives the game through TestGame command scripts and checks the pin book's labels and medal
 * transforms against the PinAwardStateManager singleton. The first test plays a full grass capture
 * round, then starts a second TestGame on the first one's data directory, so the book can only
 * show what that round saved. The other tests create a TestGame, seed awards or pins on the
 * singleton, and only then run OpenBook. They locate a pin by its index in GetAllPinsSorted, with
 * twelve pins to a page.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class PinbookTests
{
	/// <summary>
	/// Walks from the island into the cabin, through Play, and opens the book; each wait lets the
	/// screen load before the next tap.
	/// </summary>
	static readonly string[] OpenBook = { "tap CabinBuilding", "wait 2", "tap ActivityPlayButton", "wait 3", "tap PinbookButton", "wait 2" };

	/// <summary>
	/// A property, not a cached field, so each use reads the singleton as it is at that moment,
	/// including after a new TestGame.
	/// </summary>
	static PinAwardStateManager Awards => Singleton<PinAwardStateManager>.Instance;

	[Fact]
	public void PinsCaughtInOneRunShowInTheBookAfterARestart()
	{
		var first = new TestGame();
		first.Do("tap PokeCaptureBuilding", "wait 2", "tap ActivityPlayButton", "wait 3", "tap GrassSelection", "wait 3", "tap PlayButton", "wait 4",
			"swipe left", "wait 1", "tap PageButton3", "wait 1", "tap TutorialPlayButton", "wait 8");
		// Throws once a second until the live clock label leaves the screen, at most 60 throws,
		// which ends the round.
		for (int i = 0; i < 60 && first.Do("show").Contains("LiveCurrentTimeLabel"); i++) first.Do("drag PokeBall(Clone) 0 200", "wait 1");
		// With several creatures listed, Regex.Match takes the first name; it is later compared
		// with upper-cased pin names.
		string completion = first.Do("wait 1", "show"), caught = Regex.Match(completion, "DaldedorName: (.+)").Groups[1].Value.Trim();
		Assert.Matches(@"DaldedorNumber: #\d{3}", completion);
		first.Do("tap ContinueButton", "wait 3");   // the awards screen grants the medal and its particles start
		// Passes when any one of the three medal panes has its Particles child active.
		Assert.Contains(new[] { "Bronze", "Silver", "Gold" }, m => GameHost.Find(m + "Pane").transform.Find("Particles").gameObject.activeSelf);
		Assert.NotEqual("", caught);

		var game = new TestGame(first.DataDir);
		game.Do(OpenBook);
		string book = game.Do("show");
		// One or two digits from 1 to 99: some progress, but not complete.
		Assert.Matches(@"PercentageLabel: [1-9]\d?% complete", book);
		Assert.Matches(@"PinsPageLabel: Page 1/\d+", book);

		var sorted = Awards.GetAllPinsSorted();
		// Pin buttons are numbered from 1, so a sorted index is shifted by one when tapped.
		int locked = sorted.FindIndex(p => !p.Achieved), achieved = sorted.FindIndex(p => p.Name.ToUpper() == caught);
		string lockedPin = game.Do("tap Pin" + (locked + 1), "wait 1", "show");
		Assert.Contains("PinName: " + sorted[locked].Name.ToUpper(), lockedPin);
		Assert.Contains("Type1: ?", lockedPin);
		Assert.Contains("CaptureToUnlock:", lockedPin);
		Assert.Contains("FindMeIn:", lockedPin);
		Assert.DoesNotContain("Category: ", lockedPin);

		game.Do("tap ModalCloseButton");
		// Twelve pins per page: index 14 turns 14 / 12 = 1 page and taps Pin3 (14 % 12 + 1).
		for (int p = 0; p < achieved / 12; p++) game.Do("tap PinsNextPage", "wait 1");
		string achievedPin = game.Do("tap Pin" + (achieved % 12 + 1), "wait 1", "show");
		Assert.Contains("PinName: " + caught, achievedPin);
		Assert.Contains("Category: ", achievedPin);
		Assert.DoesNotContain("CaptureToUnlock", achievedPin);
		Assert.DoesNotContain("Type1: ?", achievedPin);

		// The grass capture award sits on the second of eight rewards pages, one left swipe in.
		string rewards = game.Do("tap ModalCloseButton", "tap RewardsTabButton", "wait 1", "swipe left", "wait 1", "show");
		Assert.Contains("AwardTitle: Capture: Grass", rewards);
		Assert.Matches("AwardBest: Best time: [01]:[0-5]\\d", rewards);
		Assert.Contains("RewardsPageLabel: Page 2/8", rewards);
		Assert.Equal(Vector3.one, Medal("Award4", "Bronze").localScale);

		Assert.DoesNotContain("PercentageLabel", game.Do("tap PinbookCloseButton", "wait 1", "show"));
	}

	/// <summary>
	/// A lit medal is the "On" child under the medal, e.g. "Bronze/BronzeOn", shown at scale one;
	/// unlit it is at scale zero.
	/// </summary>
	static Transform Medal(string award, string medal) => GameHost.Find(award).transform.Find(medal + "/" + medal + "On");

	[Fact]
	public void CreaturePinIdsAreTheSameInEveryProcess()
	{
		// The saved key of a pin must not change from run to run; string.GetHashCode does here.
		Assert.Equal("-1841213919", new CreaturePin(new Daldedor { Name = "Rowlet" }).Id);
	}

	[Fact]
	public void AwardMedalsLightByTheHighestLevelReachedAndTimesShowAsMinutes()
	{
		var game = new TestGame();
		Awards.SetAchieved(Awards.GetAwardByReference("ShadowQuiz"), Award.AchievementLevel.Level3);
		// Level3 is set before Level1, yet Award1's Gold stays lit below, so the shown level does
		// not drop.
		Awards.SetAchieved(Awards.GetAwardByReference("ShadowQuiz"), Award.AchievementLevel.Level1);
		// 75 seconds must show as 1:15.
		Singleton<QuizStateManager>.Instance.AddQuizScore("PokeCaptureGrass", 75f);
		game.Do(OpenBook);
		string page2 = game.Do("tap RewardsTabButton", "wait 1", "swipe left", "wait 1", "show");
		Assert.Contains("AwardBest: Best time: 1:15", page2);
		game.Do("swipe right", "wait 1");
		Assert.Equal(Vector3.one, Medal("Award1", "Gold").localScale);
		Assert.Equal(Vector3.zero, Medal("Award2", "Bronze").localScale);
	}

	[Fact]
	public void AnAchievedEnergyPinShowsItsDescriptionAndCardsAndALockedOneItsHint()
	{
		var game = new TestGame();
		Awards.AchieveEnergyPin("Fire");
		game.Do(OpenBook);
		var sorted = Awards.GetAllPinsSorted();
		int firePin = sorted.FindIndex(p => p.Id == "fire"), dragonPin = sorted.FindIndex(p => p.Id == "dragon");
		// Page turns here are left swipes rather than PinsNextPage taps.
		for (int p = 0; p < firePin / 12; p++) game.Do("swipe left", "wait 1");
		string fire = game.Do("tap Pin" + (firePin % 12 + 1), "wait 1", "show");
		Assert.Contains("PinName: FIRE", fire);
		Assert.Contains("PinDescription: Collect the fire energy pin.", fire);
		Assert.True(GameHost.Find("EnergyCard1").activeInHierarchy && GameHost.Find("EnergyCard2").activeInHierarchy);
		Assert.DoesNotContain("TypeHeading", fire);

		game.Do("tap ModalCloseButton", "wait 1");
		// Starts from the fire pin's page, so only the page difference is swiped.
		for (int p = firePin / 12; p < dragonPin / 12; p++) game.Do("swipe left", "wait 1");
		Assert.Contains("PinDescription: Scan a card to unlock", game.Do("tap Pin" + (dragonPin % 12 + 1), "wait 1", "show"));
	}

	[Fact]
	public void CompletionCountsAwardLevelsAndPinsButNotTheOptionalIntroPin()
	{
		var game = new TestGame();
		Awards.AchieveEnergyPin("Introplayedpin");
		game.Do(OpenBook);
		Assert.Contains("PercentageLabel: 0% complete", game.Do("show"));

		var full = new TestGame();
		foreach (Award a in Awards.GetAllAwards()) Awards.SetAchieved(a, Award.AchievementLevel.Level3);
		// Optional pins are left out, yet the book reaches 100%, so they are not counted.
		foreach (Pin p in Awards.GetAllPins()) if (!p.IsOptional) Awards.SetAchieved(p);
		full.Do(OpenBook);
		Assert.Contains("PercentageLabel: 100% complete", full.Do("show"));
	}
}
