// Stand-in for UnityEngine.SceneManagement.SceneManager/Scene and UnityEngine.Application (Unity engine, not in the repo):
// scene loads at the end of the frame through the host's scene builder; data paths.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		internal string n;
		public string name => n;
		public override bool Equals(object o) => o is Scene s && s.n == n;
		public override int GetHashCode() => n?.GetHashCode() ?? 0;
		public static bool operator ==(Scene a, Scene b) => a.n == b.n;
		public static bool operator !=(Scene a, Scene b) => a.n != b.n;
	}

	public static class SceneManager
	{
		internal static string activeName = "";
		public static Scene GetActiveScene() => new Scene { n = activeName };
		public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
		/// <summary>
		/// The mode argument is ignored, so an Additive load is queued exactly like a Single one,
		/// unlike Unity, where Additive keeps the scenes already open.
		/// </summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode) { HostLoop.pendingScene = sceneName; }
	}
}

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void RaiseLog(string msg, string stack, LogType t) => logMessageReceived?.Invoke(msg, stack, t);

		public static string persistentDataPath { get { System.IO.Directory.CreateDirectory(HostLoop.DataPath); return HostLoop.DataPath; } }

	}
}
