// Stand-in for the Poke Capture prefabs of the Unity project: the intro, tutorial, game, completion and awards
// screens, the ball and the creature target, with their inspector values. The stage is laid out so that the ball,
// flicked straight ahead from its launch point, arcs through the three rails (z 2, 5 and 8) at the targets' height.
using System.Collections.Generic;
using UnityEngine;

public static partial class PrefabBuilders
{
	/// <summary>A plain mesh (a unit cube scaled), with a material of its own.</summary>
	static GameObject Mesh(string name, Transform parent, float x, float y, float z, Vector3 scale)
	{
		// Builds the capture game's prefabs and the layouts other timed games reuse: plain meshes
		// and widgets, a tutorial frame with three pages, a completion screen that is generic in
		// its component, and an awards screen. CaptureStage makes one camera rig with the ball's
		// start and launch points as its children, and both the tutorial and the game hand those
		// points to their components. The game loads the target and ball prefabs by the paths
		// registered in this file. Completion and awards buttons call the root's ActivityScene
		// rather than the screen's own component. Per-game values, such as a tile prefab or medal
		// times, are set after the shared ones.
		GameObject go = B.Go(name, parent, x, y, z);
		go.transform.localScale = scale;
		// Each mesh gets a new material named after its object, so no two meshes share one.
		go.Add<MeshRenderer>().material = new Material(Shader.Find("Unlit/Texture")) { name = name };
		return go;
	}

	/// <summary>
	/// With no position given, the widget sits at its parent's centre.
	/// </summary>
	static UIWidget Widget(Transform parent, string name, float x = 0f, float y = 0f) => B.Go(name, parent, x, y).Add<UIWidget>();

	/// <summary>A timed game's tutorial frame, set on the tutorial: the background a tap turns the page on, the covers with
	/// the time labels, the timer, the three pages with their buttons and the play button. Returns the pages.</summary>
	internal static List<UIWidget> TimedTutorial(Transform t, MonoBehaviour tutorial)
	{
		UIWidget background = Widget(t, "TutorialBackground");
		// Tapping the background calls OnBackgroundClick.
		B.Button(background.gameObject, tutorial, "OnBackgroundClick");
		UIWidget left = Widget(t, "LeftCover", -420f, 0f), right = Widget(t, "RightCover", 420f, 0f);
		// The timer sprite sits 330 up and measures 400 x 60, with its callout 60 below it.
		UISprite timer = B.Sprite(t, "TimerSprite", 0f, 330f, 400, 60);
		// The default pageY of 0 keeps the pages on the background's centre.
		var (pages, nav, navButtons) = TutorialPages(t, background, tutorial);
		// Here the play button hangs directly off the screen at (350, -300).
		B.Button(B.Sprite(t, "TutorialPlayButton", 350f, -300f).gameObject, tutorial, "OnPlayBtnClicked");
		// Current times go on the left cover and best times on the right, each live label 40 below
		// its fixed one. The page 3 labels rely on there being three pages.
		tutorial.Set(new
		{
			UICurrentTimeLabel = B.Label(left.transform, "CurrentTimeLabel"), UILiveCurrentTimeLabel = B.Label(left.transform, "LiveCurrentTimeLabel", "", 0f, -40f),
			UIBestTimeLabel = B.Label(right.transform, "BestTimeLabel"), UILiveBestTimeLabel = B.Label(right.transform, "LiveBestTimeLabel", "", 0f, -40f),
			_backgroundCoverContainer = background, _timerSprite = timer, _timerCalloutWidget = Widget(timer.transform, "TimerCallout", 0f, -60f),
			_leftCoverWidget = left, _rightCoverWidget = right, _bottomCoverSprite = B.Sprite(t, "BottomCover", 0f, -350f, 1024, 100),
			_pageWidgets = pages, _navBtnSprites = navButtons, _navContainer = nav,
			_page3TimerLabel = B.Label(pages[2].transform, "Page3TimerLabel", "", 0f, 100f), _page3DaldedorLabel = B.Label(pages[2].transform, "Page3DaldedorLabel"),
		});
		// The pages are returned so the caller can add its own page labels.
		return pages;
	}

	/// <summary>A tutorial's three pages on its background, and the page buttons that turn them.</summary>
	internal static (List<UIWidget> pages, UIWidget nav, List<UISprite> navButtons) TutorialPages(Transform t, UIWidget background, MonoBehaviour tutorial, float pageY = 0f)
	{
		var pages = new List<UIWidget>();
		// The pages are children of the background, Page1 to Page3, all placed at the same spot.
		for (int i = 1; i <= 3; i++) pages.Add(Widget(background.transform, "Page" + i, 0f, pageY));
		// The nav row sits 250 below centre.
		UIWidget nav = Widget(t, "PageNav", 0f, -250f);
		var navButtons = new List<UISprite>();
		for (int i = 1; i <= 3; i++)
		{
			// (i - 2) * 60 places the buttons at -60, 0 and 60, centred on the nav.
			UISprite button = B.Sprite(nav.transform, "PageButton" + i, (i - 2) * 60f, 0f, 40, 40);
			// All three buttons call the same OnPageBtnClick.
			B.Button(button.gameObject, tutorial, "OnPageBtnClick");
			navButtons.Add(button);
		}
		return (pages, nav, navButtons);
	}

	/// <summary>Buttons handing the screen on to the ActivityManager through the root's ActivityScene.</summary>
	static void SceneButton(GameObject button, GameObject root, string method) => B.Button(button, root.GetComponent<ActivityScene>(), method);

	/// <summary>The camera rig that glides in at the start (the ball rides on it), and the two grass layers.</summary>
	static (GameObject rig, GameObject start, GameObject launch, GameObject front, GameObject back) CaptureStage(Transform root)
	{
		// The rig starts 10 back and 1 up.
		GameObject rig = B.Go("CameraRig", root, 0f, 1f, -10f);
		// Both points ride on the rig. Start (0, -1.5, 1.5) lands at world (0, -0.5, -8.5), and
		// launch lands at (0, 0.5, -8.5), while the rig is at its built position.
		GameObject start = B.Go("PokeballStartingPosition", rig.transform, 0f, -1.5f, 1.5f);
		GameObject launch = B.Go("PokeballLaunchingPosition", rig.transform, 0f, -0.5f, 1.5f);
		// The front grass is at z 0 and the back grass at z 9, both 20 wide at y -2, so the rails
		// at z 2, 5 and 8 lie between them.
		return (rig, start, launch, Mesh("GrassFront", root, 0f, -2f, 0f, new Vector3(20f, 1f, 0.1f)),
			Mesh("GrassBack", root, 0f, -2f, 9f, new Vector3(20f, 1f, 0.1f)));
	}

	static GameObject Ball(Transform parent)
	{
		GameObject ball = Mesh("PokeBall", parent, 0f, 0f, 0f, Vector3.one);
		// The collider has radius 0.6 on a unit mesh, and gravity is off on the rigidbody.
		ball.Add<SphereCollider>(new { radius = 0.6f });
		ball.Add<Rigidbody>(new { useGravity = false });
		// The ball holds two materials of its own, basic and ultra.
		ball.Add<PokeBall>(new
		{
			_basicPokeballMat = new Material(Shader.Find("Unlit/Texture")) { name = "PokeballBasic" },
			_ultraPokeballMat = new Material(Shader.Find("Unlit/Texture")) { name = "PokeballUltra" },
		});
		return ball;
	}

	/// <summary>
	/// With no parent, the ball sits at its prefab's origin.
	/// </summary>
	[Builds("Prefabs/PokeCapture/PokeBall")]
	static GameObject PokeBallPrefab() => Ball(null);

	[Builds("Prefabs/PokeCapture/DaldedorTarget")]
	static GameObject DaldedorTargetPrefab()
	{
		GameObject root = new GameObject("DaldedorTarget");
		// A trigger box, 2 x 2.5 x 1, surrounds the target.
		root.Add<BoxCollider>(new { isTrigger = true, size = new Vector3(2f, 2.5f, 1f) });
		// Markers are 0.2-wide boxes placed 1.3 above centre. Each weight and its background share
		// x -0.3, 0 or 0.3, so each pair overlaps.
		GameObject Marker(string name, float x) => Mesh(name, root.transform, x, 1.3f, 0f, new Vector3(0.2f, 0.2f, 0.05f));
		root.Add<DaldedorTarget>(new
		{
			_daldedorRenderQuad = Mesh("DaldedorQuad", root.transform, 0f, 0f, 0f, new Vector3(1.5f, 1.5f, 0.01f)).GetComponent<Renderer>(),
			_weight1 = Marker("Weight1", -0.3f), _weight2 = Marker("Weight2", 0f), _weight3 = Marker("Weight3", 0.3f),
			_weight1Background = Marker("Weight1Background", -0.3f), _weight2Background = Marker("Weight2Background", 0f),
			_weight3Background = Marker("Weight3Background", 0.3f),
		});
		return root;
	}

	[Builds("Prefabs/PokeCapture/Intro")]
	static GameObject PokeCaptureIntroScreen()
	{
		GameObject root = Screen("PokeCaptureIntro");
		// The bubble sits 150 up and holds the content label.
		GameObject bubble = B.Go("WordBubble", root.transform, 0f, 150f);
		UISprite play = B.Sprite(root.transform, "PlayButton", 300f, -300f), tutorial = B.Sprite(root.transform, "TutorialButton", -300f, -300f);
		// _UIRoot here is the screen's root GameObject itself.
		root.Add<PokeCaptureIntro>(new
		{
			_trainer = B.Sprite(root.transform, "Trainer", -350f, -50f, 300, 500).gameObject,
			_title = B.Label(root.transform, "IntroTitle", "", 0f, 320f).gameObject,
			_content = B.Label(bubble.transform, "IntroContent").gameObject,
			_wordBubbleContainer = bubble.Add<UIWidget>(), _wordBubble = bubble,
			_playBtn = play, _tutorialBtn = tutorial, _UIRoot = root,
		});
		// These buttons call methods on the root's ActivityScene, not on PokeCaptureIntro.
		SceneButton(play.gameObject, root, "OnPlayButtonClicked");
		SceneButton(tutorial.gameObject, root, "OnTutorialButtonClicked");
		return root;
	}

	[Builds("Prefabs/PokeCapture/Tutorial")]
	static GameObject PokeCaptureTutorialScreen()
	{
		GameObject root = Screen("PokeCaptureTutorial");
		Transform t = root.transform;
		var stage = CaptureStage(t);
		// The tutorial target sits at z 2, the first rail's depth, placed 5.8 left and 0.8 up.
		GameObject daldedor = B.Go("TutorialDaldedor", t, -5.8f, 0.8f, 2f);
		GameObject inner = Mesh("DaldedorQuad", daldedor.transform, 0f, 0f, 0f, new Vector3(1.5f, 1.5f, 0.01f));
		PokeCaptureTutorial tutorial = root.Add<PokeCaptureTutorial>();
		// TimedTutorial sets the frame's fields, and the Set below adds the stage, the ball and
		// the page labels.
		List<UIWidget> pages = TimedTutorial(t, tutorial);
		tutorial.Set(new
		{
			PokeBall = Ball(t).GetComponent<PokeBall>(), GrassFront = stage.front, GrassBack = stage.back, Camera = stage.rig,
			_page1DaldedorLabel = B.Label(pages[0].transform, "Page1Label"), _page2ThrowLabel = B.Label(pages[1].transform, "Page2Label"),
			_page3UltraballLabel = B.Label(pages[2].transform, "Page3UltraballLabel", "", 0f, -100f),
			_daldedorTarget = daldedor, _daldedorInnerTarget = inner,
			_pokeballStartingPosition = stage.start, _pokeballLaunchingPosition = stage.launch,
		});
		return root;
	}

	[Builds("Prefabs/PokeCapture/Game")]
	static GameObject PokeCaptureGame()
	{
		GameObject root = Screen("PokeCaptureGame");
		// The UIRoot is added first, so the later GetComponent<UIRoot> for the anim finds it.
		root.Add<UIRoot>();
		Transform t = root.transform;
		var stage = CaptureStage(t);
		GameObject Rail(int i, float y, float z) => Mesh("Rail" + i, t, 0f, y, z, new Vector3(2f, 0.1f, 0.2f));
		UIWidget left = Widget(t, "LeftCover", -420f, 0f), right = Widget(t, "RightCover", 420f, 0f), timer = Widget(t, "InnerTimer", 0f, 330f);
		UISprite bottom = B.Sprite(t, "BottomCover", 0f, -350f, 1024, 100);
		var caught = new UISprite[6];
		// There are six caught-ball sprites, one per MaxTargets, at y 200, 140, 80, 20, -40 and
		// -100 on the right cover.
		for (int i = 0; i < caught.Length; i++) caught[i] = B.Sprite(right.transform, "CaughtBall" + (i + 1), 0f, 200f - i * 60f, 50, 50);
		GameObject bar = B.Go("TimerBar", timer.transform);
		bar.Add<UISprite>();
		var countdown = new List<GameObject> { B.Go("CountdownGo", t, 0f, 100f) };
		countdown[0].Add<UITexture>();
		// The countdown runs in order: the CountdownGo texture, then Countdown1 to Countdown3, all
		// 100 up.
		for (int i = 1; i <= 3; i++) countdown.Add(B.Sprite(t, "Countdown" + i, 0f, 100f).gameObject);
		UITexture gameOver = B.Go("GameOverTexture", t, 0f, 100f).Add<UITexture>(), success = B.Go("SuccessTexture", t, 0f, 100f).Add<UITexture>();
		// Only the success texture starts hidden.
		success.gameObject.SetActive(false);
		// Rails 1 and 2 sit at y 0.5 and rail 3 at y 0, on z 2, 5 and 8, with Targets 3 out of a
		// MaxTargets of 6. All four time labels go on the left cover. The target and ball prefabs
		// are loaded as their components from the paths the builders in this file are registered
		// under.
		PokeCaptureManager manager = root.Add<PokeCaptureManager>(new
		{
			TargetRails = new[] { Rail(1, 0.5f, 2f), Rail(2, 0.5f, 5f), Rail(3, 0f, 8f) }, Targets = 3, MaxTargets = 6,
			GrassFront = stage.front, GrassBack = stage.back, Camera = stage.rig,
			UIGameOverTexture = gameOver, UISuccessTexture = success,
			UICurrentTimeLabel = B.Label(left.transform, "CurrentTimeLabel"), UILiveCurrentTimeLabel = B.Label(left.transform, "LiveCurrentTimeLabel", "", 0f, -40f),
			UIBestTimeLabel = B.Label(left.transform, "BestTimeLabel", "", 0f, -100f), UILiveBestTimeLabel = B.Label(left.transform, "LiveBestTimeLabel", "", 0f, -140f),
			UIPokeBalls = caught,
			PokeBallWeight2 = B.Sprite(bottom.transform, "UltraBall1", -100f, 0f, 60, 60), PokeBallWeight3 = B.Sprite(bottom.transform, "UltraBall2", 100f, 0f, 60, 60),
			GameProgressBar = bar.Add<UIProgressBar>(), CountdownItems = countdown,
			_daldedorTargetPrefab = Resources.Load<DaldedorTarget>("Prefabs/PokeCapture/DaldedorTarget"),
			_pokeballPrefab = Resources.Load<PokeBall>("Prefabs/PokeCapture/PokeBall"),
			_pokeballStartingPosition = stage.start, _pokeballLaunchingPosition = stage.launch,
		});
		// Each ultra-ball sprite is a button calling its own enable method on the manager.
		B.Button(manager.PokeBallWeight2.gameObject, manager, "EnableUltraBall1");
		B.Button(manager.PokeBallWeight3.gameObject, manager, "EnableUltraBall2");
		// The gameplay anim is given the same covers, timer widget and UIRoot as the screen.
		root.Add<PokeCaptureGameplayAnim>(new
		{
			_leftCoverWidget = left, _rightCoverWidget = right, _bottomCoverSprite = bottom, _innerTimerWidget = timer, _UIRoot = root.GetComponent<UIRoot>(),
		});
		return root;
	}

	/// <summary>One tile of the completion screen's scroll panel.</summary>
	[Builds("Prefabs/PokeCapture/DaldedorPanel")]
	static GameObject DaldedorPanel()
	{
		GameObject root = new GameObject("DaldedorPanel");
		root.Add<UIWidget>();
		// The new tag sits up and right of centre at (100, 50) and carries its own texture.
		GameObject newTag = B.Go("NewTag", root.transform, 100f, 50f);
		// The name label sits 50 below the texture and the number 80 below it.
		root.Add<ScrollPanelWidget>(new
		{
			_daldedorName = B.Label(root.transform, "DaldedorName", "", 0f, -50f), _daldedorNumber = B.Label(root.transform, "DaldedorNumber", "", 0f, -80f),
			_daldedorTexture = B.Go("DaldedorTexture", root.transform).Add<UITexture>(), _backgroundSprite = B.Sprite(root.transform, "Background"),
			_newTag = newTag.transform, _newTagSprite = newTag.Add<UITexture>(),
			_particleSystem = B.Go("Particles", root.transform).Add<ParticleSystem>(), _sparkleParticleSystem = B.Go("Sparkles", root.transform).Add<ParticleSystem>(),
		});
		return root;
	}

	/// <summary>The completion screen (PokeCaptureCompletion): the caught creatures' tiles, or the counselor with replay and tutorial.</summary>
	internal static GameObject CaptureCompletion(string localizationPrefix) =>
		Completion<PokeCaptureCompletion>("CompletionScene", localizationPrefix, new { _DaldedorNGUIPrefab = Resources.Load<GameObject>("Prefabs/PokeCapture/DaldedorPanel") });

	/// <summary>A completion screen of T: its tiles (fields in tile), or the counselor with replay and tutorial.</summary>
	internal static GameObject Completion<T>(string name, string localizationPrefix, object tile) where T : MonoBehaviour
	{
		GameObject root = Screen(name);
		Transform t = root.transform;
		// There are two containers: one for the caught tiles with a continue button, and one with
		// the counselor, replay and tutorial.
		UIWidget capture = Widget(t, "CaptureContainer"), noCapture = Widget(t, "NoCaptureContainer");
		GameObject scroll = B.Go("ScrollPanel", capture.transform);
		scroll.Add<UIScrollView>();
		GameObject next = B.Sprite(capture.transform, "ContinueButton", 0f, -300f).gameObject;
		// Replay sits at 200 and tutorial at -200, both 300 down.
		UISprite replay = B.Sprite(noCapture.transform, "ReplayButton", 200f, -300f), tutorial = B.Sprite(noCapture.transform, "TutorialButton", -200f, -300f);
		// All three buttons call the root's ActivityScene.
		SceneButton(next, root, "OnContinueButtonClicked");
		SceneButton(replay.gameObject, root, "OnPlayButtonClicked");
		SceneButton(tutorial.gameObject, root, "OnTutorialButtonClicked");
		// T's shared fields are set first, then Set(tile) adds the per-game tile field:
		// _DaldedorNGUIPrefab for the capture game or _cardNGUIPrefab for Memory Match. The scroll
		// object gets its UIPanel here, alongside the UIScrollView already on it.
		root.Add<T>(new
		{
			_counselorType = Counselor.CounselorType.Female, _counselorMountPoint = B.Go("CounselorMountPoint", noCapture.transform, -300f, 0f),
			_titleLabel = B.Label(capture.transform, "CompletionTitle", "", 0f, 300f), _contentLabel = B.Label(capture.transform, "CompletionContent", "", 0f, 240f),
			_continueBtn = next, _replayBtn = replay, _tutorialBtn = tutorial,
			_replayLabel = B.Label(replay.transform, "ReplayLabel"), _tutorialLabel = B.Label(tutorial.transform, "TutorialLabel"),
			_continueLabel = B.Label(next.transform, "ContinueLabel"),
			_toughOneLabel = B.Label(noCapture.transform, "ToughOneLabel", "", 0f, 200f), _toughOneContentLabel = B.Label(noCapture.transform, "ToughOneContentLabel", "", 0f, 140f),
			_scrollPanel = scroll.Add<UIPanel>(), _captureContainer = capture, _noCaptureContainer = noCapture, _localizationPrefix = localizationPrefix,
		}).Set(tile);
		return root;
	}

	/// <summary>
	/// "captureDaldedor" is this screen's localization prefix.
	/// </summary>
	[Builds("Prefabs/PokeCapture/Completion")]
	static GameObject PokeCaptureCompletionScreen() => CaptureCompletion("captureDaldedor");

	/// <summary>The awards screen (PokeCaptureAwards): this run's time, the best time and the three medals by best time (the medal
	/// times fitted to the game's length, else the code's own).</summary>
	internal static GameObject CaptureAwards(string localizationPrefix, (float bronze, float silver, float gold)? medalTimes = null)
	{
		GameObject root = Screen("AwardsScene");
		Transform t = root.transform;
		// The medals sit at centre and the pins 150 below.
		GameObject medals = B.Go("MedalContainer", t), pins = B.Go("PinContainer", t, 0f, -150f);
		// One 2x2 texture serves as every medal's active texture and as every on-texture below.
		Texture2D on = new Texture2D(2, 2);
		GameObject Medal(string name, float x)
		{
			GameObject pane = Mesh(name + "Pane", medals.transform, x, 0f, 0f, Vector3.one);
			// Each AwardMedal works with the pane's own MeshRenderer.
			pane.Add<AwardMedal>(new
			{
				_particleSystem = B.Go("Particles", pane.transform).Add<ParticleSystem>(), _sparkleParticleSystem = B.Go("Sparkles", pane.transform).Add<ParticleSystem>(),
				_meshRenderer = pane.GetComponent<MeshRenderer>(), _activeTexture = on,
			});
			return pane;
		}
		// Pins step 90 apart: Pin1 at 90, Pin2 at 180 and Pin3 at 270.
		GameObject Pin(int i) { GameObject pin = B.Go("Pin" + i, pins.transform, i * 90f, 0f); pin.Add<UITexture>(); return pin; }
		// Bronze sits left at -250, silver at 0 and gold right at 250.
		GameObject bronze = Medal("Bronze", -250f), silver = Medal("Silver", 0f), gold = Medal("Gold", 250f);
		GameObject again = B.Sprite(t, "PlayAgainButton", 200f, -300f).gameObject, exit = B.Sprite(t, "ExitButton", -200f, -300f).gameObject;
		// Play again calls OnPlayButtonClicked and exit calls OnContinueButtonClicked, both on the
		// ActivityScene.
		SceneButton(again, root, "OnPlayButtonClicked");
		SceneButton(exit, root, "OnContinueButtonClicked");
		PokeCaptureAwards awards = root.Add<PokeCaptureAwards>(new
		{
			_curScore = B.Label(t, "CurrentScore", "", 0f, 250f), _highScore = B.Label(t, "HighScore", "", 0f, 200f), _titleLabel = B.Label(t, "AwardsTitle", "", 0f, 320f),
			_bronzePane = bronze, _silverPane = silver, _goldPane = gold,
			_bronzeTexture = B.Go("BronzeTexture", bronze.transform).Add<UITexture>(), _silverTexture = B.Go("SilverTexture", silver.transform).Add<UITexture>(),
			_goldTexture = B.Go("GoldTexture", gold.transform).Add<UITexture>(),
			_bronzeTextureOn = on, _silverTextureOn = on, _goldTextureOn = on,
			_pin1Texture = Pin(1), _pin2Texture = Pin(2), _pin3Texture = Pin(3), _pinText = B.Label(pins.transform, "PinText", "", 0f, 60f),
			_pinContainer = pins, _medalContainer = medals, _playAgainBtn = again, _exitBtn = exit,
			_exitLabel = B.Label(exit.transform, "ExitLabel"), _playAgainLabel = B.Label(again.transform, "PlayAgainLabel"),
			_bronzeLabel = B.Label(bronze.transform, "BronzeTime", "", 0f, -80f), _silverLabel = B.Label(silver.transform, "SilverTime", "", 0f, -80f),
			_goldLabel = B.Label(gold.transform, "GoldTime", "", 0f, -80f),
			_UIRoot = root, _localizationPrefix = localizationPrefix,
		});
		// The pattern matches only a non-null tuple. Memory Match's (55, 45, 35) sets bronze 55,
		// silver 45 and gold 35, while null leaves the three scores untouched.
		if (medalTimes is (float b, float s, float g)) awards.Set(new { _bronzeScore = b, _silverScore = s, _goldScore = g });
		return root;
	}

	/// <summary>
	/// No medal times are passed, so the awards keep their own scores.
	/// </summary>
	[Builds("Prefabs/PokeCapture/Awards")]
	static GameObject PokeCaptureAwardsScreen() => CaptureAwards("captureDaldedor");
}
