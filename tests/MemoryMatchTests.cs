/*
 * Plays Memory Match with the grass deck. InGame walks the menus and tutorial to a running clock,
 * and Cards maps the 18 dealt card objects by name. Tests tap cards by name through TestGame.
 * Pairs come from each card's CardData.MatchId, so cards are matched without looking at their art.
 * The tests cover a full clear with awards and a saved best time, a wrong pair with a time-out,
 * and time running out during the last match. They also call CardManager's three deck builders
 * directly.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MemoryMatchTests
{
	/// <summary>Island, building, Play, the grass deck, the intro and the tutorial's pages, then the deal and the countdown.</summary>
	static TestGame InGame()
	{
		var game = new TestGame();
		game.Do("tap MemoryMatchBuilding", "wait 2", "tap ActivityPlayButton", "wait 3", "tap GrassSelection", "wait 3", "tap NextIntroButton", "wait 1");
		game.Do("tap PlayButton", "wait 6");
		Assert.Contains("Page1Label: TAP TWO CARDS", game.Do("show"));
		game.Do("swipe left", "wait 1", "tap PageButton3", "wait 1");
		Assert.Contains("Page3Label: MATCH THEM ALL", game.Do("show"));
		game.Do("tap TutorialPlayButton", "wait 7");
		Assert.Contains("LiveCurrentTimeLabel: 0:0", game.Do("show"));   // the game's clock runs
		return game;
	}

	/// <summary>The dealt cards by name (Card0..Card17), from what the game gave each.</summary>
	static Dictionary<string, CardController> Cards() =>
		Object.FindObjectsOfType<CardController>().Where(c => Regex.IsMatch(c.name, @"^Card\d+$")).ToDictionary(c => c.name);

	static string Tap(string card) => "tap " + card;

	[Fact]
	public void MatchingAllNinePairsScoresTheTimeAndGivesTheMedalAndPins()
	{
		var game = InGame();
		var cards = Cards();
		Assert.Equal(18, cards.Count);
		// Grouping by MatchId yields the nine pairs, and each group must hold exactly two cards.
		foreach (var pair in cards.Values.GroupBy(c => c.CardData.MatchId))
		{
			Assert.Equal(2, pair.Count());
			Assert.NotNull(pair.First().CardData.CardImage);
			// The second card is tapped 0.3 s after the first, then 1.8 s pass for the match to
			// clear before the next pair.
			game.Do(Tap(pair.First().name), "wait 0.3", Tap(pair.Last().name), "wait 1.8");
		}
		Assert.All(cards.Values, c => Assert.True(c.CardCleared));
		game.Do("wait 4");
		Assert.Contains("CompletionTitle: GREAT MATCHING!", game.Do("show"));
		// Plain pairs record one card per match: nine tiles with the matched cards' art.
		var tiles = Object.FindObjectsOfType<CardScrollPanelWidget>().Select(w => w.GetComponentInChildren<UITexture>().mainTexture).ToList();
		Assert.Equal(9, tiles.Count);
		// Nine distinct textures show that each pair is recorded once, with its own art.
		Assert.Equal(9, tiles.Distinct().Count());
		float time = QuizStateManager.Instance.GetHighestScoreTimed("MemoryMatchGrass");
		Assert.InRange(time, 15f, 35f);
		game.Do("tap ContinueButton", "wait 4");
		string awards = game.Do("show");
		// SecondsToMinutes formats the same float that was stored as the best time, so the awards
		// text must match it exactly.
		Assert.Contains("CurrentScore: " + UnitConversion.SecondsToMinutes(time), awards);
		Assert.DoesNotContain("GoldTime:", awards);
		string state = game.Do("state");
		Assert.Contains("award_state_10 = 3", state);
		Assert.Contains("pin_state_grass = 1", state);
		game.Do("tap ExitButton", "wait 4", "tap MemoryMatchBuilding", "wait 2", "tap ActivityPlayButton", "wait 3");
		// On return, the selection screen's rock entry reads Energy pairs after the grass deck has
		// been cleared.
		Assert.Contains("AchievedRockContentLabel: Energy pairs", game.Do("show"));
		game.Do("tap GrassSelection", "wait 3", "tap NextIntroButton", "wait 1", "tap PlayButton", "wait 7");
		Assert.Contains("LiveBestTimeLabel: " + UnitConversion.SecondsToMinutes(time), game.Do("show"));
		// Each group's size is halved and summed: 18 cards in nine groups of two give 9 matches.
		Assert.Equal(9, Cards().Values.GroupBy(c => c.CardData.MatchId).Sum(g => g.Count() / 2));
	}

	[Fact]
	public void AWrongPairTurnsBackAndTimeRunningOutRecordsTheWholeTime()
	{
		var game = InGame();
		var cards = Cards();
		// Other is the first card whose MatchId differs from Card0's, which guarantees a wrong
		// pair.
		CardController first = cards["Card0"], other = cards.Values.First(c => c.CardData.MatchId != first.CardData.MatchId);
		game.Do(Tap(first.name), "wait 0.3");
		Assert.Contains("NameText: " + first.CardData.Name.ToUpper(), game.Do("show"));
		game.Do(Tap(other.name), "wait 2");
		// After 2 s both cards have turned back, nothing is cleared and no card is stored.
		Assert.False(first.CardFlipped || other.CardFlipped || first.CardCleared);
		Assert.Empty(SceneStateManager.Instance.Cards);
		game.Do("wait 60");
		string shown = game.Do("show");
		Assert.Contains("ToughOneLabel: TRY AGAIN!", shown);
		Assert.Contains("ReplayLabel: REPLAY", shown);
		string state = game.Do("state");
		// The time-out stores the full 60 s and sets no award_state_10.
		Assert.Contains(@"MemoryMatchGrass"",""scores"":[{""score"":60", state);
		Assert.DoesNotContain("award_state_10", state);
	}

	[Fact]
	public void TimeRunningOutAsTheLastPairMovesForwardEndsTheGameOnce()
	{
		var game = InGame();
		var pairs = Cards().Values.GroupBy(c => c.CardData.MatchId).ToList();
		// Every pair except the first is matched, leaving one pair for the end.
		foreach (var pair in pairs.Skip(1)) game.Do(Tap(pair.First().name), "wait 0.3", Tap(pair.Last().name), "wait 1.8");
		Timer timer = Object.FindObjectOfType<MemoryMatchController>().GetComponent<Timer>();
		// Waits until the match's Timer reaches 59.5 s; for example, a CurrentTime of 40.2 gives
		// "wait 19.3". The invariant culture keeps a dot as the decimal separator.
		game.Do("wait " + (59.5f - timer.CurrentTime).ToString(System.Globalization.CultureInfo.InvariantCulture));
		game.Do(Tap(pairs[0].First().name), Tap(pairs[0].Last().name), "wait 8");   // time is up while the pair moves forward
		// Exactly one score entry must be stored, so completion and time-up do not both record a
		// score.
		Assert.Single(Regex.Matches(game.Do("state"), @"""score"":"));
	}

	[Fact]
	public void EachDeckDealsNineMatchesAndSendsTheArtAFrameLater()
	{
		new TestGame();
		CardManager manager = CardManager.Instance;
		// Loading the asset bundle leaves the manager busy, and one frame is stepped before any
		// deck is requested.
		manager.LoadMatchAssetBundle();
		Assert.True(manager.CardManagerBusy);
		HostLoop.Frame();
		var loaded = new List<int>();
		var decks = new[]
		{
			manager.GetRandomPairs(9, (c, i) => loaded.Add(i)),
			manager.GetRandomEnergyPairs(9, (c, i) => loaded.Add(i)),
			manager.GetRandomEvolutionChains(9, 2, (c, i) => loaded.Add(i)),
		};
		// No art callback has fired within the frame in which the decks were dealt.
		Assert.Empty(loaded);
		HostLoop.Frame();
		// One more frame delivers the art: three decks of 18 cards give 54 callbacks.
		Assert.Equal(54, loaded.Count);
		foreach (List<Card> deck in decks)
		{
			Assert.Equal(18, deck.Count);
			Assert.All(deck, c => Assert.NotNull(c.CardImage));
			Assert.Equal(9, deck.GroupBy(c => c.MatchId).Sum(g => g.Count() / 2));
		}
		// In plain pairs, both cards share a name.
		Assert.All(decks[0].GroupBy(c => c.MatchId), g => Assert.Single(g.Select(c => c.Name).Distinct()));
		// In energy pairs, both cards share their first energy type.
		Assert.All(decks[1].GroupBy(c => c.MatchId), g => Assert.Single(g.Select(c => c.EnergyTypes[0]).Distinct()));
		// With the argument 2, evolution chains pair two cards with different names.
		Assert.All(decks[2].GroupBy(c => c.MatchId), g => Assert.Equal(2, g.Select(c => c.Name).Distinct().Count()));
	}
}
