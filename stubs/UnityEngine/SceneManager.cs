// Stand-in for UnityEngine.SceneManagement.SceneManager/Scene and UnityEngine.Application (Unity engine, not in the repo):
// scene loads at the end of the frame through the host's scene builder; data paths; URLs and Quit recorded.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		internal string n;
		public string name => n;
		public string path => "Assets/Scenes/" + n + ".unity";
		public int buildIndex => HostLoop.SceneNames.IndexOf(n);
		public bool isLoaded => n != null && n == SceneManager.activeName;
		public bool IsValid() => !string.IsNullOrEmpty(n);
		public override bool Equals(object o) => o is Scene s && s.n == n;
		public override int GetHashCode() => n?.GetHashCode() ?? 0;
		public static bool operator ==(Scene a, Scene b) => a.n == b.n;
		public static bool operator !=(Scene a, Scene b) => a.n != b.n;
	}

	public static class SceneManager
	{
		internal static string activeName = "";
		public static Scene GetActiveScene() => new Scene { n = activeName };
		public static int sceneCount => 1;
		public static int sceneCountInBuildSettings => HostLoop.SceneNames.Count;
		public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
		public static void LoadScene(string sceneName, LoadSceneMode mode) { HostLoop.pendingScene = sceneName; }
		public static void LoadScene(int sceneBuildIndex) => LoadScene(NameOf(sceneBuildIndex));
		public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			var op = new AsyncOperation();
			HostLoop.pendingScene = sceneName; HostLoop.pendingSceneOp = op;
			return op;
		}
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(NameOf(sceneBuildIndex));
		static string NameOf(int i)
		{
			if (i >= 0 && i < HostLoop.SceneNames.Count) return HostLoop.SceneNames[i];
			Debug.LogError("Scene with build index " + i + " couldn't be loaded (not in HostLoop.SceneNames)");
			return null;
		}
	}
}

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void RaiseLog(string msg, string stack, LogType t) => logMessageReceived?.Invoke(msg, stack, t);

		public static string persistentDataPath { get { System.IO.Directory.CreateDirectory(HostLoop.DataPath); return HostLoop.DataPath; } }
		public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
		public static string streamingAssetsPath => System.IO.Path.Combine(dataPath, "StreamingAssets");
		public static string temporaryCachePath => System.IO.Path.GetTempPath();
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static bool isEditor => false;
		public static bool isPlaying => true;
		public static bool isMobilePlatform => false;
		public static string version => "1.0";
		public static string productName => "Game";
		public static string companyName => "";
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

		public static readonly List<string> OpenedUrls = new();
		public static bool QuitRequested { get; private set; }
		public static void OpenURL(string url) => OpenedUrls.Add(url);
		public static void Quit() => QuitRequested = true;
		internal static void ResetState() { OpenedUrls.Clear(); QuitRequested = false; }

		public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
		public static void LoadLevel(int index) => SceneManagement.SceneManager.LoadScene(index);
		public static string loadedLevelName => SceneManagement.SceneManager.activeName;
		public static int loadedLevel => HostLoop.SceneNames.IndexOf(SceneManagement.SceneManager.activeName);
	}

	public enum SystemLanguage { English = 10, French = 14, German = 15, Spanish = 34, Unknown = 42 }
}
