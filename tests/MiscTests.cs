/*
 * Covers smaller systems: the parental gate's keypad, the debug console opened by a twist gesture,
 * web content kept by Last-Modified, analytics calls recorded by ADBMobile, RandomMovement's
 * range, and three animation test scenes. Some tests drive a TestGame by command. Others build
 * objects directly and step frames with HostLoop.Frame. Server tests serve a temp folder through
 * GameServer and clear GAME_SERVER_URL in finally.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using com.adobe.mobile;
using UnityEngine;
using Xunit;

public class MiscTests
{
	/// <summary>
	/// Types a number digit by digit; for example, 56 taps Key5 then Key6.
	/// </summary>
	static void TapNumber(TestGame game, int n) => game.Do(n.ToString().Select(d => "tap Key" + d).ToArray());

	static int Answer(string shown)
	{
		// Reads both factors from the shown problem; for example, "ProblemLabel: 7 x 8 =" gives
		// 56.
		Match m = Regex.Match(shown, @"ProblemLabel: (\d+) x (\d+) =");
		return int.Parse(m.Groups[1].Value) * int.Parse(m.Groups[2].Value);
	}

	[Fact]
	public void TheParentalGateLocksTheKeypadAfterAWrongAnswerAndOpensOnTheRightOne()
	{
		var game = new TestGame();
		int answer = Answer(game.Do("scene ParentalGate", "show"));
		// For example, 56 becomes 57 and 49 becomes 48. Stepping down when the last digit is 9
		// avoids a carry such as 99 to 100.
		TapNumber(game, answer % 10 == 9 ? answer - 1 : answer + 1); // a wrong answer of the same length
		string shown = game.Do("show");
		Assert.Contains("AnswerInputLabel: Please try again.", shown);
		// While the keypad is locked, a further key leaves the message unchanged.
		game.Do("tap Key1");
		Assert.Contains("AnswerInputLabel: Please try again.", game.Do("show"));
		// After 1.5 s a new problem is shown, so the answer is read again.
		answer = Answer(game.Do("wait 1.5", "show"));
		TapNumber(game, answer);
		shown = game.Do("show");
		Assert.Contains("GateStatus: UNLOCKED", shown);
		Assert.DoesNotContain("ProblemLabel", shown);
	}

	[Fact]
	public void ATwistOpensTheDebugConsoleWhoseCaveMenuUnlocksThePins()
	{
		var game = new TestGame();
		string shown = game.Do("scene DebugConsole", "show");
		Assert.Contains("GUI Label: 30 fps", shown);
		Assert.DoesNotContain("Close Menu", shown);
		game.Do("twist", "tap Cave Tests");
		Assert.Contains("GUI Button: Back", game.Do("show"));
		game.Do("tap Unlock All Megas");
		// Unlock All Megas sets exactly 24 pin states to 1.
		Assert.Equal(24, Regex.Matches(game.Do("state"), "pin_state_.* = 1").Count);
		game.Do("tap Unlock Ending");
		// Unlock Ending sets every pin, so the count equals the length of the list that
		// GetAllDaldedor(false) returns.
		Assert.Equal(Singleton<DaldedorData>.Instance.GetAllDaldedor(false).Count, Regex.Matches(game.Do("state"), "pin_state_.* = 1").Count);
		Assert.Contains("GUI Button: Cave Tests", game.Do("tap Back", "show"));
		Assert.DoesNotContain("GUI Button", game.Do("tap Close Menu", "show"));
	}

	[Fact]
	public void WebContentIsSavedOnlyWhenItsLastModifiedHeaderChanges()
	{
		// The served file takes its name from WebContentPage.Document, so the page requests
		// exactly this file.
		string dir = Directory.CreateTempSubdirectory().FullName, doc = Path.Combine(dir, WebContentPage.Document);
		DateTime stamp = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		// Serve writes the document text and sets the file's write time. The test relies on that
		// time reaching the page as its Last-Modified value.
		void Serve(string text, DateTime modified) { File.WriteAllText(doc, text); File.SetLastWriteTimeUtc(doc, modified); }
		using var server = new GameServer(dir);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
		try
		{
			var game = new TestGame();
			Serve("Policy one", stamp);
			Assert.Contains("WebContentText: Policy one", game.Do("scene WebContent", "wait 2", "show"));
			Serve("Policy two", stamp);
			// New text under an unchanged time is ignored, and the page keeps showing the saved
			// copy.
			Assert.Contains("WebContentText: Policy one", game.Do("scene WebContent", "wait 2", "show"));
			Serve("Policy two", stamp.AddDays(1));
			Assert.Contains("WebContentText: Policy two", game.Do("scene WebContent", "wait 2", "show"));
			// The stored state keeps the header value in HTTP date form.
			Assert.Contains("WebContentLastModified = Fri, 02 Jan 2026 00:00:00 GMT", game.Do("state"));
		}
		finally { Environment.SetEnvironmentVariable("GAME_SERVER_URL", null); }
	}

	[Fact]
	public void AnalyticsKeepTheDeviceIdAcrossRestartsAndRecordEachCall()
	{
		// Calls is a static list shared across tests, so it is cleared before anything is
		// recorded.
		ADBMobile.Calls.Clear();
		var first = new TestGame();
		first.Do("tap CabinBuilding", "wait 2", "tap ActivityPlayButton", "wait 3", "tap PinbookButton", "wait 1");
		first.Do("scene DebugConsole", "twist", "tap Cave Tests", "tap Unlock Legendaries");
		Singleton<AnalyticsHelper>.Instance.TrackUserState("Debug");
		// Trim drops any trailing whitespace that the (.*) capture takes in.
		string id = Regex.Match(first.Do("state"), "DeviceGUID = (.*)").Groups[1].Value.Trim();
		Assert.NotEqual("", id);
		// A second TestGame on the same DataDir must report the same DeviceGUID.
		Assert.Contains($"DeviceGUID = {id}", new TestGame(first.DataDir).Do("state"));
		Assert.Contains(ADBMobile.Calls, c => c.Kind == "TrackAction" && c.Name == "CounselorCabin:Pinbook" && (string)c.Data["Language"] == "en-US");
		Assert.Contains(ADBMobile.Calls, c => c.Kind == "TrackAction" && c.Name.StartsWith("PinAchieved:") && (string)c.Data["ClientID"] == id);
		Assert.Contains(ADBMobile.Calls, c => c.Kind == "TrackState" && c.Name == "Debug" && (string)c.Data["ClientID"] == id);
	}

	[Fact]
	public void ARandomSwingMovesAndTurnsHalfItsRangeEachSideOfWhereItStarts()
	{
		new TestGame();
		var go = new GameObject("Swing");
		go.SetActive(false);
		go.transform.localPosition = new Vector3(10f, 0f, 0f);
		go.transform.localEulerAngles = new Vector3(0f, 0f, 40f);
		// Equal lower and upper bounds fix the ranges at 4 on x and 30 degrees on z, each over 1
		// s. The object is inactive while these values are set.
		go.AddComponent<RandomMovement>().Set(new { MoveX = true, XMoveLowerBound = 4f, XMoveUpperBound = 4f, XMoveTimeLowerBound = 1f, XMoveTimeUpperBound = 1f,
			RotateZ = true, ZRotateLowerBound = 30f, ZRotateUpperBound = 30f, ZRotateTimeLowerBound = 1f, ZRotateTimeUpperBound = 1f });
		go.SetActive(true);
		var x = new System.Collections.Generic.List<float>();
		var z = new System.Collections.Generic.List<float>();
		// 60 frames of GameHost.FrameTime each; x and z are sampled after every frame.
		for (int i = 0; i < 60; i++) { HostLoop.Frame(GameHost.FrameTime); x.Add(go.transform.localPosition.x); z.Add(go.transform.localEulerAngles.z); }
		// Half the range on each side of the start: x of 10 plus or minus 2 gives 8 to 12.
		Assert.Equal((8f, 12f), (MathF.Round(x.Min(), 1), MathF.Round(x.Max(), 1)));
		// z of 40 plus or minus 15 gives 25 to 55.
		Assert.Equal((25f, 55f), (MathF.Round(z.Min(), 1), MathF.Round(z.Max(), 1)));
	}

	[Fact]
	public void TheTestScenesAnimateTheirPanesButtonsAndScrollItems()
	{
		var game = new TestGame();
		game.Do("scene TestAnimReward");
		// The third argument is the precision in decimal places.
		Assert.Equal(-2f, GameHost.Find("GoldPane").transform.localPosition.y, 2);
		game.Do("wait 3.5");
		Assert.Equal(0f, GameHost.Find("GoldPane").transform.localPosition.y, 2);
		Assert.Equal("BronzeOn", GameHost.Find("BronzePaneTexture").GetComponent<UITexture>().mainTexture.name);

		game.Do("scene TestAnimScript");
		Assert.Equal(578f, GameHost.Find("CabinButton").transform.localPosition.x, 1);
		Assert.Equal(Vector3.zero, GameHost.Find("Answer3").transform.localScale);
		game.Do("tap ShowTopNavButton", "tap AnimAnswersButton", "wait 1");
		Assert.Equal(446f, GameHost.Find("CabinButton").transform.localPosition.x, 1);
		Assert.Equal(1f, GameHost.Find("Answer3").transform.localScale.x, 2);

		game.Do("scene TestScrollPanel");
		// Five sprites are spaced 148 apart from 0.
		Assert.Equal(new[] { 0f, 148f, 296f, 444f, 592f }, GameHost.Find("ScrollPanel").GetComponentsInChildren<UISprite>().Select(s => s.transform.localPosition.x));
	}
}
