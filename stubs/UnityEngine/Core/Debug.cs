// Stand-in for Unity's Debug and LogType: log lines go to the console and to the application's log callbacks; nothing is drawn.
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4,
	}

	/// <summary>Log prints the message (warnings and errors with a prefix) and raises Application's log callbacks. Draw calls do nothing.</summary>
	public static class Debug
	{
		public static void Log(object message) { Write(LogType.Log, message); }

		/// <summary>
		/// The context object is ignored in this stub, so this behaves like the one-argument
		/// overload; Unity keeps it to link the console entry to that object.
		/// </summary>
		public static void Log(object message, Object context) { Write(LogType.Log, message); }

		public static void LogWarning(object message) { Write(LogType.Warning, message); }

		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }

		public static void LogError(object message) { Write(LogType.Error, message); }

		public static void LogError(object message, Object context) { Write(LogType.Error, message); }

		public static void LogException(Exception exception) { LogException(exception, null); }

		public static void LogException(Exception exception, Object context)
		{
			string condition = exception.GetType().Name + ": " + exception.Message;
			Console.WriteLine("[Exception] " + condition + Environment.NewLine + exception.StackTrace);
			Application.CallLogCallbacks(condition, exception.StackTrace ?? "", LogType.Exception);
		}

		public static void DrawLine(Vector3 start, Vector3 end) { }

		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }

		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }

		public static void DrawRay(Vector3 start, Vector3 dir) { }

		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }

		private static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine(type == LogType.Log ? text : "[" + type + "] " + text);
			Application.CallLogCallbacks(text, Application.HasLogCallbacks ? new System.Diagnostics.StackTrace(2, false).ToString() : "", type);
		}
	}
}
