// Stand-in for Unity's UnityEngine.Debug (Unity is not on this machine): writes log lines to the console
// (errors and exceptions to standard error) and passes them to Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public static class Debug
	{

		public static void Log(object message) => Write(LogType.Log, message, null);
		public static void Log(object message, Object context) => Write(LogType.Log, message, context);
		public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args), null);
		public static void LogFormat(Object context, string format, params object[] args) => Write(LogType.Log, string.Format(format, args), context);
		public static void LogWarning(object message) => Write(LogType.Warning, message, null);
		public static void LogWarning(object message, Object context) => Write(LogType.Warning, message, context);
		public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args), null);
		public static void LogWarningFormat(Object context, string format, params object[] args) => Write(LogType.Warning, string.Format(format, args), context);
		public static void LogError(object message) => Write(LogType.Error, message, null);
		public static void LogError(object message, Object context) => Write(LogType.Error, message, context);
		public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args), null);
		public static void LogErrorFormat(Object context, string format, params object[] args) => Write(LogType.Error, string.Format(format, args), context);
		public static void LogException(Exception exception) => LogException(exception, null);
		public static void LogException(Exception exception, Object context)
		{
			Application.RaiseLog(exception.GetType().Name + ": " + exception.Message, exception.ToString(), LogType.Exception);
			Console.Error.WriteLine("[Exception] " + exception);
		}

		public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed", null); }
		public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message, null); }
		public static void Assert(bool condition, string message) { if (!condition) Write(LogType.Assert, message, null); }
		public static void Assert(bool condition, object message, Object context) { if (!condition) Write(LogType.Assert, message, context); }

		internal static void Write(LogType type, object message, Object context)
		{
			string text = message == null ? "Null" : message.ToString();
			if (Application.HasLogListeners) Application.RaiseLog(text, Environment.StackTrace, type);
			if (type == LogType.Log) Console.Out.WriteLine(text);
			else Console.Error.WriteLine("[" + type + "] " + text);
		}

		sealed class Logger : ILogger
		{
			public bool logEnabled { get; set; } = true;
			public LogType filterLogType { get; set; } = LogType.Log;
			public void Log(object message) { if (logEnabled) Write(LogType.Log, message, null); }
			public void Log(LogType logType, object message) { if (logEnabled) Write(logType, message, null); }
			public void LogError(string tag, object message) { if (logEnabled) Write(LogType.Error, tag + ": " + message, null); }
			public void LogWarning(string tag, object message) { if (logEnabled) Write(LogType.Warning, tag + ": " + message, null); }
			public void LogException(Exception exception) { if (logEnabled) Debug.LogException(exception); }
		}
	}

	public interface ILogger
	{
		bool logEnabled { get; set; }
		LogType filterLogType { get; set; }
		void Log(object message);
		void Log(LogType logType, object message);
		void LogError(string tag, object message);
		void LogWarning(string tag, object message);
		void LogException(Exception exception);
	}

	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
}
