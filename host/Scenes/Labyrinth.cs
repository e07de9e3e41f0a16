// Stand-in for the Labyrinth's Unity prefabs (the game and tutorial screens with their board, block prefabs, balls, HUD and
// level picker).
using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class PrefabBuilders
{
	const int LabyrinthCells = 10; // the BoardSize of every layout in Data/Labyrinth

	[Builds("Prefabs/Labyrinth/Game")]
	static GameObject LabyrinthGameScreen() => LabyrinthScreen("LabyrinthGame", false);

	/// <summary>
	/// Builds the tutorial on top of the maze screen. It reads the game's LayoutController and
	/// CameraHolder, whose values are given in LabyrinthScreen's closing game.Set call, so the
	/// tutorial parts come after that method returns.
	/// </summary>
	[Builds("Prefabs/Labyrinth/Tutorial")]
	static GameObject LabyrinthTutorialScreen()
	{
		GameObject root = LabyrinthScreen("LabyrinthTutorial", true);
		LabyrinthGame game = root.GetComponent<LabyrinthGame>();
		Transform ui = B.Go("TutorialUI", root.transform).transform;
		UIWidget pages = B.Go("Pages", ui).Add<UIWidget>(), nav = B.Go("PageNav", ui).Add<UIWidget>();
		// Page creates the widget Page1, Page2 or Page3 under Pages and returns its label. The
		// three calls in the Set below make them in that order.
		UILabel Page(int i) { UIWidget page = B.Go("Page" + i, pages.transform).Add<UIWidget>(); return B.Label(page.transform, "TutorialPage" + i + "Label"); }
		LabyrinthTutorial tutorial = root.Add<LabyrinthTutorial>();
		// The three page buttons are offset 40 apart (40, 80, 120) at y -300, and all are paired
		// with the same OnPageBtnClick handler.
		for (int i = 1; i <= 3; i++) B.Button(B.Sprite(nav.transform, "PageButton" + i, i * 40f, -300f).gameObject, tutorial, "OnPageBtnClick");
		B.Button(B.Sprite(ui, "TutorialPlayButton", 300f, -300f).gameObject, tutorial, "OnPlayBtnClicked");
		B.Button(B.Go("TutorialBackground", ui).Add<UIWidget>().gameObject, tutorial, "OnBackgroundClick");
		UISprite timer = B.Sprite(ui, "TutorialTimer", 0f, 300f);
		// _3dCamera is the LabyrinthCamera under CameraHolder, found with GetComponentInChildren.
		// The view point shares CameraHolder's x and z but sits at 14 instead of 30.
		tutorial.Set(new
		{
			LabyrinthController = game.LayoutController, _3dCamera = game.CameraHolder.GetComponentInChildren<Camera>(),
			_cameraViewFromPoint = B.Go("CameraViewFromPoint", root.transform, 0f, 14f, 0.25f),
			UICurrentTimeLabel = B.Label(timer.transform, "TutorialCurrentTimeLabel"), UIBestTimeLabel = B.Label(timer.transform, "TutorialBestTimeLabel"),
			UILiveCurrentTimeLabel = B.Label(timer.transform, "TutorialLiveCurrentTimeLabel"), UILiveBestTimeLabel = B.Label(timer.transform, "TutorialLiveBestTimeLabel"),
			_backgroundCoverContainer = B.Go("BackgroundCover", ui).Add<UIWidget>(), _timerSprite = timer,
			_timerCalloutWidget = B.Go("TimerCallout", ui).Add<UIWidget>(), _rightCoverWidget = B.Go("RightCover", ui).Add<UIWidget>(),
			_leftCoverWidget = B.Go("LeftCover", ui).Add<UIWidget>(), _bottomCoverWidget = B.Go("BottomCover", ui).Add<UIWidget>(),
			_pageContainer = pages.gameObject, _navContainer = nav,
			_page1Label = Page(1), _page2Label = Page(2), _page3Label = Page(3),
			_daldedorName = B.Label(ui, "TutorialDaldedorName"),
		});
		return root;
	}

	// After the round: the caught creatures' pins, then the medals by time (the Poke Capture screens, with the Labyrinth's texts).
	[Builds("Prefabs/Labyrinth/Completion")] static GameObject LabyrinthCompletionScreen() => CaptureCompletion("labyrinth");
	// Medal times for a 45 s round: a time-up records the whole 45 s and earns nothing.
	[Builds("Prefabs/Labyrinth/Awards")] static GameObject LabyrinthAwardsScreen() => CaptureAwards("labyrinth", (40f, 36f, 32f));

	/// <summary>A screen with the maze: stages, board, block prefabs, balls, HUD and level picker, driven by LabyrinthGame.</summary>
	static GameObject LabyrinthScreen(string name, bool isTutorial)
	{
		GameObject root = Screen(name);
		LabyrinthGame game = root.Add<LabyrinthGame>();
		Transform t = root.transform;
		// The camera is turned 90 degrees about x, so its forward axis points straight down onto
		// the board.
		GameObject cameraHolder = B.Go("CameraHolder", t, 0f, 30f, 0.25f);
		B.Go("LabyrinthCamera", cameraHolder.transform).Add<Camera>().transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
		// An EventSystem is needed for the uGUI ball and level buttons to receive clicks.
		B.Go("EventSystem", t).Add<EventSystem>();

		// Stages: grass and rock have a solid floor; on water the ball rolls on docks and sinks in the water below.
		GameObject Stage(string stage, bool water)
		{
			GameObject go = B.Go(stage, t);
			GameObject floor = B.Go(water ? "Water" : stage + "Floor", go.transform);
			floor.layer = water ? LayerMask.NameToLayer("Water") : 0;
			// The (object) cast lets the ternary hold two different anonymous types. With 10
			// cells, the solid floor is 10 by 1 by 10 centred at -0.5, so its top is at 0. The
			// water trigger is 16 by 0.8 by 16 centred at -0.6, spanning -1 to -0.2 and reaching 3
			// past the board on each side.
			floor.Add<BoxCollider>(water
				? (object)new { center = new Vector3(0f, -0.6f, 0f), size = new Vector3(LabyrinthCells + 6, 0.8f, LabyrinthCells + 6), isTrigger = true }
				: new { center = new Vector3(0f, -0.5f, 0f), size = new Vector3(LabyrinthCells, 1f, LabyrinthCells) });
			return go;
		}
		GameObject board = B.Go("Board", t);
		// corner is the first cell's centre on a board centred at 0: -10 / 2 + 0.5 = -4.5. The 2f
		// keeps the division in floating point.
		float corner = -LabyrinthCells / 2f + 0.5f;
		WaterFloorGenerator waterFloor = B.Go("WaterFloor", t, corner, -1f, corner).Add<WaterFloorGenerator>();
		waterFloor.gameObject.Add<MeshRenderer>();

		// The balls: buttons whose child holds the ball that is cloned onto the board.
		Transform balls = B.Go("BallButtons", t, LabyrinthCells, 2f, 0f).transform;
		(Button button, PokeballController ball) Ball(string ballName, int power, float z)
		{
			GameObject buttonGo = B.Go(ballName + "Button", balls, 0f, 0f, z);
			buttonGo.Add<RawImage>();
			Button button = buttonGo.Add<Button>();
			// ButtonCall passes the Button itself as Argument, so a click calls BallClicked on the
			// game with the clicked button.
			buttonGo.Add<ButtonCall>(new { Target = game, Method = "BallClicked", Argument = button });
			GameObject ballGo = B.Go(ballName, buttonGo.transform);
			// The ball starts inert: half scale, a kinematic Rigidbody and a disabled
			// SphereCollider, on the LabyrinthPokeball layer.
			ballGo.layer = LayerMask.NameToLayer("LabyrinthPokeball");
			ballGo.transform.localScale = Vector3.one * 0.5f;
			ballGo.Add<Rigidbody>(new { isKinematic = true });
			ballGo.Add<SphereCollider>().enabled = false;
			GameObject model = B.Go("BallModel", ballGo.transform);
			model.Add<MeshRenderer>().material = new Material(Shader.Find("Standard")) { name = ballName };
			ParticleSystem Fx(string fx) { ParticleSystem p = B.Go(fx, ballGo.transform).Add<ParticleSystem>(); p.startLifetime = 0.5f; return p; }
			PokeballController controller = ballGo.Add<PokeballController>(new
			{
				BallName = ballName, BallPower = power, BallModel = model,
				StarOutCapture = Fx("StarOutCapture"), StarOut = Fx("StarOut"), StarIn = Fx("StarIn"), StarTrail = Fx("StarTrail"),
				JumpStarOut = Fx("JumpStarOut"), Splash = Fx("Splash"), SplashCircle = Fx("SplashCircle"), PokeballDust = Fx("PokeballDust"),
			});
			return (button, controller);
		}
		Text Count(Transform parent, string countName) { Text text = B.Go(countName, parent).Add<Text>(); return text; }
		// Powers are PokeBall 1, GreatBall 2, UltraBall 3, DuskBall 2 and DiveBall 2, at z 0 down
		// to -4. PokeBall's result is dropped because nothing below refers to it.
		Ball("PokeBall", 1, 0f);
		var great = Ball("GreatBall", 2, -1f);
		var ultra = Ball("UltraBall", 3, -2f);
		var dusk = Ball("DuskBall", 2, -3f);
		var dive = Ball("DiveBall", 2, -4f);
		// The dusk and dive counts sit under an extra NumOfBalls child, which the layout
		// controller also receives. The great and ultra count texts hang directly off their
		// buttons.
		GameObject duskCount = B.Go("DuskBallNumOfBalls", dusk.button.transform), diveCount = B.Go("DiveBallNumOfBalls", dive.button.transform);

		// The level picker.
		LabyrinthLevelSelect levelSelect = B.Go("LevelSelect", t).Add<LabyrinthLevelSelect>();
		GameObject panel = B.Go("LevelButtonPanel", levelSelect.transform);
		panel.Add<RectTransform>().sizeDelta = new Vector2(200f, 400f);
		// The LevelButton passed as TestButton has no parent and carries a Button and a child
		// Text.
		GameObject levelButton = new GameObject("LevelButton");
		levelButton.Add<Button>();
		B.Go("LevelButtonText", levelButton.transform).Add<Text>();
		GameObject open = B.Go("OpenLevelSelectButton", levelSelect.transform);
		// The anonymous object is built before Add<ButtonCall> runs, so the Button already exists
		// and is handed over directly. With no Argument set, OpenLevelSelect is invoked with no
		// arguments.
		open.Add<ButtonCall>(new { Target = levelSelect, Method = "OpenLevelSelect", Button = open.Add<Button>() });
		levelSelect.Set(new
		{
			TestButton = levelButton, ButtonPanel = panel, ButtonHolder = B.Go("LevelButtonHolder", panel.transform), OpenButton = open,
			CurrentLevel = B.Go("CurrentLevelText", levelSelect.transform).Add<Text>(),
		});

		// Barrier and moving blocks are solid 1 by 1 boxes on the BarrierBlock layer. Moving death
		// blocks and spikes are 0.8 triggers and pitfalls 0.3 triggers. Start, transport, warp and
		// interval-barrier roots get no box. Only the dusk and dive balls get lock images, count
		// holders and stored models.
		LabyrinthLayoutController layout = B.Go("Layout", t).Add<LabyrinthLayoutController>(new
		{
			GrassStage = Stage("GrassStage", false), RockStage = Stage("RockStage", false), WaterStage = Stage("WaterStage", true),
			ParentLabyrinthGame = game, Board = board,
			BlockHolder = B.Go("BlockHolder", board.transform), FloorAccentsHolder = B.Go("FloorAccentsHolder", board.transform),
			DaldedorHolder = B.Go("DaldedorHolder", board.transform),
			BarrierPrefab = LabyrinthBlock<BarrierBlockController>("BarrierBlock", false, 1f, "BarrierBlock"),
			MovingPrefab = LabyrinthBlock<MovingBlockController>("MovingBlock", false, 1f, "BarrierBlock"),
			MovingDeathPrefab = LabyrinthBlock<MovingDeathBlockController>("MovingDeathBlock", true, 0.8f),
			TransportPrefab = LabyrinthTransport(), WarpPrefab = LabyrinthWarp(), PitfallPrefab = LabyrinthPitfall(),
			SpikePrefab = LabyrinthToggled<SpikeBlockController>("SpikeBlock", "Spikes", true),
			IntervalBarrierPrefab = LabyrinthToggled<IntervalBarrierBlockController>("IntervalBarrierBlock", "Barrier", false),
			StartPrefab = LabyrinthBlock<StartBlockController>("StartBlock", null, 1f),
			TargetDaldedor = LabyrinthTarget(), _waterFloorGenerator = waterFloor,
			DiveBallButton = dive.button.GetComponent<RawImage>(), DuskBallButton = dusk.button.GetComponent<RawImage>(),
			DiveBallLock = B.Go("DiveBallLock", dive.button.transform).Add<RawImage>(), DuskBallLock = B.Go("DuskBallLock", dusk.button.transform).Add<RawImage>(),
			DiveBallNumOfBalls = diveCount, DuskBallNumOfBalls = duskCount,
			PokeballDive = dive.ball.gameObject, PokeballDusk = dusk.ball.gameObject,
			PokeballDiveModel = dive.ball.BallModel, PokeballDuskModel = dusk.ball.BallModel,
		});

		// GameTime 45 is the round length that the Awards medal times are set against. PokeBall
		// has no count here, and the HUD is built inside this call.
		game.Set(new
		{
			GameTime = 45f, GreatBallCount = 2, UltraBallCount = 1, DuskBallCount = 2, DiveBallCount = 2,
			GreatBallsText = Count(great.button.transform, "GreatBallsText"), UltraBallsText = Count(ultra.button.transform, "UltraBallsText"),
			DuskBallsText = Count(duskCount.transform, "DuskBallsText"), DiveBallsText = Count(diveCount.transform, "DiveBallsText"),
			LayoutController = layout, LabyrinthUI = LabyrinthHud(t), CameraHolder = cameraHolder.transform,
			LevelSelect = levelSelect, IsTutorial = isTutorial,
		});
		return root;
	}

	/// <summary>The NGUI HUD: timer, captions, capture icons, countdown and the end banner.</summary>
	static LabyrinthUIController LabyrinthHud(Transform parent)
	{
		GameObject hud = B.Go("LabyrinthUI", parent);
		Transform panel = B.Go("HudPanel", hud.transform).transform;
		panel.gameObject.Add<UIPanel>();
		UIWidget timer = B.Go("InnerTimer", panel, 0f, 300f).Add<UIWidget>();
		UIWidget icons = B.Go("CaptureIcons", panel, 300f, 300f).Add<UIWidget>();
		// Capture1 to Capture3 are offset by i * 40, which gives 40, 80 and 120.
		for (int i = 1; i <= 3; i++) B.Sprite(B.Go("Capture" + i, icons.transform, i * 40f).transform, "CaptureBall" + i);
		UISprite bar = B.Sprite(timer.transform, "TimeBar");
		// CountdownGo with its UITexture is the first CountdownItems entry, followed by Countdown1
		// to Countdown3 in that order.
		GameObject countGo = B.Go("CountdownGo", panel);
		countGo.Add<UITexture>();
		UITexture Banner(string banner) { UITexture tex = B.Go(banner, panel).Add<UITexture>(); tex.gameObject.SetActive(false); return tex; }
		return hud.Add<LabyrinthUIController>(new
		{
			UIRoot = panel.gameObject, InnerTimerWidget = timer, PokeballWidget = icons.transform,
			CurrentTimeLabel = B.Label(timer.transform, "CurrentTimeLabel", "", -100f), LiveCurrentTimeLabel = B.Label(timer.transform, "LiveCurrentTimeLabel", "", -50f),
			BestTimeLabel = B.Label(timer.transform, "BestTimeLabel", "", 50f), LiveBestTimeLabel = B.Label(timer.transform, "LiveBestTimeLabel", "", 100f),
			LeftContainerText = B.Label(panel, "BallNameLabel", "", -300f, -300f), LeftContainerNextText = B.Label(panel, "BallNameNextLabel", "", -300f, -260f),
			CenterContainerText = B.Label(panel, "DaldedorNameLabel", "", 0f, -300f), CenterContainerNextText = B.Label(panel, "DaldedorNameNextLabel", "", 0f, -260f),
			GameProgressBar = bar.gameObject.Add<UIProgressBar>(),
			CountdownItems = new System.Collections.Generic.List<GameObject> { countGo, B.Sprite(panel, "Countdown1").gameObject, B.Sprite(panel, "Countdown2").gameObject, B.Sprite(panel, "Countdown3").gameObject },
			GameOverTexture = Banner("GameOverBanner"), SuccessTexture = Banner("SuccessBanner"),
		});
	}

	/// <summary>A block prefab: its controller and a unit box collider (solid, trigger of the given size, or none).</summary>
	static GameObject LabyrinthBlock<T>(string blockName, bool? trigger, float size, string layer = null) where T : BlockController
	{
		// trigger is tri-state: null adds no collider, true adds a trigger and false a solid box,
		// both size by 1 by size. With no layer given, the object keeps the default layer. The
		// object has no parent, and the controller is added last.
		GameObject go = new GameObject(blockName);
		if (layer != null) go.layer = LayerMask.NameToLayer(layer);
		if (trigger != null) go.Add<BoxCollider>(new { isTrigger = trigger.Value, size = new Vector3(size, 1f, size) });
		go.Add<MeshRenderer>();
		go.Add<T>();
		return go;
	}

	/// <summary>Spikes (a trigger) or an interval wall (a solid child) that the controller switches on and off.</summary>
	static GameObject LabyrinthToggled<T>(string blockName, string part, bool spikes) where T : BlockController
	{
		// Spikes put a 0.8 trigger on the root. An interval barrier's root has no collider;
		// instead its Barrier child gets a solid box on the BarrierBlock layer.
		GameObject go = LabyrinthBlock<T>(blockName, spikes ? true : (bool?)null, 0.8f);
		GameObject child = B.Go(part, go.transform);
		if (!spikes) { child.layer = LayerMask.NameToLayer("BarrierBlock"); child.Add<BoxCollider>(); }
		// The (object) cast lets the ternary hold the two different anonymous types.
		go.GetComponent<T>().Set(spikes ? (object)new { Spikes = child } : new { Barrier = child });
		return go;
	}

	static GameObject LabyrinthPitfall()
	{
		GameObject go = LabyrinthBlock<PitfallBlockController>("PitfallBlock", true, 0.3f);
		go.GetComponent<PitfallBlockController>().Set(new { GrassHole = B.Go("GrassHole", go.transform), RockHole = B.Go("RockHole", go.transform) });
		return go;
	}

	static GameObject LabyrinthTransport()
	{
		GameObject go = LabyrinthBlock<TransportBlockController>("TransportBlock", null, 1f);
		SphereCollider sphere = go.Add<SphereCollider>(new { isTrigger = true, radius = 0.6f });
		go.GetComponent<TransportBlockController>().Set(new { TransportSphereCollider = sphere, Splashes = B.Go("Splashes", go.transform).Add<ParticleSystem>() });
		return go;
	}

	static GameObject LabyrinthWarp()
	{
		GameObject go = LabyrinthBlock<WarpBlockController>("WarpBlock", null, 1f);
		WarpBlockController warp = go.GetComponent<WarpBlockController>();
		GameObject enter = B.Go("TriggerEnter", go.transform), exit = B.Go("TriggerExit", go.transform);
		// The entry trigger is 0.3 wide and the exit trigger 1.2, and both point back at the same
		// WarpBlockController. The exit object starts inactive.
		enter.Add<BoxCollider>(new { isTrigger = true, size = new Vector3(0.3f, 1f, 0.3f) });
		enter.Add<WarpBlockOnTriggerEnter>(new { ParentWarpBlockController = warp });
		exit.Add<BoxCollider>(new { isTrigger = true, size = new Vector3(1.2f, 1f, 1.2f) });
		exit.Add<WarpBlockOnTriggerExit>(new { ParentWarpBlockController = warp });
		exit.SetActive(false);
		warp.Set(new { TriggerEnter = enter, TriggerExit = exit, WarpPortalInside = B.Go("WarpPortalInside", go.transform), WarpPortalOutside = B.Go("WarpPortalOutside", go.transform) });
		return go;
	}

	/// <summary>The creature on the board: a trigger, its picture quad and one health square per point.</summary>
	static TargetDaldedorController LabyrinthTarget()
	{
		GameObject go = new GameObject("TargetDaldedor");
		go.Add<BoxCollider>(new { isTrigger = true, size = new Vector3(0.8f, 1f, 0.8f) });
		GameObject pivot = B.Go("Pivot", go.transform);
		// HealthSquare has no parent and is handed over through its component as
		// HealthSquarePrefab.
		GameObject square = new GameObject("HealthSquare");
		square.Add<HealthSquare>(new { HealthOnImage = B.Go("HealthOn", square.transform) });
		return go.Add<TargetDaldedorController>(new
		{
			Pivot = pivot, DaldedorQuad = B.Go("DaldedorQuad", pivot.transform), Health = 2, HealthHolder = B.Go("HealthHolder", go.transform),
			HealthSquarePrefab = square.GetComponent<HealthSquare>(),
			DaldedorRenderQuad = pivot.transform.Find("DaldedorQuad").gameObject.Add<MeshRenderer>(),
			DaldedorHitParticle = B.Go("HitParticle", go.transform).Add<ParticleSystem>(), DaldedorKilledParticle = B.Go("KilledParticle", go.transform).Add<ParticleSystem>(),
		});
	}

	// The look of each barrier type and floor accent the layouts name.
	[Builds("Prefabs/Labyrinth/Barriers/Hedge")] [Builds("Prefabs/Labyrinth/Barriers/Boulder")] [Builds("Prefabs/Labyrinth/Barriers/Coral")]
	[Builds("Prefabs/Labyrinth/Barriers/DockLogOneByOne")] [Builds("Prefabs/Labyrinth/Barriers/DockRopeOneByOne")]
	static GameObject LabyrinthBarrierLook()
	{
		// All five barrier looks come from this one method: a bare BarrierLook object with a
		// MeshRenderer.
		GameObject go = new GameObject("BarrierLook");
		go.Add<MeshRenderer>();
		return go;
	}

	[Builds("Prefabs/Labyrinth/FloorAccents/Flowers")] [Builds("Prefabs/Labyrinth/FloorAccents/Grass")] [Builds("Prefabs/Labyrinth/FloorAccents/Pebbles")]
	static GameObject LabyrinthFloorAccent() => LabyrinthBlock<FloorAccentController>("FloorAccent", null, 1f);
}

/// <summary>A uGUI button's inspector On Click entry: calls Method on Target, with Argument when one is set.</summary>
public class ButtonCall : MonoBehaviour
{
	public MonoBehaviour Target;
	public string Method;
	/// <summary>
	/// Left null for methods that take no argument.
	/// </summary>
	public UnityEngine.Object Argument;
	public Button Button;

	void Awake()
	{
		// When the Button field is unset, the Button on this object is used. The method is looked
		// up by name on every click, not once here.
		Button button = Button != null ? Button : GetComponent<Button>();
		// GetMethod(string) searches only public methods of Target's runtime type and throws when
		// the name is overloaded. A null Argument, including a destroyed Unity object, invokes
		// with no arguments; otherwise Argument is the only argument.
		button.onClick.AddListener(() => Target.GetType().GetMethod(Method).Invoke(Target, Argument == null ? null : new object[] { Argument }));
	}
}
