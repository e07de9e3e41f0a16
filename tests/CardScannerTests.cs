/*
 * Drives the CardScanner scene through TestGame commands. For the length of one command batch, the
 * camera is fed a stored photo by setting GAME_WEBCAM_IMAGE. The native OpenCvSharp runtime is
 * probed once when the class loads, and if it fails, every test is skipped with the loader's
 * message. The tests cover a rejected photo followed by the card photo, the finished layout for
 * saved data that already holds both pins, and the card photo rescaled to 640x480.
 */
using System;
using System.IO;
using Xunit;

public class CardScannerTests
{
	/// <summary>
	/// Null when the native library loaded; otherwise the innermost exception's message, so the
	/// skip text names the real cause.
	/// </summary>
	static readonly string NativeError = LoadNative();

	static string LoadNative()
	{
		// Any call into Cv2 forces the native binaries to load, so a load failure surfaces here as
		// an exception.
		try { OpenCvSharp.Cv2.GetVersionString(); return null; }
		catch (Exception e) { return e.GetBaseException().Message; }
	}

	/// <summary>Runs the commands with the camera showing the named photo from tests/Data.</summary>
	static string WithPhoto(TestGame game, string photo, params string[] commands)
	{
		Skip.If(NativeError != null, "OpenCvSharp4's native runtime can't load on this machine: " + NativeError);
		// The photo path is built from the test assembly's directory, so the photos must sit in a
		// Data folder beside it.
		Environment.SetEnvironmentVariable("GAME_WEBCAM_IMAGE", Path.Combine(AppContext.BaseDirectory, "Data", photo));
		// The finally clears the variable even when a command throws, so a later batch never sees
		// a photo left over from this one.
		try { return game.Do(commands); }
		finally { Environment.SetEnvironmentVariable("GAME_WEBCAM_IMAGE", null); }
	}

	[SkippableFact]
	public void AnUnrelatedPhotoAsksToTryAgainAndThePhotoOfTheCardGrantsTheFairyAndDragonPins()
	{
		var game = new TestGame();
		WithPhoto(game, "unrelated-photo.png", "scene CardScanner", "tap ReadyButton", "wait 1", "tap TakePictureButton", "wait 5");
		Assert.Contains("RestartText: TRY AGAIN!", game.Do("show"));
		Assert.DoesNotContain("pin_state", game.Do("state"));

		// The same game continues from the try-again screen, and RestartButton leads back to
		// capture before the card photo is taken.
		string shown = WithPhoto(game, "card-photo.png", "tap RestartButton", "wait 1.5", "tap TakePictureButton", "wait 5", "show");
		Assert.Contains("CongratulationsText: CONGRATULATIONS!", shown);
		Assert.DoesNotContain("TRY AGAIN", shown);
		string state = game.Do("state");
		Assert.Contains("pin_state_fairy = 1", state);
		Assert.Contains("pin_state_dragon = 1", state);
		game.Do("tap ExitButton", "wait 3");
		Assert.Contains("scene: CounselorCabin", game.Do("show"));
	}

	[SkippableFact]
	public void AReturningPlayerWithBothPinsSeesTheFinishedLayout()
	{
		var first = new TestGame();
		WithPhoto(first, "card-photo.png", "scene CardScanner", "tap ReadyButton", "wait 1", "tap TakePictureButton", "wait 5");
		// A second TestGame on the first one's DataDir reads the saved pins, so the scene opens
		// straight on the finished layout.
		string shown = WithPhoto(new TestGame(first.DataDir), "card-photo.png", "scene CardScanner", "show");
		Assert.Contains("ExitButtonLabel: EXIT", shown);
		Assert.Contains("FinishText: CARD FOUND!", shown);
		Assert.DoesNotContain("ReadyButtonLabel", shown);
	}

	[SkippableFact]
	public void ThePhotoOfTheCardFromACameraThatDelivers640x480GrantsThePinsToo()
	{
		var game = new TestGame();
		var frame = new UnityEngine.Texture2D(2, 2);
		frame.LoadImage(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Data", "card-photo.png")));
		// The decoded photo is rescaled to 640x480 and re-encoded as PNG, so the camera seems to
		// deliver frames of that size.
		TextureScale.Point(frame, 640, 480);
		string photo = Path.GetTempFileName();
		File.WriteAllBytes(photo, frame.EncodeToPNG());
		Assert.Contains("CongratulationsText: CONGRATULATIONS!", WithPhoto(game, photo, "scene CardScanner", "tap ReadyButton", "wait 1", "tap TakePictureButton", "wait 5", "show"));
		Assert.Contains("pin_state_dragon = 1", game.Do("state"));
		File.Delete(photo);
	}
}
