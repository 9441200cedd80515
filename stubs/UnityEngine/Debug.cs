// Stand-in for Unity's UnityEngine.Debug (Unity is not on this machine): writes log lines to the console
// (errors and exceptions to standard error) and passes them to Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) => Write(LogType.Log, message, null);
		/// <summary>
		/// The context object is ignored in this stub; in Unity it links the message to that object
		/// in the editor Console.
		/// </summary>
		public static void Log(object message, Object context) => Write(LogType.Log, message, context);
		public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args), null);
		public static void LogWarning(object message) => Write(LogType.Warning, message, null);
		public static void LogWarning(object message, Object context) => Write(LogType.Warning, message, context);
		public static void LogError(object message) => Write(LogType.Error, message, null);
		public static void LogError(object message, Object context) => Write(LogType.Error, message, context);
		public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args), null);
		public static void LogException(Exception exception) => LogException(exception, null);
		public static void LogException(Exception exception, Object context)
		{
			Application.RaiseLog(exception.GetType().Name + ": " + exception.Message, exception.ToString(), LogType.Exception);
			Console.Error.WriteLine("[Exception] " + exception);
		}

		internal static void Write(LogType type, object message, Object context)
		{
			string text = message == null ? "Null" : message.ToString();
			if (Application.HasLogListeners) Application.RaiseLog(text, Environment.StackTrace, type);
			if (type == LogType.Log) Console.Out.WriteLine(text);
			else Console.Error.WriteLine("[" + type + "] " + text);
		}
	}

	/// <summary>
	/// Unity's LogType also has Assert = 1, which this stub leaves out.
	/// </summary>
	public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }
}
