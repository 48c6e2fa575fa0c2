// Stand-in for Unity's UnityEngine.Debug and LogType: each message goes to standard error with its level
// and is handed to Application.logMessageReceived, as the player's log does.
using System;
using System.Diagnostics;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		public static void Log(object message) { Write(LogType.Log, message); }
		/// <summary>
		/// Every overload here drops its context argument, whereas Unity uses that object to
		/// highlight it in the editor when the logged message is selected.
		/// </summary>
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
		public static void LogFormat(Object context, string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }

		public static void LogException(Exception exception, Object context = null)
		{
			string condition = exception.GetType().Name + ": " + exception.Message;
			string trace = exception.StackTrace ?? "";
			Console.Error.WriteLine("[Exception] " + condition + (trace.Length > 0 ? Environment.NewLine + trace : ""));
			Application.RaiseLog(condition, trace, LogType.Exception);
		}

		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.Error.WriteLine("[" + type + "] " + text);
			// Errors carry the caller's stack; other levels none.
			Application.RaiseLog(text, type == LogType.Error ? new StackTrace(2, true).ToString() : "", type);
		}
	}
}
