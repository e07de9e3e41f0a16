// Stand-in for the "Island" and "CleanupScene" Unity scenes and the SceneTransitionRoot prefab: the
// activity buildings, the zoom UI and the pokeball wipe, with their inspector values.
using UnityEngine;

public static partial class SceneBuilders
{
	/// <summary>Building name, scene it opens, title key, whether its pins panel shows.</summary>
	static readonly (string name, string scene, string title, bool pins)[] Buildings =
	{
		("MemoryMatchBuilding", "MemoryMatch", "memoryMatchTitle", true),
		("LabyrinthBuilding", "Labyrinth", "labyrinthTitle", true),
		("ShadowQuizBuilding", "GuessDaldedor", "quizGuessTitle", false),
		("EvolutionQuizBuilding", "QuizEvolution", "quizEvolutionTitle", false),
		("EnergyQuizBuilding", "QuizEnergyType", "quizEnergyTypesTitle", false),
		("PokeCaptureBuilding", "PokeCapture", "captureDaldedorTitle", true),
		("IdentifyBuilding", "IdentifyDaldedor", "identifyDaldedorTitle", true),
		("CabinBuilding", "CounselorCabin", "cabinTitle", false),
		("PhotoBoothBuilding", "PhotoBooth", "photoBoothTitle", false),
	};

	/// <summary>
	/// Builds the island: a camera, the zoom UI on the UI root, and an IslandController on the
	/// scene root that is given that zoom UI. It also adds a full-screen click eater and one
	/// building per Buildings entry.
	/// </summary>
	[Builds("Island")]
	static void Island(Transform root)
	{
		B.Camera(root, "Main Camera", 0f, 30f, -60f);
		Transform ui = B.Go("UI Root", root).transform;
		BuildingZoomUIController zoom = ui.gameObject.Add<BuildingZoomUIController>();
		UISprite titlePanel = B.Sprite(ui, "ActivityTitlePanel", 0f, 0f, 400, 80);
		UISprite trainer = B.Sprite(ui, "TrainerPlayButton", -200f, 0f, 200, 80);
		UISprite play = B.Sprite(ui, "ActivityPlayButton", 200f, 0f, 200, 80);
		UISprite pins = B.Sprite(ui, "PinsPanel", 0f, -120f, 300, 100);
		// The trainer and play buttons are paired with the zoom controller's PlayTrainer and
		// PlayActivity.
		B.Button(trainer.gameObject, zoom, "PlayTrainer");
		B.Button(play.gameObject, zoom, "PlayActivity");
		IslandController island = root.gameObject.Add<IslandController>(new { ZoomUI = zoom });
		// The click eater covers the screen outside the zoom UI; a tap on it leaves the zoom.
		GameObject clickEater = B.Sprite(ui, "BuildingZoomUIClickEater", 0f, 0f, 1024, 768).gameObject;
		B.Button(clickEater, island, "ZoomOut");
		zoom.Set(new
		{
			ActivityTitlePanel = titlePanel,
			ActivityTitle = B.Label(titlePanel.transform, "ActivityTitle"),
			TrainerPlayButton = trainer,
			ActivityPlayButton = play,
			PinsPanel = pins,
			PinsPanelLabel = B.Label(pins.transform, "PinsPanelLabel"),
			_trainerButtonHighlight = B.Sprite(trainer.transform, "TrainerButtonHighlight"),
			_playButtonHighlight = B.Sprite(play.transform, "PlayButtonHighlight"),
			BuildingZoomUIClickEater = clickEater.transform,
		});
		for (int i = 0; i < Buildings.Length; i++)
		{
			var b = Buildings[i];
			// Buildings are offset 20 apart in x at z 20. Index 4 (CabinBuilding) is at x 0, so
			// the nine buildings run from -80 to 80.
			GameObject building = B.Go(b.name, root, (i - 4) * 20f, 0f, 20f);
			building.Add<CapsuleCollider>(new { radius = 5f, height = 10f });
			B.Go("LookFromPoint", building.transform, 0f, 8f, -25f);
			B.Go("LookAtPoint", building.transform, 0f, 4f, 0f);
			// LocalizationPrefix drops Title from the title key, so memoryMatchTitle becomes
			// memoryMatch. LargeHitBoxRadius equals the capsule collider's radius of 5, and no
			// building's sparkle plays on awake.
			building.Add<ActivityController>(new
			{
				SceneToLoad = b.scene, LocalizationPrefix = b.title.Replace("Title", ""), ActivityTitle = b.title, PinsActive = b.pins,
				SmallHitBoxRadius = 3f, LargeHitBoxRadius = 5f,
				BuildingSparkle = B.Go("BuildingSparkle", building.transform).Add<ParticleSystem>(new { playOnAwake = false }),
				NightLights = new[] { B.Go("NightLight", building.transform, 0f, 12f, 0f).Add<Light>() },
			});
		}
	}

	/// <summary>
	/// Builds the cleanup scene: only a camera and a CleanupSceneController on the root.
	/// </summary>
	[Builds("CleanupScene")]
	static void CleanupScene(Transform root)
	{
		B.Camera(root);
		root.gameObject.Add<CleanupSceneController>();
	}
}

public static partial class PrefabBuilders
{
	[Builds("Prefabs/SceneTransitionRoot")]
	static GameObject SceneTransitionRoot()
	{
		// The two halves hold the same Texture2D instance, not two copies.
		GameObject root = new GameObject("SceneTransitionRoot");
		// Blank placeholder art: both halves of the pokeball share one texture size.
		Texture2D half = new Texture2D(1024, 512);
		B.Go("PokeballTop", root.transform).Add<GUITexture>().texture = half;
		B.Go("PokeballBottom", root.transform).Add<GUITexture>().texture = half;
		return root;
	}
}
