// Stand-in for the "PhotoBooth" Unity scene and its prefabs: the camera screen, the edit screen (photo quad, render camera,
// sticker panels, frames) and the photo book, each an ActivityScene prefab that swaps itself for the next; and the stickers.
using UnityEngine;

public static partial class SceneBuilders
{
	/// <summary>
	/// Builds the PhotoBooth scene and its prefabs: an orthographic main camera, the Capture prefab
	/// and a home button. The Capture builder makes the camera, edit and photo-book screens before
	/// wiring any of them, because each manager is given the other screens' ActivityScene
	/// components. It returns only the camera screen. The edit screen keeps the photo quad, the
	/// frames and a render camera in register through PhotoSize, and the renderQueue values fix the
	/// draw order of photo, frames and stickers. Every sticker prefab comes from one builder that
	/// adds a collider and Done and Delete corner buttons.
	/// </summary>
	[Builds("PhotoBooth")]
	static void PhotoBooth(Transform root)
	{
		// The camera sits 10 back on z, the same distance the edit screen's cameras use.
		Camera cam = B.Camera(root, "Main Camera", 0f, 0f, -10f);
		cam.orthographic = true;
		// Loads the prefab by the path PhotoBoothScreens is registered under and instantiates it
		// under the scene root.
		Object.Instantiate(Resources.Load<GameObject>("Prefabs/PhotoBooth/Capture"), root);
		B.HomeButton(B.Go("NavUI", root).transform);
	}
}

public static partial class PrefabBuilders
{
	// The photo fills 12.8 x 7.2 units at the origin, in front of an orthographic camera 10 units back.
	static readonly Vector3 PhotoSize = new Vector3(12.8f, 7.2f, 1f);

	/// <summary>
	/// renderQueue sets the draw order among these quads. The photo and the feed use the default
	/// 2000, frames use 2450 and stickers 3000, so frames draw over the photo and stickers over
	/// both. z is the local depth.
	/// </summary>
	static GameObject Quad(string name, Transform parent, Texture texture, int queue = 2000, float z = 0f)
	{
		GameObject go = B.Go(name, parent, 0f, 0f, z);
		go.Add<MeshRenderer>().material = new Material(Shader.Find("Unlit/Transparent")) { mainTexture = texture, renderQueue = queue };
		return go;
	}

	static UISprite Btn(Transform parent, string name, MonoBehaviour target, string method, bool active = true, float x = 0f, float y = 0f)
	{
		UISprite s = B.Sprite(parent, name, x, y);
		// The button is wired before SetActive, so a button that starts hidden still carries its
		// click target.
		B.Button(s.gameObject, target, method);
		s.gameObject.SetActive(active);
		return s;
	}

	/// <summary>A flat texture of one colour, with a transparent middle when framed (blank placeholder art).</summary>
	static Texture2D Tex(int w, int h, Color32 c, int border = 0)
	{
		Texture2D t = new Texture2D(w, h);
		for (int y = 0; y < h; y++) for (int x = 0; x < w; x++)
			t.SetPixel(x, y, border == 0 || x < border || y < border || x >= w - border || y >= h - border ? (Color)c : Color.clear);
		return t;
	}

	/// <summary>The camera screen, with the edit screen and the photo book it leads to (they lead back to it).</summary>
	[Builds("Prefabs/PhotoBooth/Capture")]
	static GameObject PhotoBoothScreens()
	{
		// All three screens exist before any is wired, because each manager takes the others'
		// ActivityScene components.
		GameObject capture = Screen("CaptureScene"), edit = Screen("EditScene"), book = Screen("PhotobookScene");
		Capture(capture, edit, book);
		Edit(edit, capture, book);
		// The book is given only the camera screen, not the edit screen.
		Photobook(book, capture);
		// Only the camera screen's root is returned, so that root is what the scene instantiates.
		return capture;
	}

	static void Capture(GameObject root, GameObject edit, GameObject book)
	{
		Transform t = root.transform;
		CameraCaptureManager m = root.Add<CameraCaptureManager>();
		// The feed quad has no texture yet and sits at z 1, behind the photo plane at z 0.
		GameObject feed = Quad("CameraFeedDisplay", t, null, 2000, 1f);
		feed.transform.localScale = PhotoSize;
		UISprite next = B.Sprite(t, "NextButton");
		// The NextButton sprite carries the UIButton handed to the manager, while clicks reach
		// Continue through the BtnNext child.
		next.gameObject.Add<UIButton>();
		Btn(next.transform, "BtnNext", m, "Continue");
		UISprite holder = B.Sprite(t, "SwapCamweraHolderSprite");
		UISprite import = Btn(holder.transform, "ImportButton", m, "SelectPhoto");
		UISprite flash = B.Sprite(t, "FlashImage");
		// The flash starts hidden.
		flash.gameObject.SetActive(false);
		// TakePictureButton and BackButtonSprite start inactive. SwapCameraButton is wired to
		// TakePhoto and TakePictureButton to TakePhoto3.
		m.Set(new
		{
			CameraFeedDisplay = feed,
			EditScene = edit.GetComponent<ActivityScene>(), PhotoBookScene = book.GetComponent<ActivityScene>(),
			NextButton = next.GetComponent<UIButton>(),
			TakePhotoHolderSprite = B.Sprite(t, "TakePhotoHolderSprite").gameObject,
			SwapCamweraHolderSprite = holder.gameObject,
			SwapCameraButton = Btn(holder.transform, "SwapCameraButton", m, "TakePhoto").gameObject,
			TakePictureButton = Btn(t, "TakePictureButton", m, "TakePhoto3", false).gameObject,
			PhotobookButton = Btn(holder.transform, "PhotobookButton", m, "ShowPhotoBook").gameObject,
			BackButtonSprite = Btn(t, "BackButtonSprite", m, "CancelTakePhoto", false).gameObject,
			FlashImage = flash.gameObject,
			_counselorMountPoint = B.Go("CounselorMountPoint", t, -5f, -2f, -1f),
			TitleLabel = B.Label(t, "TitleLabel"), WelcomeLabel = B.Label(t, "WelcomeLabel"),
			ImportLabel = B.Label(import.transform, "ImportLabel"),
		});
	}

	static void Edit(GameObject root, GameObject capture, GameObject book)
	{
		Transform t = root.transform;
		CameraEditManager m = root.Add<CameraEditManager>();
		GameObject photo = Quad("PhotoDisplay", t, null);
		photo.transform.localScale = PhotoSize;
		// The render camera sees exactly the photo and draws it, with what lies on it, into a 1280x720 texture.
		RenderTexture rt = new RenderTexture(1280, 720, 24);
		// orthographicSize is half the view height, so 7.2 / 2 = 3.6 shows 7.2 units. The 1280x720
		// target is 16:9, so the width is 7.2 x 16/9 = 12.8, exactly the photo's size.
		B.Go("PhotoCamera", t, 0f, 0f, -10f).Add<Camera>().Set(new { orthographic = true, orthographicSize = PhotoSize.y / 2f, targetTexture = rt, clearFlags = CameraClearFlags.SolidColor, backgroundColor = Color.black });
		GameObject display = Quad("PhotoTextureDisplay", t, rt);
		// Moved to y -20, far outside the photo camera's -3.6 to 3.6 view, so the texture it shows
		// is never drawn back into itself.
		display.transform.localPosition = new Vector3(0f, -20f, 0f);
		GameObject sceneCam = B.Go("SceneCamera", t, 0f, 0f, -10f);
		Camera sc = sceneCam.Add<Camera>(new { orthographic = true });
		// The scene camera is built disabled.
		sc.enabled = false;

		UISprite Panel(string name, string close)
		{
			UISprite p = B.Sprite(t, name, 0f, -500f);
			// The scroll view's name swaps Panel for ScrollView, so "FramePanel" gets
			// "FrameScrollView", which is the name the transform.Find calls below look up.
			UIScrollView view = B.Go(name.Replace("Panel", "ScrollView"), p.transform).Add<UIScrollView>();
			// Every panel's close button calls HidePanel.
			Btn(p.transform, close, m, "HidePanel");
			return p;
		}
		UISprite daldedor = Panel("DaldedorPanel", "CloseDaldedorPanel"), stickers = Panel("StickerPanel", "CloseStickerPanel");
		UISprite frames = Panel("FramePanel", "CloseFramePanel"), decorations = Panel("DecorationPanel", "CloseDecorationPanel");
		// The pin sticker button template lives in the prefab, so its click keeps reaching this manager.
		GameObject templates = B.Go("Templates", t);
		// The inactive parent keeps the template out of view.
		templates.SetActive(false);
		UITexture pinButton = B.Go("PinStickerButton", templates.transform).Add<UITexture>(new { width = 175, height = 175 });
		B.Button(pinButton.gameObject, m, "AddSticker");

		GameObject framesParent = B.Go("Frames", t);
		Color32[] frameColours = { new Color32(255, 0, 0, 255), new Color32(0, 0, 255, 255) };
		GameObject[] pictureFrames = new GameObject[frameColours.Length];
		for (int i = 0; i < frameColours.Length; i++)
		{
			// Each frame covers the photo with a 2-texel border in its colour and a clear middle.
			// It uses queue 2450 and z -0.0005, a hair nearer the cameras than the photo at 0.
			pictureFrames[i] = Quad("Frame" + i, framesParent.transform, Tex(32, 18, frameColours[i], 2), 2450, -0.0005f);
			pictureFrames[i].transform.localScale = PhotoSize;
			// Every frame starts with its renderer off.
			pictureFrames[i].GetComponent<Renderer>().enabled = false;
			// The frame buttons are named "0" and "1" by index, which matches the order of their
			// frames in PictureFrames.
			Btn(frames.transform.Find("FrameScrollView"), i.ToString(), m, "ShowFrame");
		}
		UITexture[] decos = new UITexture[2];
		for (int i = 0; i < decos.Length; i++)
		{
			// Decoration buttons are likewise named by index under DecorationScrollView, and each
			// calls AddDecoration.
			decos[i] = B.Go(i.ToString(), decorations.transform.Find("DecorationScrollView")).Add<UITexture>();
			B.Button(decos[i].gameObject, m, "AddDecoration");
		}

		// The edit buttons line the bottom of the screen, below the photo where the stickers are put.
		UISprite editPanel = B.Sprite(t, "EditButtonPanel", 0f, -320f);
		// The four edit buttons sit 200 apart, from -300 to 300.
		Btn(editPanel.transform, "DaldedorButton", m, "ShowDaldedor", x: -300f);
		Btn(editPanel.transform, "StickerButton", m, "ShowStickers", x: -100f);
		Btn(editPanel.transform, "DecorationButton", m, "ShowDecorations", x: 100f);
		Btn(editPanel.transform, "FrameButton", m, "ShowFrames", x: 300f);
		UISprite confirmPanel = B.Sprite(t, "ConfirmButtonPanel", 0f, -100f);
		Btn(confirmPanel.transform, "SaveButton", m, "SavePhotoToPhotoBook");
		Btn(confirmPanel.transform, "CameraRollButton", m, "SavePhotoToCameraRoll");
		Btn(confirmPanel.transform, "EditButton", m, "ShowEditButtons");
		UISprite modal = B.Sprite(t, "ModalStickers");
		Btn(modal.transform, "ModalStickersOkButton", m, "HideModal");
		// The modal is hidden only after its OK button is wired.
		modal.gameObject.SetActive(false);

		// Each scroll view is found with GetComponentInChildren, which returns the single one
		// Panel made under that panel. DaldedorStickerPrefab is the hidden template button.
		m.Set(new
		{
			PhotoDisplay = photo, PhotoTextureDisplay = display, SceneCamera = sc,
			CameraScene = capture.GetComponent<ActivityScene>(), PhotoBookScene = book.GetComponent<ActivityScene>(),
			DaldedorPanel = daldedor.gameObject, StickerPanel = stickers.gameObject, FramePanel = frames.gameObject, DecorationPanel = decorations.gameObject,
			ConfirmButtonPanel = confirmPanel.gameObject, EditButtonPanel = editPanel.gameObject,
			ConfirmButton = Btn(t, "ConfirmButton", m, "ShowConfirmButtons", x: 450f, y: -320f).gameObject,
			BackButton = Btn(t, "BackButton", m, "ReturnToCamera", x: -450f, y: -320f).gameObject,
			ModalStickers = modal.gameObject,
			ModalStickersTitle = B.Label(modal.transform, "ModalStickersTitle"), ModalStickersContent = B.Label(modal.transform, "ModalStickersContent"),
			ModalStickersOk = B.Label(modal.transform, "ModalStickersOk"),
			DaldedorScrollView = daldedor.GetComponentInChildren<UIScrollView>(), FramesScrollView = frames.GetComponentInChildren<UIScrollView>(),
			StickersScrollView = stickers.GetComponentInChildren<UIScrollView>(), DecorationScrollView = decorations.GetComponentInChildren<UIScrollView>(),
			DaldedorStickerPrefab = pinButton.gameObject, PictureFrames = pictureFrames, FramesParent = framesParent, Decorations = decos,
		});
	}

	/// <summary>The photo book; the cabin's has no camera screen (capture null) and shows the counselor's back button.</summary>
	static void Photobook(GameObject root, GameObject capture)
	{
		Transform t = root.transform;
		Photobook pb = root.Add<Photobook>();
		UISprite bookSprite = B.Sprite(t, "Book", 0f, 0f, 900, 600);
		var slots = new System.Collections.Generic.List<GameObject>();
		for (int i = 0; i < 4; i++)
		{
			// Integer division lays the four slots out 2 x 2: i 0 at (-200, 150), 1 at (200, 150),
			// 2 at (-200, -150) and 3 at (200, -150), all inside the 900 x 600 book.
			GameObject slot = B.Go("Photo" + i, bookSprite.transform, (i % 2) * 400f - 200f, 150f - (i / 2) * 300f);
			// 320 x 180 keeps the 16:9 ratio of the 1280 x 720 photo.
			slot.Add<UITexture>(new { width = 320, height = 180 });
			slot.Add<PhotoButton>();
			// All four slots call the same OnDaldedorModalClick.
			B.Button(slot, pb, "OnDaldedorModalClick");
			slots.Add(slot);
		}
		UIWidget modal = B.Go("PhotoModal", t).Add<UIWidget>();
		// The modal shows the photo at its full 1280 x 720.
		B.Go("PhotoTexture", modal.transform).Add<UITexture>(new { width = 1280, height = 720 });
		Btn(modal.transform, "DeleteButton", pb, "OnDeleteModalClick");
		Btn(modal.transform, "ExportButton", pb, "ExportPhoto");
		Btn(modal.transform, "ClosePhotoButton", pb, "HideModalWidget");
		GameObject saved = B.Sprite(t, "SavedModal").gameObject, delete = B.Sprite(t, "DeleteModal").gameObject;
		Btn(saved.transform, "SavedOkButton", pb, "HideModalSaved");
		Btn(delete.transform, "DeleteConfirmButton", pb, "DeletePhoto");
		Btn(delete.transform, "DeleteCancelButton", pb, "OnDeleteModalCancelClick");
		// Both top buttons, the plain one and TopButtonCabin, call ReturnToCamera.
		UISprite top = Btn(t, "TopButton", pb, "ReturnToCamera");
		// CameraScene is null when capture is null; the builder in this file always passes the
		// camera screen.
		pb.Set(new
		{
			_bookSprite = bookSprite, _modalWidget = modal, _photoItemList = slots,
			CameraScene = capture?.GetComponent<ActivityScene>(),
			_daldedorPageLabel = B.Label(bookSprite.transform, "PageLabel"),
			_daldedorPrevPageSprite = Btn(bookSprite.transform, "PrevPageButton", pb, "OnDaldedorPrevPageBtnClick"),
			_daldedorNextPageSprite = Btn(bookSprite.transform, "NextPageButton", pb, "OnDaldedorNextPageBtnClick"),
			_photoBookLabel = B.Label(t, "PhotoBookTitle"),
			_savedTitleLabel = B.Label(saved.transform, "SavedTitle"), _savedContentLabel = B.Label(saved.transform, "SavedContent"),
			_savedConfirm = B.Label(saved.transform, "SavedConfirm"),
			_deleteTitleLabel = B.Label(delete.transform, "DeleteTitle"), _deleteContentLabel = B.Label(delete.transform, "DeleteContent"),
			_deleteConfirm = B.Label(delete.transform, "DeleteConfirm"), _deleteCancel = B.Label(delete.transform, "DeleteCancel"),
			_topBtnSprite = top, _topBtnSprite2 = Btn(t, "TopButtonCabin", pb, "ReturnToCamera"), _topBackgroundSprite = B.Sprite(t, "TopBackground"),
			_modalSaved = saved, _modalDelete = delete,
		});
	}

	/// <summary>A sticker: its picture quad on the "Water" layer with Done and Delete buttons at its top corners.</summary>
	static GameObject StickerPrefab(string name, Texture texture)
	{
		// The sticker has no parent, and queue 3000 draws it over the photo and the frames.
		GameObject root = Quad(name, null, texture, 3000);
		// The collider spans the unit quad in local units, so it scales with the sticker.
		root.Add<BoxCollider>(new { size = new Vector3(1f, 1f, 0.1f) });
		root.Add<Sticker>();
		// Done sits at x 0.45 and Delete at -0.45, both at y 0.45, which are the top corners of
		// the unit quad.
		foreach (var (child, x) in new[] { ("Done", 0.45f), ("Delete", -0.45f) })
		{
			GameObject c = Quad(child, root.transform, null, 3000, -0.01f);
			c.transform.localPosition = new Vector3(x, 0.45f, -0.01f);
			// Each corner button is a tenth of the sticker's size and has its own collider, nested
			// within the sticker's.
			c.transform.localScale = new Vector3(0.1f, 0.1f, 1f);
			c.Add<BoxCollider>(new { size = new Vector3(1f, 1f, 0.1f) });
		}
		return root;
	}

	/// <summary>
	/// The pin sticker is built with no texture.
	/// </summary>
	[Builds("PreFabs/DaldedorSticker")]
	static GameObject DaldedorSticker() => StickerPrefab("DaldedorSticker", null);

	[Builds("PreFabs/Photobooth/Sticker0")]
	static GameObject Decoration0() => Decoration(0, new Color32(255, 220, 0, 255));

	[Builds("PreFabs/Photobooth/Sticker1")]
	static GameObject Decoration1() => Decoration(1, new Color32(0, 200, 0, 255));

	static GameObject Decoration(int index, Color32 colour)
	{
		// With border 0, Tex fills all 8 x 8 pixels with the colour.
		GameObject root = StickerPrefab("Decoration" + index, Tex(8, 8, colour));
		// The label quad sits at z -0.005, between the sticker at 0 and its buttons at -0.01.
		Quad("Label", root.transform, null, 3000, -0.005f);
		return root;
	}
}
