// Stand-in for the Identify Daldedor parts of the Unity project: the scene's stage holder (one stage per
// environment, each with nine hiding spots on an arc 7.5 degrees apart before the view point), the hidden-object
// prefab and the tutorial, game, completion and awards screens with their inspector values. The spyglass sits at
// the screen centre and takes in the whole arc; holding a finger in the left or right third of the screen turns
// the view away from it.
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneBuilders
{
	/// <summary>Where the game's camera looks around from.</summary>
	internal static readonly Vector3 IdentifyViewPoint = new Vector3(0f, 1f, 0f);
	internal const int IdentifySpots = 9;
	internal const float IdentifySpotDistance = 12f, IdentifySpotAngle = 7.5f;

	[Builds("IdentifyDaldedor/Set")]
	static void IdentifySet(Transform root)
	{
		Transform holder = B.Go("StageHolder", root).transform;
		foreach (string env in new[] { "GRASSINTRO", "GRASS", "WATER", "ROCK" })
		{
			GameObject stage = B.Go("stage.identify." + env, holder);
			PrefabBuilders.Quad("Ground", stage.transform, 0f, -1f, 0f, new Vector3(40f, 0.1f, 40f));
			if (env != "GRASSINTRO")
			{
				for (int i = 0; i < IdentifySpots; i++)
				{
					float a = (i - (IdentifySpots - 1) / 2f) * IdentifySpotAngle * Mathf.Deg2Rad;
					Vector3 p = IdentifyViewPoint + IdentifySpotDistance * new Vector3(Mathf.Sin(a), 0f, Mathf.Cos(a));
					B.Go("HidingSpot" + (i + 1), stage.transform, p.x, p.y, p.z).Add<HidingSpot>();
				}
			}
			stage.SetActive(false);
		}
	}
}

public static partial class PrefabBuilders
{
	internal static GameObject Quad(string name, Transform parent, float x, float y, float z, Vector3 scale)
	{
		GameObject go = B.Go(name, parent, x, y, z);
		go.transform.localScale = scale;
		go.Add<MeshRenderer>().material = new Material(Shader.Find("Unlit/Texture")) { name = name };
		return go;
	}

	/// <summary>The game's 3D camera, starting behind and above the view point it glides to, and an NGUI camera for the screen.</summary>
	static (Camera cam3d, Camera ui, GameObject viewPoint) IdentifyCameras(Transform root)
	{
		Camera cam3d = B.Go("IdentifyCamera", root, 0f, 4f, -14f).Add<Camera>();
		cam3d.depth = 1f;
		Camera ui = B.Go("IdentifyUICamera", root, 0f, 0f, -100f).Add<Camera>(new { orthographic = true, orthographicSize = 384f, depth = 2f });
		Vector3 v = SceneBuilders.IdentifyViewPoint;
		return (cam3d, ui, B.Go("CameraViewFromPoint", root, v.x, v.y, v.z));
	}

	[Builds("Prefabs/HiddenObject")]
	static GameObject HiddenObjectPrefab()
	{
		GameObject go = Quad("HiddenObject", null, 0f, 0f, 0f, new Vector3(2f, 2f, 0.01f));
		go.Add<HiddenObject>();
		return go;
	}

	[Builds("Prefabs/IdentifyDaldedor/Tutorial")]
	static GameObject IdentifyTutorial()
	{
		GameObject root = Screen("IdentifyDaldedorTutorial");
		root.Add<IdentifyStageEnabler>();
		Transform t = root.transform;
		var cams = IdentifyCameras(t);
		IdentifyDaldedorTutorial tutorial = root.Add<IdentifyDaldedorTutorial>();
		List<UIWidget> pages = TimedTutorial(t, tutorial);
		UISprite cursor = B.Sprite(t, "Cursor", 100f, -50f, 200, 200);
		tutorial.Set(new
		{
			_3dCamera = cams.cam3d, _cameraViewFromPoint = cams.viewPoint,
			_outsideCircleSprite = B.Sprite(cursor.transform, "OutsideCircle", 0f, 0f, 260, 260), _cursorSprite = cursor,
			_page1SpyglassLabel = B.Label(pages[0].transform, "Page1Label"), _page2SpyglassLabel = B.Label(pages[1].transform, "Page2Label"),
		});
		return root;
	}

	[Builds("Prefabs/IdentifyDaldedor/Game")]
	static GameObject IdentifyGame()
	{
		GameObject root = Screen("IdentifyDaldedorGame");
		Transform t = root.transform;
		var cams = IdentifyCameras(t);
		Transform ui = B.Go("UI", t).transform;
		// The spyglass: reticle, glass, the find (inner) and catch (outer) progress rings, and the detection circle.
		UISprite reticle = B.Sprite(ui, "Spyglass", 0f, 0f, 800, 800);
		UISprite outerRing = B.Sprite(reticle.transform, "OuterRing", 0f, 0f, 820, 820);
		UIWidget left = Widget(ui, "LeftCover", -420f, 0f), right = Widget(ui, "RightCover", 420f, 0f);
		var balls = new UISprite[6];
		for (int i = 0; i < balls.Length; i++) balls[i] = B.Sprite(right.transform, "CaughtBall" + (i + 1), 0f, 200f - i * 60f, 50, 50);
		var countdown = new List<GameObject> { B.Go("CountdownGo", ui, 0f, 100f) };
		countdown[0].Add<UITexture>();
		for (int i = 1; i <= 3; i++) countdown.Add(B.Sprite(ui, "Countdown" + i, 0f, 100f).gameObject);
		UITexture gameOver = B.Go("GameOverTexture", ui, 0f, 100f).Add<UITexture>(), success = B.Go("SuccessTexture", ui, 0f, 100f).Add<UITexture>();
		success.gameObject.SetActive(false);
		UIWidget frame = Widget(ui, "CaptureModeFrame"), innerFrame = Widget(frame.transform, "CaptureModeInnerFrame");
		innerFrame.width = 600;
		UIWidget info = Widget(ui, "DaldedorInfo", 0f, -200f), infoRings = Widget(info.transform, "DaldedorAndRings", 0f, 120f);
		UISprite typeSprite = B.Sprite(info.transform, "InfoTypeSprite", 0f, -60f, 300, 40), nameSprite = B.Sprite(info.transform, "InfoNameSprite", 0f, 0f, 300, 40);
		root.Add<IdentifyDaldedorManager>(new
		{
			_3dCamera = cams.cam3d, _uiCamera = cams.ui, _cameraViewFromPoint = cams.viewPoint, _3dRoot = B.Go("3DRoot", t),
			_hologramMaterial = new Material(Shader.Find("Hologram")), _outlineMaterial = new Material(Shader.Find("Outline")),
			_stencilMaskMaterial = new Material(Shader.Find("StencilMask")), _wrongObjectTexture = new Texture2D(2, 2),
			// Inspector value: the catch hold is set so that six catches fit in the 30 s round.
			_captureDaldedorTime = 2f,
			_progressBar = B.Sprite(ui, "TimerBar", 0f, 330f, 400, 30),
			_spyglassReticle = reticle, _spyglassGlass = B.Sprite(reticle.transform, "SpyglassGlass", 0f, 0f, 780, 780),
			_dummyDetectionWidth = B.Sprite(reticle.transform, "DetectionWidth", 0f, 0f, 800, 800),
			_outerRing = outerRing, _innerRadialProgressBar = B.Sprite(reticle.transform, "InnerProgress", 0f, 0f, 800, 800),
			_outerRadialProgressBar = B.Sprite(outerRing.transform, "OuterProgress", 0f, 0f, 820, 820),
			_captureModeFrame = frame, _captureModeInnerFrame = innerFrame,
			_captureModeAnimatedObjects = new List<UISprite> { B.Sprite(innerFrame.transform, "ScanLine1", 0f, 100f), B.Sprite(innerFrame.transform, "ScanLine2", 0f, -100f) },
			_radarSweepRotator = B.Go("RadarSweep", ui, 400f, 300f),
			_UIPokeBalls = balls, _UIGameOverTexture = gameOver, _UISuccessTexture = success,
			_UICurrentTimeLabel = B.Label(left.transform, "CurrentTimeLabel"), _UILiveCurrentTimeLabel = B.Label(left.transform, "LiveCurrentTimeLabel", "", 0f, -40f),
			_UIBestTimeLabel = B.Label(left.transform, "BestTimeLabel", "", 0f, -100f), _UILiveBestTimeLabel = B.Label(left.transform, "LiveBestTimeLabel", "", 0f, -140f),
			_CountdownItems = countdown,
			_infoMasterWidget = info, _infoUITexture = B.Go("InfoTexture", infoRings.transform).Add<UITexture>(), _infoDaldedorAndRingContainer = infoRings,
			_infoInnerRing = B.Sprite(infoRings.transform, "InfoInnerRing"), _infoOuterRing = B.Sprite(infoRings.transform, "InfoOuterRing"),
			_infoNameSprite = nameSprite, _infoNameLabel = B.Label(nameSprite.transform, "InfoName"),
			_infoTypeSprite = typeSprite, _infoTypeLabel0 = B.Label(typeSprite.transform, "InfoType1", "", -80f, 0f), _infoTypeLabel1 = B.Label(typeSprite.transform, "InfoType2", "", 80f, 0f),
			_typeSpriteLeft = B.Sprite(typeSprite.transform, "TypeIconLeft", -140f, 0f, 30, 30), _typeSpriteRight = B.Sprite(typeSprite.transform, "TypeIconRight", 140f, 0f, 30, 30),
		});
		return root;
	}

	[Builds("Prefabs/IdentifyDaldedor/Completion")]
	static GameObject IdentifyCompletion()
	{
		GameObject root = CaptureCompletion("identifyDaldedor");
		root.Add<IdentifyStageDisabler>();
		return root;
	}

	/// <summary>The awards screen with medal times for a 30 s round: a time-up records the whole 30 s and earns nothing.</summary>
	[Builds("Prefabs/IdentifyDaldedor/Awards")]
	static GameObject IdentifyAwards()
	{
		GameObject root = CaptureAwards("identifyDaldedor", (28f, 26f, 24f));
		root.Add<IdentifyStageDisabler>();
		return root;
	}
}
