using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs an activity scene's screens, one ActivityScene prefab at a time:
/// (stage choice) -> intro -> tutorial (first visit, or when asked) -> game -> completion -> awards -> island.
/// A screen that is not set is skipped.
/// </summary>
public class ActivityManager : MonoBehaviour
{
	public enum GameEnvironmentType { Grass, Rock, Water }

	public enum ActivityScreen { Intro, Tutorial, Game, Completion, Awards }

	private const string _islandSceneName = "Island";

	/// <summary>
	/// Shown on Start. Leave empty when a SelectionManager in the scene opens the intro after the
	/// stage choice.
	/// </summary>
	[SerializeField] private ActivityScene _introScene;
	[SerializeField] private ActivityScene _tutorialScene;
	[SerializeField] private ActivityScene _gameScene;
	[SerializeField] private ActivityScene _completionScene;
	[SerializeField] private ActivityScene _awardsScene;

	private ActivityScreen _currentScreen = ActivityScreen.Intro;
	private ActivityScene _currentScene;

	public static ActivityManager Instance { get; private set; }

	public GameEnvironmentType EnvironmentType { get; set; }

	private void Awake()
	{
		Instance = this;
	}

	private void Start()
	{
		string sceneName = SceneManager.GetActiveScene().name;
		(BGAudio.Instance != null ? BGAudio.Instance : BGAudio.CreateBGAudio()).InitBackgroundAudio(sceneName);

		if (_introScene != null)
		{
			// The island's play button (SkipIntro 1) goes past the intro; a first visit still
			// gets the tutorial.
			string playedKey = sceneName + "played";
			if (Singleton<StateManager>.Instance.GetInt("SkipIntro") == 1)
			{
				bool played = Singleton<StateManager>.Instance.GetInt(playedKey) == 1;
				Singleton<StateManager>.Instance.SetInt(playedKey, 1);
				ShowScreen(played ? ActivityScreen.Game : ActivityScreen.Tutorial, null);
			}
			else
			{
				ShowScreen(ActivityScreen.Intro, null);
			}
		}
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	/// <summary>
	/// Called when a screen is done: moves to the screen after the current one.
	/// </summary>
	public void OnSceneComplete(ActivityScene scene)
	{
		switch (_currentScreen)
		{
			case ActivityScreen.Intro:
				ShowScreen(ActivityScreen.Tutorial, scene);
				break;
			case ActivityScreen.Tutorial:
				ShowScreen(ActivityScreen.Game, scene);
				break;
			case ActivityScreen.Game:
				ShowScreen(ActivityScreen.Completion, scene);
				break;
			case ActivityScreen.Completion:
				ShowScreen(ActivityScreen.Awards, scene);
				break;
			default:
				ReturnToIsland();
				break;
		}
	}

	/// <summary>
	/// Replaces the finished screen with the given one, or the next set one after it.
	/// </summary>
	public void ShowScreen(ActivityScreen screen, ActivityScene finished)
	{
		ActivityScene prefab = GetScenePrefab(screen);
		while (prefab == null && screen != ActivityScreen.Awards)
		{
			screen++;
			prefab = GetScenePrefab(screen);
		}
		if (prefab == null)
		{
			ReturnToIsland();
			return;
		}

		if (finished != null)
		{
			Destroy(finished.gameObject);
		}
		if (_currentScene != null && _currentScene != finished)
		{
			Destroy(_currentScene.gameObject);
		}

		_currentScreen = screen;
		_currentScene = (ActivityScene)Instantiate(prefab);
		SceneFade.FadeIn(0.5f);
		if (screen != ActivityScreen.Game && BGAudio.Instance != null)
		{
			BGAudio.Instance.EnableAudio();
		}
	}

	private ActivityScene GetScenePrefab(ActivityScreen screen)
	{
		switch (screen)
		{
			case ActivityScreen.Intro: return _introScene;
			case ActivityScreen.Tutorial: return _tutorialScene;
			case ActivityScreen.Game: return _gameScene;
			case ActivityScreen.Completion: return _completionScene;
			default: return _awardsScene;
		}
	}

	private void ReturnToIsland()
	{
		Singleton<SceneTransitionController>.Instance.LoadLevel(_islandSceneName);
	}
}
