// Stand-in for the prefabs of the three quiz activities (GuessDaldedor, QuizEvolution, QuizEnergyType) in Unity:
// tutorial, game, completion and awards screens with their inspector values, and the completion card prefab.
using System.Collections.Generic;
using UnityEngine;

public static partial class PrefabBuilders
{
	/// <summary>The quiz screens' HUD, shared by the three games (property names are the games' field names).</summary>
	class QuizHud
	{
		public UIProgressBar _progressBar { get; set; }
		public UILabel _correctScoreLabel { get; set; }
		public UILabel _incorrectScoreLabel { get; set; }
		/// <summary>
		/// Hud adds to _buttons, _buttonLabels and _buttonTextures in the same loop iteration, so
		/// index i of each list belongs to the same answer button, and each list ends with exactly
		/// three entries.
		/// </summary>
		public List<UILabel> _buttonLabels { get; set; } = new List<UILabel>();
		public List<UIButton> _buttons { get; set; } = new List<UIButton>();
		public List<UITexture> _buttonTextures { get; set; } = new List<UITexture>();
		public UIWidget _gameOverSprite { get; set; }
		public UITexture _gameOverTexture { get; set; }
		public Transform _buttonHolder { get; set; }
		/// <summary>
		/// Filled by a separate loop after the buttons, with three entries named Countdown1 to
		/// Countdown3, all given the same coordinates and a 200 by 200 size.
		/// </summary>
		public List<UISprite> _countdownItems { get; set; } = new List<UISprite>();
		public UITexture _goTexture { get; set; }
		public UIWidget _innerTimerContainer { get; set; }
	}

	/// <summary>
	/// Fills a new QuizHud from objects placed under root. ShadowGame, EvolutionGame and EnergyGame
	/// each call it once and pass the result to Set, so renaming a property here changes what all
	/// three games receive. EnergyGame also reads _buttons afterwards to attach one sprite per
	/// button.
	/// </summary>
	static QuizHud Hud(Transform root)
	{
		var hud = new QuizHud();
		hud._innerTimerContainer = B.Go("Timer", root, 0f, 330f).Add<UIWidget>();
		UISprite bar = B.Sprite(hud._innerTimerContainer.transform, "TimerBar", 0f, 0f, 600, 30);
		// The bar is its own progress bar's foreground widget. The Filled sprite type lets it show
		// part of its width, and mValue starts the bar at 0.
		bar.type = UISprite.Type.Filled;
		hud._progressBar = bar.gameObject.Add<UIProgressBar>(new { foregroundWidget = bar, mValue = 0f });
		hud._correctScoreLabel = B.Label(root, "CorrectScore", "", -450f, 330f);
		hud._incorrectScoreLabel = B.Label(root, "IncorrectScore", "", 450f, 330f);
		hud._buttonHolder = B.Go("ButtonHolder", root, 0f, -280f).transform;
		// i runs from 0 to 2, so (i - 1) * 300 gives x values of -300, 0 and 300 and the names run
		// button1 to button3. The tutorials use the same offsets for their example buttons.
		for (int i = 0; i < 3; i++)
		{
			UISprite button = B.Sprite(hud._buttonHolder, "button" + (i + 1), (i - 1) * 300f, 0f, 250, 120);
			// No target or method is passed here, unlike PlayButton and the completion and awards
			// buttons.
			hud._buttons.Add(B.Button(button.gameObject, null, null));
			button.gameObject.Add<MainButtonAnimations>(new { _backgroundSprite = B.Sprite(button.transform, "ButtonBackground") });
			hud._buttonLabels.Add(B.Label(button.transform, "Answer" + (i + 1), "", 0f, -40f));
			hud._buttonTextures.Add(B.Go("AnswerTexture" + (i + 1), button.transform, 0f, 20f).Add<UITexture>());
		}
		// The game-over widget is the parent of both its texture and its label.
		hud._gameOverSprite = B.Go("GameOver", root).Add<UIWidget>();
		hud._gameOverTexture = B.Go("GameOverTexture", hud._gameOverSprite.transform).Add<UITexture>();
		// The game-over art says so; its text is here for the host's "show".
		B.Label(hud._gameOverSprite.transform, "GameOverLabel", "TIME UP");
		for (int i = 0; i < 3; i++) hud._countdownItems.Add(B.Sprite(root, "Countdown" + (i + 1), 0f, 0f, 200, 200));
		hud._goTexture = B.Go("Go", root).Add<UITexture>();
		return hud;
	}

	/// <summary>
	/// Returns one Transform per entry of at, in the same order, passing name plus the index
	/// (IntroPath0, IntroPath1, ...) and that point's x, y and z. An empty at gives an empty array.
	/// </summary>
	static Transform[] Points(Transform parent, string name, params Vector3[] at)
	{
		var points = new Transform[at.Length];
		for (int i = 0; i < at.Length; i++) points[i] = B.Go(name + i, parent, at[i].x, at[i].y, at[i].z).transform;
		return points;
	}

	/// <summary>
	/// Each call makes a new Material with the Daldedor shader and names it after name, so no two
	/// renderers built here share a material.
	/// </summary>
	static MeshRenderer Renderer(Transform parent, string name, float x = 0f, float y = 0f, float z = 0f)
	{
		MeshRenderer r = B.Go(name, parent, x, y, z).Add<MeshRenderer>();
		r.material = new Material(Shader.Find("Daldedor")) { name = name };
		return r;
	}

	/// <summary>
	/// Always named 3DCamera. Huts and River put it at the local origin of their camera holder,
	/// while ShadowView gives it (0, 2, -20), the first intro path point.
	/// </summary>
	static Camera Camera3D(Transform parent, float x, float y, float z) => B.Go("3DCamera", parent, x, y, z).Add<Camera>();

	/// <summary>The game screen's play and tutorial buttons.</summary>
	static UISprite PlayButton(Transform parent, MonoBehaviour target, string method)
	{
		// Both callers pass OnPlayBtnClicked as method and the tutorial component as target. The
		// button's position and size are fixed.
		UISprite play = B.Sprite(parent, "PlayButton", 300f, -300f, 200, 80);
		B.Button(play.gameObject, target, method);
		B.Label(play.transform, "PlayLabel", "PLAY");
		return play;
	}

	// ---- Shadow quiz ----

	/// <summary>The tent the shadow quiz's camera flies to, for its game and its tutorial.</summary>
	static object ShadowView(Transform t) => new
	{
			_3dCam = Camera3D(t, 0f, 2f, -20f),
			_introPath = Points(t, "IntroPath", new Vector3(0f, 2f, -20f), new Vector3(3f, 2f, -10f), new Vector3(0f, 2f, -5f)),
			_cameraLookPoint = B.Go("CameraLookPoint", t, 0f, 2f, 0f).transform,
			_tentCenter = B.Go("TentCenter", t, 0f, 2f, 10f).transform,
	};

	/// <summary>
	/// The shadow game passes the HUD, the camera view and its own values to QuizGame in three Set
	/// calls. The tent at z 10 lines up with ShadowView's _tentCenter at (0, 2, 10), where the
	/// shadow renderer also goes.
	/// </summary>
	[Builds("Prefabs/GuessDaldedor/Game")]
	static GameObject ShadowGame()
	{
		GameObject root = Screen("GameScene");
		Transform t = root.transform;
		GameObject geo = B.Go("GeoHolder", t);
		B.Go("Tent", geo.transform, 0f, 0f, 10f);
		QuizGame game = root.Add<QuizGame>();
		game.Set(Hud(t));
		game.Set(ShadowView(t));
		// _buttonCount of 3 matches the three buttons Hud makes; changing one without the other
		// leaves the count and the button lists out of step.
		game.Set(new
		{
			_daldedorRenderer = Renderer(t, "DaldedorShadow", 0f, 2f, 10f),
			_quizTime = 30f, _revealTime = 4f,
			_correctCheckSprite = B.Sprite(t, "CorrectCheck"), _incorrectXSprite = B.Sprite(t, "IncorrectX"),
			_buttonCount = 3,
		});
		return root;
	}

	/// <summary>
	/// Unlike CalloutTutorial, this screen's callout fields are _shadowCalloutWidget and
	/// _daldedorCalloutWidget with their labels, instead of the question and answer fields of
	/// TutorialCallouts, so it builds them itself.
	/// </summary>
	[Builds("Prefabs/GuessDaldedor/Tutorial")]
	static GameObject ShadowTutorial()
	{
		GameObject root = Screen("TutorialScene");
		Transform t = root.transform;
		TutorialSceneAnimation tutorial = root.Add<TutorialSceneAnimation>();
		// Returns the callout widget and hands its label out through l, so one call fills the
		// widget field and, further down, the matching label field.
		UIWidget Callout(string name, float y, string label, out UILabel l)
		{
			UIWidget w = B.Go(name, t, 0f, y).Add<UIWidget>();
			l = B.Label(w.transform, label);
			return w;
		}
		var buttons = new List<UISprite>();
		var names = new UILabel[3];
		for (int i = 0; i < 3; i++)
		{
			// Same x offsets as the HUD buttons (-300, 0 and 300) at y -280, the HUD
			// ButtonHolder's height, each with a TutorialAnswer label.
			buttons.Add(B.Sprite(t, "TutorialButton" + (i + 1), (i - 1) * 300f, -280f, 250, 120));
			names[i] = B.Label(buttons[i].transform, "TutorialAnswer" + (i + 1));
		}
		// A separate ShadowView call, so the tutorial gets its own camera, intro path, look point
		// and tent centre rather than the game screen's.
		tutorial.Set(ShadowView(t));
		// Anonymous-object members are evaluated top to bottom, so the three Callout calls assign
		// timer, shadow and daldedor before _timerLabel, _shadowLabel and _daldedorLabel read
		// them; moving those reads above the calls would not compile.
		tutorial.Set(new
		{
			_backgroundCoverContainer = B.Go("BackgroundCover", t).Add<UIWidget>(),
			_timerCalloutWidget = Callout("TimerCallout", 250f, "TimerCalloutLabel", out UILabel timer),
			_shadowCalloutWidget = Callout("ShadowCallout", 100f, "ShadowCalloutLabel", out UILabel shadow),
			_daldedorCalloutWidget = Callout("DaldedorCallout", -150f, "DaldedorCalloutLabel", out UILabel daldedor),
			_timerLabel = timer, _shadowLabel = shadow, _daldedorLabel = daldedor,
			_timerSprite = B.Sprite(t, "TutorialTimer", 0f, 330f, 600, 30),
			_buttonSprites = buttons,
			_daldedorShadowWidget = B.Go("DaldedorShadow", t).Add<UIWidget>(),
			_playBtnSprite = PlayButton(t, tutorial, "OnPlayBtnClicked"),
			_pokeLabel1 = names[0], _pokeLabel2 = names[1], _pokeLabel3 = names[2],
			_UIRoot = root,
		});
		return root;
	}

	// ---- Evolution quiz ----

	[Builds("Prefabs/QuizEvolution/Game")]
	static GameObject EvolutionGame()
	{
		// Each of three doors, at x -4, 0 and 4 and z 10, gets three parts at heights 0, 1 and 2,
		// and each part gets one QMark child.
		GameObject root = Screen("GameScene");
		Transform t = root.transform;
		// The huts: three doors of three parts, each part with its question mark.
		GameObject geo = B.Go("GeoHolder", t);
		var doors = new Transform[3];
		for (int i = 0; i < 3; i++)
		{
			doors[i] = B.Go("Door" + (i + 1), geo.transform, (i - 1) * 4f, 1f, 10f).transform;
			// The inner call runs first, so DoorPart exists before QMark is placed under its
			// transform. j is converted to float for the height.
			for (int j = 0; j < 3; j++) B.Go("QMark", B.Go("DoorPart" + (j + 1), doors[i], 0f, j, 0f).transform);
		}
		// _doors holds the doors in x order -4, 0, 4, the same x values as Stage1 to Stage3 below.
		geo.Add<QuizEvolutionGeoHolder>(new { _doors = doors });
		QuizEvolutionGame game = root.Add<QuizEvolutionGame>();
		game.Set(Huts(t));
		game.Set(Hud(t));
		// The stage renderers sit at z 11, one unit behind the doors at z 10, each at its door's
		// x. The check and cross sprites come as Left, Mid and Right pairs.
		game.Set(new
		{
			_quizTime = 45f,
			_daldedorRenderer1 = Renderer(geo.transform, "Stage1", -4f, 1f, 11f), _daldedorRenderer2 = Renderer(geo.transform, "Stage2", 0f, 1f, 11f),
			_daldedorRenderer3 = Renderer(geo.transform, "Stage3", 4f, 1f, 11f),
			_correctCheckSpriteLeft = B.Sprite(t, "CorrectCheckLeft"), _incorrectXSpriteLeft = B.Sprite(t, "IncorrectXLeft"),
			_correctCheckSpriteMid = B.Sprite(t, "CorrectCheckMid"), _incorrectXSpriteMid = B.Sprite(t, "IncorrectXMid"),
			_correctCheckSpriteRight = B.Sprite(t, "CorrectCheckRight"), _incorrectXSpriteRight = B.Sprite(t, "IncorrectXRight"),
		});
		return root;
	}

	/// <summary>The huts the evolution quiz's camera walks up to, for its game and its tutorial.</summary>
	static object Huts(Transform t)
	{
		// The holder starts at (0, 2, -20), the same point as Waypoint0, with the camera at its
		// local origin. EvolutionGame and EvolutionTutorial each call this and get their own
		// objects.
		Transform holder = B.Go("CameraHolder", t, 0f, 2f, -20f).transform;
		Camera3D(holder, 0f, 0f, 0f);
		return new
		{
			_cameraHolder = holder,
			_waypoints = Points(t, "Waypoint", new Vector3(0f, 2f, -20f), new Vector3(-3f, 2f, -12f), new Vector3(0f, 2f, -6f)),
			_hutsCenter = B.Go("HutsCenter", t, 0f, 1f, 10f).transform,
			_lookPoint = B.Go("LookPoint", t, 0f, 1f, 0f).transform,
		};
	}

	/// <summary>The evolution and energy tutorials: the callouts over the view they share with their game, and the play button.</summary>
	static T CalloutTutorial<T>(System.Func<Transform, object> view) where T : MonoBehaviour
	{
		// Set is called in this order: the callouts, then the view, then the play button and root.
		// The component is returned so EnergyTutorial can pass one more value to Set afterwards.
		GameObject root = Screen("TutorialScene");
		Transform t = root.transform;
		T tutorial = root.Add<T>();
		tutorial.Set(Callouts(t));
		tutorial.Set(view(t));
		return tutorial.Set(new { _playBtnSprite = PlayButton(t, tutorial, "OnPlayBtnClicked"), _UIRoot = root });
	}

	/// <summary>
	/// Passes Huts as the view, so this screen gets its own camera holder, waypoints and look
	/// points.
	/// </summary>
	[Builds("Prefabs/QuizEvolution/Tutorial")]
	static GameObject EvolutionTutorial() => CalloutTutorial<QuizEvolutionTutorial>(Huts).gameObject;

	/// <summary>The evolution and energy tutorials' callouts, timer and example buttons (property names are their fields).</summary>
	class TutorialCallouts
	{
		public UIWidget _backgroundCoverContainer { get; set; }
		public UILabel _timerLabel { get; set; }
		public UILabel _questionLabel { get; set; }
		public UILabel _answerLabel { get; set; }
		public UISprite _timerSprite { get; set; }
		/// <summary>
		/// Callouts adds three sprites, TutorialButton1 to 3, and _pokeLabel1 to _pokeLabel3 are
		/// their labels in the same order.
		/// </summary>
		public List<UISprite> _buttonSprites { get; set; } = new List<UISprite>();
		public UIWidget _timerCalloutWidget { get; set; }
		public UIWidget _questionCalloutWidget { get; set; }
		public UIWidget _answerCalloutWidget { get; set; }
		public UILabel _pokeLabel1 { get; set; }
		public UILabel _pokeLabel2 { get; set; }
		public UILabel _pokeLabel3 { get; set; }
	}

	/// <summary>
	/// Uses the same callout heights as ShadowTutorial (250, 100 and -150) for Timer, Question and
	/// Answer. It then adds the timer sprite and three example buttons at the HUD's button offsets.
	/// </summary>
	static TutorialCallouts Callouts(Transform t)
	{
		var c = new TutorialCallouts { _backgroundCoverContainer = B.Go("BackgroundCover", t).Add<UIWidget>() };
		// name is used as a prefix, so Timer gives TimerCallout and TimerCalloutLabel.
		UIWidget Callout(string name, float y, out UILabel label)
		{
			UIWidget w = B.Go(name + "Callout", t, 0f, y).Add<UIWidget>();
			label = B.Label(w.transform, name + "CalloutLabel");
			return w;
		}
		c._timerCalloutWidget = Callout("Timer", 250f, out UILabel timer);
		c._questionCalloutWidget = Callout("Question", 100f, out UILabel q);
		c._answerCalloutWidget = Callout("Answer", -150f, out UILabel a);
		c._timerLabel = timer; c._questionLabel = q; c._answerLabel = a;
		c._timerSprite = B.Sprite(t, "TutorialTimer", 0f, 330f, 600, 30);
		var names = new UILabel[3];
		for (int i = 0; i < 3; i++)
		{
			c._buttonSprites.Add(B.Sprite(t, "TutorialButton" + (i + 1), (i - 1) * 300f, -280f, 250, 120));
			names[i] = B.Label(c._buttonSprites[i].transform, "TutorialAnswer" + (i + 1));
		}
		c._pokeLabel1 = names[0]; c._pokeLabel2 = names[1]; c._pokeLabel3 = names[2];
		return c;
	}

	// ---- Energy types quiz ----

	/// <summary>The river: a camera holder, the tube's path (right to left) and the creature on its stick that floats down it.</summary>
	static object River(Transform t)
	{
		// The environment GameObject.Find("GeoHolder") switches on.
		B.Go("Environment", B.Go("GeoHolder", t).transform).SetActive(false);
		// The holder starts at (0, 3, -25), the first WalkUp point, and the creature's object at
		// (20, 0, 0), the first TubePath point; the path then runs right to left to x -22.
		Transform holder = B.Go("CameraHolder", t, 0f, 3f, -25f).transform;
		Camera3D(holder, 0f, 0f, 0f);
		Transform daldedor = B.Go("DaldedorObject", t, 20f, 0f, 0f).transform;
		// The chain DaldedorObject, RotationX, RotationZ, Stick must keep these names and this
		// nesting, because EnergyGame looks the stick up by that exact path.
		Transform rotX = B.Go("RotationX", daldedor).transform, rotZ = B.Go("RotationZ", rotX).transform;
		return new
		{
			_cameraHolder = holder,
			_daldedorObject = daldedor, _daldedorRotationX = rotX, _daldedorRotationZ = rotZ,
			_daldedorRenderer = Renderer(B.Go("Stick", rotZ).transform, "DaldedorOutline", 0f, 1f, 0f),
			_daldedorInnerTubePath = Points(t, "TubePath", new Vector3(20f, 0f, 0f), new Vector3(5f, 0f, 0f), new Vector3(-5f, 0f, 0f), new Vector3(-22f, 0f, 0f)),
			_walkUpWaypoints = Points(t, "WalkUp", new Vector3(0f, 3f, -25f), new Vector3(2f, 3f, -18f), new Vector3(0f, 3f, -12f)),
			_riverCenter = B.Go("RiverCenter", t, 0f, 0f, 0f).transform,
			_daldedorTubeEnergySprite = B.Sprite(t, "TubeEnergy", 0f, 200f),
		};
	}

	[Builds("Prefabs/QuizEnergyType/Game")]
	static GameObject EnergyGame()
	{
		GameObject root = Screen("GameScene");
		Transform t = root.transform;
		QuizEnergyTypesGame game = root.Add<QuizEnergyTypesGame>();
		QuizHud hud = Hud(t);
		game.Set(hud);
		// River must run before the Find below, since the stick that Find looks up is made inside
		// River.
		game.Set(River(t));
		var energy = new List<UISprite>();
		// One Energy sprite per HUD button, in button order, so index i of _buttonEnergyTextures
		// matches _buttons[i].
		foreach (UIButton b in hud._buttons) energy.Add(B.Sprite(b.transform, "Energy", 80f, 40f, 40, 40));
		game.Set(new
		{
			_quizTime = 45f,
			_daldedorStick = t.Find("DaldedorObject/RotationX/RotationZ/Stick"),
			_buttonEnergyTextures = energy,
			_correctCheckSprite = B.Sprite(t, "CorrectCheck"), _incorrectXSprite = B.Sprite(t, "IncorrectX"),
		});
		return root;
	}

	[Builds("Prefabs/QuizEnergyType/Tutorial")]
	static GameObject EnergyTutorial()
	{
		// River is the view, so the tutorial gets its own river objects. FinalPos at (-22, 0, 0)
		// is the same point as the last TubePath point.
		QuizEnergyTypesTutorial tutorial = CalloutTutorial<QuizEnergyTypesTutorial>(River);
		return tutorial.Set(new { _finalTransformPos = B.Go("FinalPos", tutorial.transform, -22f, 0f, 0f).transform }).gameObject;
	}

	// ---- Completion and awards, shared by the quizzes ----

	/// <summary>The completion screen's card: the creature's name and picture, and whether it was answered right.</summary>
	[Builds("Prefabs/Activities/DaldedorScrollPanel")]
	static GameObject DaldedorScrollPanel()
	{
		// The card is a new plain object rather than a Screen. Completion loads it from Resources
		// by this Builds path.
		GameObject root = new GameObject("DaldedorPanel");
		root.Add<UIWidget>();
		Transform t = root.transform;
		// Both containers get the same coordinates, (0, 50).
		UIWidget right = B.Go("CorrectContainer", t, 0f, 50f).Add<UIWidget>(), wrong = B.Go("IncorrectContainer", t, 0f, 50f).Add<UIWidget>();
		// The check and cross art; their text is here for the host's "show".
		B.Label(right.transform, "Mark", "right");
		B.Label(wrong.transform, "Mark", "wrong");
		Transform newTag = B.Go("NewTag", t, 100f, 50f).transform;
		// NewTag starts inactive.
		newTag.gameObject.SetActive(false);
		root.Add<ScrollPanelWidget>(new
		{
			_daldedorName = B.Label(t, "Name", "", 0f, -50f),
			_daldedorNumber = B.Label(t, "Number", "", 0f, -70f),
			_daldedorTexture = B.Go("Texture", t).Add<UITexture>(),
			_energyType = B.Sprite(t, "EnergyType", 80f, -50f, 40, 40),
			_correctContainer = right, _incorrectContainer = wrong,
			_backgroundSprite = B.Sprite(t, "Background", 0f, 0f, 380, 120),
			_newTag = newTag, _newTagSprite = B.Go("NewTagSprite", newTag).Add<UITexture>(),
		});
		return root;
	}

	/// <summary>
	/// prefix goes into _localizationPrefix. Each quiz passes the same string here as to its Awards
	/// screen.
	/// </summary>
	static GameObject Completion(string prefix)
	{
		GameObject root = Screen("CompletionScene");
		Transform t = root.transform;
		// The buttons' target is the ActivityScene already on root; GetComponent returns null if
		// there is none.
		ActivityScene scene = root.GetComponent<ActivityScene>();
		UIWidget capture = B.Go("CaptureContainer", t).Add<UIWidget>(), noCapture = B.Go("NoCaptureContainer", t).Add<UIWidget>();
		// The label name swaps Button for Label, so ContinueButton gets ContinueLabel.
		GameObject Button(Transform parent, string name, string method, float x, out UILabel label)
		{
			GameObject go = B.Sprite(parent, name, x, -300f, 200, 80).gameObject;
			B.Button(go, scene, method);
			label = B.Label(go.transform, name.Replace("Button", "Label"));
			return go;
		}
		// The panel gets its clip range before the UIScrollView is added to the same object.
		GameObject scrollPanel = B.Go("ScrollPanel", t, 0f, 100f);
		scrollPanel.Add<UIPanel>(new { mClipRange = new Vector4(0f, 0f, 1000f, 300f) });
		scrollPanel.Add<UIScrollView>();
		// Continue sits in the capture container, while replay, tutorial and the counselor mount
		// point sit in the no-capture one. _replayBtn and _tutorialBtn are stored as their
		// UISprite and _continueBtn as the GameObject. DaldedorNGUIPrefab comes from the card's
		// Builds path, and Resources.Load gives null if that prefab is absent.
		root.Add<CompletionSceneAnimation>(new
		{
			_counselorType = Counselor.CounselorType.Female,
			_counselorMountPoint = B.Go("CounselorMountPoint", noCapture.transform, -300f, 0f),
			_continueBtn = Button(capture.transform, "ContinueButton", "OnContinueButtonClicked", 0f, out UILabel continueLabel),
			_replayBtn = Button(noCapture.transform, "ReplayButton", "OnPlayButtonClicked", 150f, out UILabel replayLabel).GetComponent<UISprite>(),
			_tutorialBtn = Button(noCapture.transform, "TutorialButton", "OnTutorialButtonClicked", -150f, out UILabel tutorialLabel).GetComponent<UISprite>(),
			_continueLabel = continueLabel, _replayLabel = replayLabel, _tutorialLabel = tutorialLabel,
			_titleLabel = B.Label(t, "Title", "", 0f, 300f),
			_contentLabel = B.Label(capture.transform, "Content", "", 0f, 250f),
			_toughOneLabel = B.Label(noCapture.transform, "ToughOne", "", 0f, 250f),
			_toughOneContentLabel = B.Label(noCapture.transform, "ToughOneContent", "", 0f, 200f),
			_UIRoot = root,
			DaldedorNGUIPrefab = Resources.Load<GameObject>("Prefabs/Activities/DaldedorScrollPanel"),
			_scrollPanel = scrollPanel.GetComponent<UIPanel>(),
			_localizationPrefix = prefix,
			_captureContainer = capture, _noCaptureContainer = noCapture,
		});
		return root;
	}

	/// <summary>
	/// bronze, silver and gold go straight into _bronzeScore, _silverScore and _goldScore, and
	/// awardId goes into _awardSceneId.
	/// </summary>
	static GameObject Awards(string prefix, int awardId, float bronze, float silver, float gold)
	{
		GameObject root = Screen("AwardsScene");
		Transform t = root.transform;
		ActivityScene scene = root.GetComponent<ActivityScene>();
		// Each medal pane holds its texture, its goal label and an AwardMedal with its own
		// renderer, all named from name: Bronze gives BronzeMedal, BronzeTexture, BronzeGoal and
		// BronzeMesh.
		GameObject Pane(string name, float x, out UITexture texture, out UILabel goal)
		{
			GameObject pane = B.Go(name + "Medal", t, x, 0f);
			texture = B.Go(name + "Texture", pane.transform).Add<UITexture>();
			goal = B.Label(pane.transform, name + "Goal", "", 0f, -80f);
			pane.Add<AwardMedal>(new { _meshRenderer = Renderer(pane.transform, name + "Mesh") });
			return pane;
		}
		// Works like Completion's buttons but always under t. PlayAgain is wired to
		// OnPlayButtonClicked and Exit to OnContinueButtonClicked.
		GameObject Button(string name, string method, float x, out UILabel label)
		{
			GameObject go = B.Sprite(t, name, x, -300f, 200, 80).gameObject;
			B.Button(go, scene, method);
			label = B.Label(go.transform, name.Replace("Button", "Label"));
			return go;
		}
		root.Add<AwardsSceneAnimation>(new
		{
			_curScore = B.Label(t, "Score", "", 0f, 200f), _highScore = B.Label(t, "HighScore", "", 0f, 150f), _titleLabel = B.Label(t, "Title", "", 0f, 300f),
			_bronzePane = Pane("Bronze", -300f, out UITexture bt, out UILabel bl), _bronzeTexture = bt, _bronzeLabel = bl,
			_silverPane = Pane("Silver", 0f, out UITexture st, out UILabel sl), _silverTexture = st, _silverLabel = sl,
			_goldPane = Pane("Gold", 300f, out UITexture gt, out UILabel gl), _goldTexture = gt, _goldLabel = gl,
			_bronzeScore = bronze, _silverScore = silver, _goldScore = gold,
			_awardSceneId = awardId, _localizationPrefix = prefix,
			_playAgainBtn = Button("PlayAgainButton", "OnPlayButtonClicked", -150f, out UILabel playAgain), _playAgainLabel = playAgain,
			_exitBtn = Button("ExitButton", "OnContinueButtonClicked", 150f, out UILabel exit), _exitLabel = exit,
			_UIRoot = root,
		});
		return root;
	}

	[Builds("Prefabs/GuessDaldedor/Completion")] static GameObject ShadowCompletion() => Completion("quizGuess");
	[Builds("Prefabs/QuizEvolution/Completion")] static GameObject EvolutionCompletion() => Completion("quizEvolution");
	[Builds("Prefabs/QuizEnergyType/Completion")] static GameObject EnergyCompletion() => Completion("quizEnergyTypes");
	/// <summary>
	/// Award ids run from 1 to 3. In every quiz silver is 1.5 times bronze and gold is twice
	/// bronze, for example 10, 15 and 20 for the shadow quiz.
	/// </summary>
	[Builds("Prefabs/GuessDaldedor/Awards")] static GameObject ShadowAwards() => Awards("quizGuess", 1, 10f, 15f, 20f);
	[Builds("Prefabs/QuizEvolution/Awards")] static GameObject EvolutionAwards() => Awards("quizEvolution", 2, 4f, 6f, 8f);
	[Builds("Prefabs/QuizEnergyType/Awards")] static GameObject EnergyAwards() => Awards("quizEnergyTypes", 3, 8f, 12f, 16f);
}
