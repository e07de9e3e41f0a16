// Stand-in for UnityEngine.Debug (Unity engine, not in the repo): Log/LogWarning to stderr only with GAME_VERBOSE=1;
// errors and exceptions always to stderr; every message also raised as Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static readonly bool verbose = Environment.GetEnvironmentVariable("GAME_VERBOSE") == "1";

		static void Write(LogType type, object message, Object context, string stack = "")
		{
			var text = message?.ToString() ?? "Null";
			if (verbose || type == LogType.Error || type == LogType.Exception || type == LogType.Assert)
				Console.Error.WriteLine("[" + type + "] " + text + (type == LogType.Exception && stack.Length > 0 ? "\n" + stack : ""));
			Application.RaiseLog(text, stack, type);
		}

		public static void Log(object message) => Write(LogType.Log, message, null);
		public static void Log(object message, Object context) => Write(LogType.Log, message, context);
		public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args), null);
		public static void LogWarning(object message) => Write(LogType.Warning, message, null);
		public static void LogWarning(object message, Object context) => Write(LogType.Warning, message, context);
		public static void LogError(object message) => Write(LogType.Error, message, null);
		public static void LogError(object message, Object context) => Write(LogType.Error, message, context);
		public static void LogException(Exception exception) => LogException(exception, null);
		public static void LogException(Exception exception, Object context) =>
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, context, exception.StackTrace ?? "");
		/// <summary>
		/// Draws nothing and ignores every argument. In the editor, Unity draws the line in the
		/// Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
	}
}

namespace UnityEngine
{
	public class UnityException : System.Exception
	{
		public UnityException(string message) : base(message) { }
	}
}
