// Stand-in for the "CardScanner" Unity scene: the camera view, the reference card (Resources
// "Textures/CardScanner/referenceCard"), the feedback overlay with its bar graph, the fairy and dragon pins and the
// NGUI buttons Ready, Take Picture, Restart and Exit wired to CardScannerController.
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneBuilders
{
	/// <summary>
	/// Builds the card scanner scene: a camera, and a CardScanner object carrying the controller. A
	/// uGUI canvas holds the camera image, overlay, bar graph and texts. There are also two card
	/// objects, and an NGUI root for the four buttons and the two pins.
	/// </summary>
	[Builds("CardScanner")]
	static void CardScanner(Transform root)
	{
		B.Camera(root);
		GameObject scanner = B.Go("CardScanner", root);
		Transform canvas = B.Go("Canvas", root).transform;
		// Adds a uGUI Graphic of type T to a new child. Only a Text gets text, with null becoming
		// an empty string.
		T Ui<T>(string name, Transform parent, string text = null) where T : Graphic
		{
			T g = B.Go(name, parent).Add<T>();
			if (g is Text t) t.text = text ?? "";
			return g;
		}
		RectTransform overlay = Ui<Image>("FeedbackOverlay", canvas).rectTransform;
		overlay.sizeDelta = new Vector2(1024f, 280f);
		GameObject barGraph = Ui<Image>("CardScannerBarGraph", canvas).gameObject;
		RectTransform innerBar = Ui<Image>("InnerBar", barGraph.transform).rectTransform;
		innerBar.anchoredPosition = new Vector2(-695f, 0f);
		GameObject card1 = B.Go("Card1", root);
		// Only Card1 gets a renderer with an Unlit/Texture material; Card2 is a bare object.
		card1.Add<MeshRenderer>().material = new Material(Shader.Find("Unlit/Texture"));

		Transform ui = B.Go("UI Root", root).transform;
		CardScannerController c = scanner.Add<CardScannerController>();
		// Each holder is a UIWidget with a 240 by 80 button paired with the controller and a
		// method name. The button's label comes back through the out parameter.
		GameObject Holder(string name, string button, string method, out UILabel label)
		{
			GameObject holder = B.Go(name, ui).Add<UIWidget>().gameObject;
			UISprite sprite = B.Sprite(holder.transform, button, 0f, 0f, 240, 80);
			B.Button(sprite.gameObject, c, method);
			label = B.Label(sprite.transform, button + "Label");
			return holder;
		}
		// Anonymous-object members are evaluated in written order. The four out labels are
		// therefore filled by the Holder calls before readyButtonLabel and the others read them.
		// The five texts are children of the feedback overlay, which was sized 1024 by 280.
		c.Set(new
		{
			card1, card2 = B.Go("Card2", root),
			textureToMatch = Resources.Load<Texture2D>("Textures/CardScanner/referenceCard"),
			readyButtonHolder = Holder("ReadyButtonHolder", "ReadyButton", "StartComparing", out UILabel ready),
			takePictureHolder = Holder("TakePictureHolder", "TakePictureButton", "TakePicture", out UILabel take),
			exitButtonHolder = Holder("ExitButtonHolder", "ExitButton", "GoToPinBook", out UILabel exit),
			restartButtonHolder = Holder("RestartButtonHolder", "RestartButton", "RestartPictureTaking", out UILabel restart),
			readyButtonLabel = ready, takePictureLabel = take, exitButtonLabel = exit, restartButtonLabel = restart,
			header = B.Label(ui, "Header"),
			initialCardImage = Ui<Image>("InitialCardImage", canvas),
			flashImage = Ui<Image>("FlashImage", canvas),
			startText = Ui<Text>("StartText", overlay), scanningText = Ui<Text>("ScanningText", overlay),
			CongratulationsText = Ui<Text>("CongratulationsText", overlay), FinishText = Ui<Text>("FinishText", overlay),
			RestartText = Ui<Text>("RestartText", overlay),
			pin1 = B.Go("FairyPin", ui).Add<UITexture>().gameObject, pin2 = B.Go("DragonPin", ui).Add<UITexture>().gameObject,
			feedbackOverlay = overlay, CardScannerBarGraph = barGraph, InnerBar = innerBar,
			cameraImage = Ui<RawImage>("CameraImage", canvas).gameObject,
		});
	}
}
