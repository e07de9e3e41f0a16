// Stand-in for the parts every activity scene shares in Unity: the camera, the ActivityManager with
// its screen prefabs, the stage choice, the navigation bar's home button, the counselor's intro, the
// counselors and the effects.
using UnityEngine;

public static partial class SceneBuilders
{
	/// <summary>An activity scene's camera and ActivityManager; the screens are Resources paths of ActivityScene prefabs (null: none).</summary>
	internal static ActivityManager Activity(Transform root, string tutorial, string game, string completion, string awards, string intro = null)
	{
		B.Camera(root);
		return B.Go("ActivityManager", root).Add<ActivityManager>(new
		{
			_introScene = Screen(intro), _tutorialScene = Screen(tutorial), _gameScene = Screen(game),
			_completionScene = Screen(completion), _awardsScene = Screen(awards),
		});
	}

	/// <summary>Scene, stage-choice base name (null: no stage choice, the intro opens at once), localization prefix.</summary>
	static readonly (string scene, string baseName, string prefix)[] Activities =
	{
		("MemoryMatch", "MemoryMatch", "memoryMatch"), ("Labyrinth", "Labyrinth", "labyrinth"),
		("PokeCapture", "PokeCapture", "captureDaldedor"), ("IdentifyDaldedor", "IdentifyDaldedor", "identifyDaldedor"),
		("GuessDaldedor", null, "quizGuess"), ("QuizEvolution", null, "quizEvolution"), ("QuizEnergyType", null, "quizEnergyTypes"),
	};

	/// <summary>Each activity scene; its screens are the prefabs "Prefabs/SCENE/Intro|Tutorial|Game|Completion|Awards".</summary>
	[Builds("MemoryMatch")] [Builds("Labyrinth")] [Builds("PokeCapture")] [Builds("IdentifyDaldedor")]
	[Builds("GuessDaldedor")] [Builds("QuizEvolution")] [Builds("QuizEnergyType")]
	static void ActivityScene(Transform root)
	{
		string scene = root.name.Replace("Scene", ""), p = "Prefabs/" + scene + "/";
		var a = System.Array.Find(Activities, x => x.scene == scene);
		// A scene's own set pieces, when a job's file builds them as [Builds("SCENE/Set")].
		if (Scenes.TryGetValue(scene + "/Set", out var set)) set.Invoke(null, new object[] { root });
		Activity(root, p + "Tutorial", p + "Game", p + "Completion", p + "Awards", a.baseName == null ? p + "Intro" : null);
		if (a.baseName != null) StageChoice(root, a.baseName, p + "Intro", scene == "MemoryMatch");
		B.HomeButton(B.Go("NavUI", root).transform);
	}

	static ActivityScene Screen(string path) => path == null ? null : Resources.Load<ActivityScene>(path);

	/// <summary>The stage choice: three stage panels before the camera; a pick opens the intro prefab at introPath.</summary>
	internal static SelectionManager StageChoice(Transform root, string baseName, string introPath, bool isMemoryMatch = false)
	{
		GameObject selection = B.Go("SelectionManager", root);
		GameObject Stage(string name, float x)
		{
			GameObject stage = B.Go(name, selection.transform, x, 1f, 0f);
			stage.Add<BoxCollider>(new { size = new Vector3(2.5f, 2.5f, 1f) });
			stage.Add<MeshRenderer>().material = new Material(Shader.Find("Stage")) { name = name };
			return stage;
		}
		Transform ui = B.Go("SelectionUI", selection.transform).transform;
		GameObject rockPanel = B.Go("AchievedRockPanel", ui), waterPanel = B.Go("AchievedWaterPanel", ui);
		return selection.Add<SelectionManager>(new
		{
			GrassSelection = Stage("GrassSelection", -3f), RockSelection = Stage("RockSelection", 0f), WaterSelection = Stage("WaterSelection", 3f),
			_grassResourcePath = introPath, _rockResourcePath = introPath, _waterResourcePath = introPath,
			AchievedRockTitleLabel = B.Label(rockPanel.transform, "AchievedRockTitleLabel"),
			AchievedRockContentLabel = B.Label(rockPanel.transform, "AchievedRockContentLabel"),
			AchievedWaterTitleLabel = B.Label(waterPanel.transform, "AchievedWaterTitleLabel"),
			AchievedWaterContentLabel = B.Label(waterPanel.transform, "AchievedWaterContentLabel"),
			AchievedRockPanel = rockPanel, AchievedWaterPanel = waterPanel,
			TitleLabel = B.Label(ui, "TitleLabel"),
			_activityBaseName = baseName, IsMemoryMatch = isMemoryMatch,
		});
	}
}

public static partial class PrefabBuilders
{
	/// <summary>The root of an activity screen prefab: an ActivityScene with its UI panel.</summary>
	internal static GameObject Screen(string name)
	{
		GameObject root = new GameObject(name);
		root.Add<ActivityScene>();
		root.Add<UIPanel>();
		return root;
	}

	/// <summary>The counselor's intro: word bubble lines from the localization prefix, then play or tutorial.</summary>
	internal static GameObject Intro(string prefix, Counselor.CounselorType counselor = Counselor.CounselorType.Female)
	{
		GameObject root = Screen("IntroScene");
		IntroSceneAnimation intro = root.Add<IntroSceneAnimation>();
		GameObject bubble = B.Go("WordBubble", root.transform, 0f, 150f);
		UIWidget container = bubble.Add<UIWidget>();
		UISprite play = B.Sprite(root.transform, "PlayButton", 300f, -300f), tutorial = B.Sprite(root.transform, "TutorialButton", -300f, -300f);
		GameObject next = B.Go("NextIntroButton", root.transform, 0f, -300f);
		intro.Set(new
		{
			_counselorType = counselor,
			_counselorMountPoint = B.Go("CounselorMountPoint", root.transform),
			_content = B.Label(bubble.transform, "IntroContent").gameObject,
			_wordBubbleContainer = container, _wordBubble = bubble,
			_nextIntroStringBtn = B.Button(next, intro, "NextIntroBlurb"),
			_playBtn = play, _playSprite = B.Sprite(play.transform, "PlaySprite"),
			_tutorialBtn = tutorial, _tutorialSprite = B.Sprite(tutorial.transform, "TutorialSprite"),
			_localizationPrefix = prefix, _UIRoot = root,
		});
		B.Button(play.gameObject, intro, "PlayGame");
		B.Button(tutorial.gameObject, intro, "PlayTutorial");
		return root;
	}

	[Builds("Prefabs/Labyrinth/Intro")] static GameObject LabyrinthIntro() => Intro("labyrinth");
	[Builds("Prefabs/IdentifyDaldedor/Intro")] static GameObject IdentifyIntro() => Intro("identifyDaldedor");
	[Builds("Prefabs/GuessDaldedor/Intro")] static GameObject GuessIntro() => Intro("quizGuess");
	[Builds("Prefabs/QuizEvolution/Intro")] static GameObject EvolutionIntro() => Intro("quizEvolution");
	[Builds("Prefabs/QuizEnergyType/Intro")] static GameObject EnergyIntro() => Intro("quizEnergyTypes");

	[Builds("Prefabs/Counselor/Female")]
	[Builds("Prefabs/Counselor/Male")]
	static GameObject CounselorPrefab()
	{
		GameObject go = new GameObject("Counselor");
		go.Add<MeshRenderer>().material = new Material(Shader.Find("Counselor"));
		go.Add<Counselor>();
		return go;
	}

	[Builds("PreFabs/Effects/fx_STAGESELECT")]
	[Builds("PreFabs/Effects/particle-sparkle-star")]
	[Builds("PreFabs/Effects/fx_hitBasic_BLUE")]
	[Builds("PreFabs/Effects/fx_hitBasic_WHITE")]
	[Builds("PreFabs/Effects/fx_SPAWN_ULTRABALL")]
	static GameObject Effect()
	{
		GameObject go = new GameObject("Effect");
		go.Add<ParticleSystem>();
		return go;
	}
}
