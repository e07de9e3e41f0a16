/*
 * Exercises the photo booth. Booth sets GAME_WEBCAM_IMAGE and GAME_PICKER_IMAGE, then opens the
 * booth from the island. Png decodes a saved file, and SlotTexture reads a photobook slot's
 * texture. Results are checked through pixel colours in the saved PNG, files on disk and
 * PhotoBookManager's list. Several tests open a new TestGame on the same DataDir to read back what
 * was saved. The tests cover capture and decoration, order and deletion, camera-roll export, the
 * picker's outcomes, edit panels, fast page turns and sticker gestures.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

public class PhotoTests
{
	/// <summary>
	/// CallerFilePath fills in this source file's path, so images resolve to the Images folder next
	/// to it.
	/// </summary>
	static string Image(string name, [CallerFilePath] string here = "") => Path.Combine(Path.GetDirectoryName(here), "Images", name);

	static TestGame Booth(string webcam = "webcam.png", string picker = null, string dataDir = null)
	{
		Environment.SetEnvironmentVariable("GAME_WEBCAM_IMAGE", Image(webcam));
		// The picker value is set exactly as given, so the default null clears any value from an
		// earlier call.
		Environment.SetEnvironmentVariable("GAME_PICKER_IMAGE", picker);
		var game = new TestGame(dataDir);
		game.Do("tap PhotoBoothBuilding", "wait 2", "tap ActivityPlayButton", "wait 4");
		return game;
	}

	static Texture2D Png(string path)
	{
		var t = new Texture2D(2, 2);
		// LoadImage replaces the 2x2 placeholder with the file's size. It returns false when the
		// bytes do not decode.
		Assert.True(t.LoadImage(File.ReadAllBytes(path)));
		return t;
	}

	/// <summary>
	/// Yields null when the slot holds no photo.
	/// </summary>
	static Texture SlotTexture(int i) => GameObject.Find("Photo" + i).GetComponent<UITexture>().mainTexture;

	[Fact]
	public void APhotoFromTheCameraIsDecoratedSavedAndKeptInTheBookAcrossARestart()
	{
		var game = Booth();
		Assert.Contains("WelcomeLabel: Tap to take a photo", game.Do("show"));
		game.Do("tap SwapCameraButton", "wait 2", "tap TakePictureButton", "wait 3",
			"tap DaldedorButton", "wait 2", "tap ModalStickersOkButton", "tap PinStickerButton(Clone)", "wait 1",
			"drag DaldedorSticker(Clone) 150 100", "tap Done", "tap CloseDaldedorPanel",
			"tap FrameButton", "tap FramePanel/FrameScrollView/1", "tap ConfirmButton", "tap SaveButton", "wait 2");
		Assert.Contains("PageLabel: Page 1/1", game.Do("show"));

		// The saved 1280x720 picture is what the edit screen composed: webcam photo, frame, sticker.
		Photo saved = PhotoBookManager.Instance.GetPhotos().Single();
		Texture2D png = Png(saved.Path);
		Assert.Equal((1280, 720), (png.width, png.height));
		// Each sampled pixel must hold an exact colour from the composed picture, and a pure white
		// pixel must occur somewhere.
		Assert.Equal(new Color32(0, 0, 255, 255), (Color32)png.GetPixel(10, 10));
		Assert.Equal(new Color32(0, 255, 255, 255), (Color32)png.GetPixel(300, 360));
		Assert.Equal(new Color32(255, 0, 255, 255), (Color32)png.GetPixel(1000, 150));
		Assert.Contains(png.GetPixels32(), c => c.r == 255 && c.g == 255 && c.b == 255);
		Assert.Equal(1280, SlotTexture(0).width);

		// Opening the booth on the same DataDir behaves as a restart, and the photo is read back
		// from disk.
		var again = Booth(dataDir: game.DataDir);
		again.Do("tap PhotobookButton", "wait 2");
		Assert.Equal(1280, SlotTexture(0).width);
		Assert.Contains("DeleteContent: Delete this photo?", again.Do("tap Photo0", "tap DeleteButton", "show"));
		again.Do("tap DeleteConfirmButton", "wait 1");
		Assert.Null(SlotTexture(0));
		Assert.Empty(PhotoBookManager.Instance.GetPhotos());
		// Deleting from the book also removes the PNG file.
		Assert.False(File.Exists(saved.Path));
	}

	[Fact]
	public void PhotosAreListedNewestFirstReadBackFromDiskAndDeletedOneByOne()
	{
		var game = new TestGame();
		PhotoBookManager book = PhotoBookManager.Instance;
		Assert.Empty(book.GetPhotos());
		// Widths of 4 and 2 let the test tell the two files apart after reading them back.
		Photo first = book.CreatePhotoFromTexture(new Texture2D(4, 2)), second = book.CreatePhotoFromTexture(new Texture2D(2, 2));
		// Adds b before the extension so the second photo gets its own file name.
		second.Path = second.Path.Replace(".png", "b.png");
		book.SavePhoto(first);
		book.SavePhoto(second);

		var read = new TestGame(game.DataDir);
		var photos = PhotoBookManager.Instance.GetPhotos();
		// Newest first: the photo saved second is listed first.
		Assert.Equal(new[] { second.Path, first.Path }, photos.Select(p => p.Path));
		Assert.Equal(first.CreationDate, photos[1].CreationDate);
		Assert.Equal(first.Name, photos[1].Name);
		Assert.Equal(4, Png(photos[1].Path).width);

		photos.Clear(); // a caller's copy: the book is untouched
		// Index 1 is the older photo, first.
		PhotoBookManager.Instance.DeletePhoto(PhotoBookManager.Instance.GetPhotos()[1]);
		Assert.Equal(new[] { second.Path }, PhotoBookManager.Instance.GetPhotos().Select(p => p.Path));
		Assert.False(File.Exists(first.Path));
		Assert.True(File.Exists(second.Path));
	}

	[Fact]
	public void ExportingFromTheBookAndSavingToTheCameraRollCopyThePhotoIntoTheGallery()
	{
		var game = Booth();
		game.Do("tap SwapCameraButton", "wait 2", "tap TakePictureButton", "wait 3", "tap ConfirmButton", "tap CameraRollButton", "wait 2");
		// CameraRollPath is the folder where photos saved to the gallery are written.
		string roll = Prime31.EtceteraLog.CameraRollPath;
		Assert.Single(Directory.GetFiles(roll));
		Assert.Contains("SavedContent: Your photo was saved.", game.Do("show"));
		game.Do("tap SavedOkButton", "tap Photo0", "tap ExportButton");
		// Export adds a second file to the roll but no second photo to the book.
		Assert.Equal(2, Directory.GetFiles(roll).Length);
		Assert.Single(PhotoBookManager.Instance.GetPhotos());
	}

	[Fact]
	public void ThePickerOpensFromImportAndItsChoiceCancelAndFailureAreHandled()
	{
		var game = Booth(picker: Image("picker.png"));
		game.Do("tap ImportButton", "wait 4");
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<CameraEditManager>());
		Assert.Equal(new Color32(255, 255, 0, 255), (Color32)((Texture2D)GameObject.Find("PhotoDisplay").GetComponent<Renderer>().material.mainTexture).GetPixel(0, 0));

		// In this case the import must close and the welcome screen must return within a few
		// seconds.
		game = Booth(picker: "");
		Assert.DoesNotContain("WelcomeLabel", game.Do("tap ImportButton", "wait 0.5", "show"));
		Assert.Contains("WelcomeLabel: Tap to take a photo", game.Do("wait 3", "show"));
		Assert.True(GameObject.Find("Counselor(Clone)") != null);

		// With a picker path to a missing file, no editor opens and the capture screen stays.
		game = Booth(picker: Image("missing.png"));
		game.Do("tap ImportButton", "wait 4");
		Assert.Null(UnityEngine.Object.FindObjectOfType<CameraEditManager>());
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<CameraCaptureManager>());
	}

	[Fact]
	public void TheEditScreenSavesBeforeItsPinsLoadAndOpensOnePanelAtATime()
	{
		var game = Booth(picker: Image("picker.png"));
		game.Do("tap ImportButton");
		while (UnityEngine.Object.FindObjectOfType<CameraEditManager>() == null) game.Do("wait 0.1");
		Assert.Contains("PageLabel: Page 1/1", game.Do("tap ConfirmButton", "tap SaveButton", "wait 2", "show"));

		game.Do("tap TopButton", "wait 1", "tap ImportButton", "wait 4");
		Transform stickers = GameObject.Find("StickerPanel").transform, frames = GameObject.Find("FramePanel").transform;
		// Records the closed panels' height as the reference for the checks below.
		float y = stickers.position.y;
		// Opening frames after stickers must close the sticker panel. After the close tap, both
		// panels are back at the recorded height.
		game.Do("tap StickerButton", "wait 1.5", "tap FrameButton", "wait 1.5", "tap CloseStickerPanel", "wait 1.5");
		Assert.Equal(y, stickers.position.y, 3);
		Assert.Equal(y, frames.position.y, 3);
		// A second tap on FrameButton closes the panel again.
		game.Do("tap FrameButton", "wait 1.5", "tap FrameButton", "wait 1.5", "tap CloseFramePanel", "wait 1.5");
		Assert.Equal(y, frames.position.y, 3);
	}

	[Fact]
	public void PagesTurnedFasterThanTheyLoadShowOnlyTheLastPage()
	{
		var game = Booth();
		PhotoBookManager book = PhotoBookManager.Instance;
		// Widths 9 down to 1 tag each photo, so the newest has width 1. Nine photos on
		// four-per-page pages fill pages of 4, 4 and 1, and the last page holds only the oldest,
		// width 9.
		for (int w = 9; w >= 1; w--)
		{
			Photo p = book.CreatePhotoFromTexture(new Texture2D(w, 1));
			p.Path = p.Path.Replace(".png", w + ".png");
			book.SavePhoto(p);
		}
		game.Do("tap PhotobookButton", "wait 2");
		Photobook pb = UnityEngine.Object.FindObjectOfType<Photobook>();
		// Two page turns with no wait between them; only the final page may end up shown.
		pb.OnDaldedorNextPageBtnClick();
		pb.OnDaldedorNextPageBtnClick();
		Assert.Contains("PageLabel: Page 3/3", game.Do("wait 1", "show"));
		Assert.Equal(9, SlotTexture(0).width);
		Assert.Null(SlotTexture(1));
	}

	[Fact]
	public void ASelectedStickerTurnsAndScalesWithinItsLimitsAndIsDeleted()
	{
		var game = Booth(picker: Image("picker.png"));
		game.Do("tap ImportButton", "wait 4", "tap DecorationButton", "tap DecorationPanel/DecorationScrollView/0");
		Sticker s = UnityEngine.Object.FindObjectOfType<Sticker>();
		// A newly placed sticker starts at scale 2.
		Assert.Equal(2f, s.transform.localScale.x);
		game.Do("twist 30");
		Assert.Equal(30f, s.transform.eulerAngles.z, 3);
		game.Do("pinch out 4");
		// Pinching out grows the sticker, and it stays below a scale of 8.
		Assert.InRange(s.transform.localScale.x, 7f, 8f);
		game.Do("pinch in 4");
		// Pinching in brings the scale back near its start, while IsScaling stays true until the
		// 1.2 s wait ends.
		Assert.InRange(s.transform.localScale.x, 1.2f, 2f);
		Assert.True(s.IsScaling);
		game.Do("wait 1.2");
		Assert.False(s.IsScaling);

		game.Do("tap Done");
		float z = s.transform.eulerAngles.z;
		game.Do("twist 30");
		// After Done, the sticker is deselected, so a twist no longer turns it.
		Assert.Equal(z, s.transform.eulerAngles.z);
		// Tapping the placed decoration selects it again, and Delete then destroys it.
		game.Do("tap Decoration0(Clone)", "tap Delete");
		Assert.Null(UnityEngine.Object.FindObjectOfType<Sticker>());
	}
}
