/*
 * Plays the Identify activity on its grass stage, where nine hidden objects sit in nine hiding
 * spots and six creatures can be caught. InGame walks the island, menus, intro and tutorial until
 * the round's clock runs. Tests then send Spyglass drags with a duration. A drag held in place
 * long enough first reveals what is under the glass, and a longer hold catches it. Found counts
 * revealed objects, split by whether they carry a Daldedor.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class IdentifyTests
{
	/// <summary>
	/// Hold is a zero-distance drag lasting 3.6 s, long enough to catch. NoCatch is the info
	/// panel's placeholder text, which stays until a creature is caught.
	/// </summary>
	const string Hold = "drag Spyglass 0 0 3.6s", NoCatch = "InfoName: Daldedor Name";

	/// <summary>Island, building, Play, the grass stage, the intro, the tutorial's pages, then the countdown.</summary>
	static TestGame InGame()
	{
		var game = new TestGame();
		game.Do("tap IdentifyBuilding", "wait 2", "tap ActivityPlayButton", "wait 4", "tap GrassSelection", "wait 3",
			"tap NextIntroButton", "wait 2", "tap NextIntroButton", "wait 8");
		Assert.Contains("Page1Label: Look through the spyglass.", game.Do("show"));
		game.Do("swipe left", "wait 1", "swipe left", "wait 1");
		Assert.Contains("Page3TimerLabel:", game.Do("show"));
		game.Do("tap TutorialPlayButton", "wait 3", "wait 5.5");
		Assert.Contains("LiveCurrentTimeLabel: 0:0", game.Do("show"));   // the game's clock runs
		return game;
	}

	/// <summary>
	/// This searches the whole loaded scene on every call, so counts always reflect the state after
	/// the latest command batch.
	/// </summary>
	static HiddenObject[] Hidden() => Object.FindObjectsOfType<HiddenObject>();
	/// <summary>
	/// Passing true counts found creatures and false counts found decoys; after one creature is
	/// revealed, Found(true) is 1 and Found(false) is 0.
	/// </summary>
	static int Found(bool creatures) => Hidden().Count(h => h.Found && (h.Daldedor != null) == creatures);

	[Fact]
	public void HoldingTheSpyglassOnEachCreatureCatchesAllSixThenCompletionAndAwardsFollow()
	{
		var game = InGame();
		Assert.Equal(9, Hidden().Length);
		Assert.Equal(9, HidingSpot.AllHidingSpots.Count);
		// Each repetition of the identical hold must end with the placeholder gone from the info
		// panel.
		for (int i = 0; i < 6; i++) Assert.DoesNotContain(NoCatch, game.Do(Hold, "wait 3", "show"));
		Assert.Equal(6, SceneStateManager.Instance.Daldedor.Count);
		Assert.Equal(0, Found(false));
		string state = game.Do("state");
		// Reads the first stored score for IdentifyDaldedorGrass from the state's JSON text; for
		// example, "score":22 yields 22.
		int time = int.Parse(Regex.Match(state, @"IdentifyDaldedorGrass"",""scores"":\[\{""score"":(\d+)").Groups[1].Value);
		Assert.InRange(time, 15, 29);
		game.Do("wait 4");
		string completion = game.Do("show");
		Assert.Contains("CompletionTitle: YOU GOT 6 PINS", completion);
		game.Do("tap ContinueButton", "wait 3");
		// The awards screen shows the time as 0: plus the seconds; this form fits because the
		// asserted range keeps the value at two digits.
		Assert.Contains("CurrentScore: 0:" + time, game.Do("show"));
		// Every stage under StageHolder must be deactivated once the player continues past
		// completion.
		Assert.All(GameObject.Find("StageHolder").transform.Cast<Transform>(), s => Assert.False(s.gameObject.activeSelf));
	}

	[Fact]
	public void ACreatureIsIdentifiedOnlyByAnUnbrokenHoldAndCaughtOnlyWhileHeldOverIt()
	{
		var game = InGame();
		// Two 0.6 s holds with a release between them add up to 1.2 s yet reveal nothing, so a
		// release restarts the hold.
		game.Do("drag Spyglass 0 0 0.6s", "drag Spyglass 0 0 0.6s");
		Assert.Equal(0, Found(true) + Found(false));
		// One unbroken 1.5 s hold is enough to reveal a creature.
		game.Do("drag Spyglass 0 0 1.5s");
		Assert.Equal(1, Found(true));
		// A revealed creature is not caught: after the release and a wait, the placeholder name
		// still shows.
		Assert.Contains(NoCatch, game.Do("wait 3", "show"));
		// A further 2.5 s hold over the revealed creature catches it.
		Assert.DoesNotContain(NoCatch, game.Do("drag Spyglass 0 0 2.5s", "show"));
		// Exactly one found object has been shrunk to zero scale, namely the caught one.
		Assert.Single(Hidden(), h => h.Found && h.transform.localScale == Vector3.zero);
	}

	/// <summary>Puts a decoy in the rightmost spot; a view turned 56 degrees right holds only that spot in the glass.</summary>
	static Transform DecoyOnTheRight()
	{
		// Swaps HidingSpot9's occupant with the decoy. The occupant moves to the decoy's old
		// parent, and the decoy becomes the spot's child. Passing false keeps local transforms, so
		// each object lands at its new parent's place.
		Transform decoy = GameObject.Find("HiddenObject_WrongObject_0").transform, spot = GameObject.Find("HidingSpot9").transform;
		spot.GetChild(0).SetParent(decoy.parent, false);
		decoy.SetParent(spot, false);
		return decoy;
	}

	[Fact]
	public void AHeldDecoyIsRevealedButNotCountedAndTheRoundEndsAfterThirtySeconds()
	{
		var game = InGame();
		Transform decoy = DecoyOnTheRight();
		// The 512-pixel drag turns the view so only the decoy's spot is under the glass; the hold
		// then reveals the decoy.
		game.Do("drag Spyglass 512 0 0.8s", Hold, "wait 2");
		Assert.True(decoy.GetComponent<HiddenObject>().Found);
		Assert.Equal(0, Found(true));
		Assert.Contains(NoCatch, game.Do("show"));
		// Nothing is caught before the 30 s clock runs out, so the stored score is the full 30.
		game.Do("wait 30");
		Assert.Empty(SceneStateManager.Instance.Daldedor);
		Assert.Contains(@"IdentifyDaldedorGrass"",""scores"":[{""score"":30", game.Do("state"));
		Assert.Contains("ToughOneLabel: TRY AGAIN!", game.Do("wait 4", "show"));
	}

	[Fact]
	public void TimeRunningOutWhileAHeldDecoyShrinksEndsTheRoundAndTheGlassNoLongerAnswers()
	{
		var game = InGame();
		DecoyOnTheRight();
		// The hold begins about 27.8 s into the round, so the time runs out while the revealed decoy shrinks.
		game.Do("drag Spyglass 512 0 0.8s", "wait 24.1", "drag Spyglass 0 0 1.2s", "wait 1", "drag Spyglass 0 0 1s");
		// Once time is up, the spyglass is scaled to zero, so the last drag has nothing to act on.
		Assert.Equal(Vector3.zero, GameObject.Find("Spyglass").transform.localScale);
		Assert.Equal(Vector3.one, GameObject.Find("GameOverTexture").transform.localScale);   // the game-over image pops in to full size
		Assert.Contains(@"IdentifyDaldedorGrass"",""scores"":[{""score"":30", game.Do("state"));
		Assert.Contains("ToughOneLabel: TRY AGAIN!", game.Do("wait 4", "show"));
	}
}
