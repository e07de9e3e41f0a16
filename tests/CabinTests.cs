/*
 * Takes a photo in the photo booth from an image file and then checks the cabin's books and exits.
 * The pin book must open and close more than once, the photo book must show the saved photo, and
 * the card scanner must lead back to CounselorCabin.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class CabinTests
{
	[Fact]
	public void TheCabinOpensItsBooksAgainAndAgainAndLeadsToTheCardScannerAndBack()
	{
		// The photo booth steps below need a picture to save, and this variable names a PNG under
		// the Data folder next to the test binaries.
		Environment.SetEnvironmentVariable("GAME_WEBCAM_IMAGE", Path.Combine(AppContext.BaseDirectory, "Data", "card-photo.png"));
		var game = new TestGame();
		game.Do("tap PhotoBoothBuilding", "wait 2", "tap ActivityPlayButton", "wait 4", "tap SwapCameraButton", "wait 2", "tap TakePictureButton", "wait 3",
			"tap ConfirmButton", "tap SaveButton", "wait 2", "tap HomeButton", "wait 3", "tap CabinBuilding", "wait 2", "tap ActivityPlayButton", "wait 3");
		// Two rounds show that the pin book opens again after it has been closed, and that
		// PhotobookButton cannot be found while the pin book is open.
		for (int i = 0; i < 2; i++)
		{
			Assert.Contains("PercentageLabel: 0% complete", game.Do("tap PinbookButton", "wait 2", "show"));
			Assert.Null(GameObject.Find("PhotobookButton"));
			Assert.DoesNotContain("PercentageLabel", game.Do("tap PinbookCloseButton", "wait 1", "show"));
		}
		Assert.Contains("PageLabel: Page 1/1", game.Do("tap PhotobookButton", "wait 2", "show"));
		// A texture on Photo0 shows that the picture taken in the photo booth reached the photo
		// book.
		Assert.NotNull(GameHost.Find("Photo0").GetComponent<UITexture>().mainTexture);
		Assert.DoesNotContain("PageLabel", game.Do("tap TopButtonCabin", "wait 1", "show"));
		Assert.Contains("scene: CardScanner", game.Do("tap CardScannerButton", "wait 3", "show"));
		Assert.Contains("scene: CounselorCabin", game.Do("tap ExitButton", "wait 3", "show"));
		Environment.SetEnvironmentVariable("GAME_WEBCAM_IMAGE", null);
	}
}
