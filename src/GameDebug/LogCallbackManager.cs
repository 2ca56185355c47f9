/*
 * Forwards Unity log messages to registered handlers. The static constructor registers one
 * application log callback. That callback wraps each message in a LogEventArgs and passes it to
 * the message handlers, and also to the exception handlers when the entry is an exception.
 */
using System;
using UnityEngine;

namespace RENNOTIA.GameDebug
{
	public class LogEventArgs
	{
		public string Condition
		{
			get;
			protected internal set;
		}

		public string StackTrace
		{
			get;
			protected internal set;
		}

		public LogType Type
		{
			get;
			protected internal set;
		}		 
	}

	public static class LogCallbackManager
	{
		private static ApplicationLogEventHandler MessageLogged;
		private static ApplicationLogEventHandler UnhandledException;

		static LogCallbackManager()
		{
			Application.RegisterLogCallback(OnApplicationLog);
		}

		private static void OnApplicationLog (string condition, string stackTrace, LogType type)
		{
			// Skips building the arguments when nobody has subscribed.
			if (MessageLogged == null && UnhandledException == null)
				return;

			var args = new LogEventArgs ();
			args.Condition = condition;
			args.StackTrace = stackTrace;
			args.Type = type;

			if (MessageLogged != null)
				MessageLogged (args);

			// For exception entries, the message handlers run first and the exception handlers run
			// after them.
			if (UnhandledException != null && args.Type == LogType.Exception)
				UnhandledException (args);
		}

		public static void AddMessageLoggedHandler(ApplicationLogEventHandler handler)
		{
			MessageLogged += handler;
		}

		public static void RemoveMessageLoggedHandler(ApplicationLogEventHandler handler)
		{
			MessageLogged -= handler;
		}

		public static void AddUnhandledExceptionHandler(ApplicationLogEventHandler handler)
		{
			UnhandledException += handler;
		}

		public static void RemoveUnhandledExceptionHandler(ApplicationLogEventHandler handler)
		{
			UnhandledException -= handler;
		}
	}
}
