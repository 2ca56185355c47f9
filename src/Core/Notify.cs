namespace RENNOTIA.Core
{
	using System.Diagnostics;

	/// <summary>
	/// Provides methods for logging.
	/// </summary>
	public sealed class Notify
	{
		/// <summary>
		/// Key name used to identify this instance
		/// </summary>
		private readonly string _keyName;

		/// <summary>
		/// Initializes a new instance of the <see cref="RENNOTIA.Core.Notify"/> class.
		/// </summary>
		/// <param name="keyName">Key name.</param>
		public Notify(string keyName)
		{
		    // The key is both the "[key]: " prefix on every message and the name looked up in
		    // severity overrides.
		    _keyName = keyName;
		}

        /// <summary>
        /// Gets the name of this instance.
        /// </summary>
        public string Name
        {
            get { return _keyName; }
        }

		/// <summary>
		/// Trace the specified message and arguements.
		/// </summary>
		/// <param name="msg">Message.</param>
		/// <param name="args">Arguments.</param>
		[Conditional("DEBUG")]
        public void Trace(UnityEngine.Object source, string msg, params object[] args)
        {
            // With Conditional("DEBUG"), calls to Trace and Debug, including argument evaluation,
            // are removed unless DEBUG is defined where they are called.
            Log(source, NotifySeverity.Trace, false, msg, args);
        }

		/// <summary>
		/// Trace the specified message and arguements.
		/// </summary>
		/// <param name="msg">Message.</param>
		/// <param name="args">Arguments.</param>
		[Conditional("DEBUG")]
        public void Trace(string msg, params object[] args)
        {
            Log(null, NotifySeverity.Trace, false, msg, args);
        }

		/// <summary>
		/// Debug the specified msg and args.
		/// </summary>
		/// <param name="msg">Message.</param>
		/// <param name="args">Arguments.</param>
		[Conditional("DEBUG")]
		public void Debug(UnityEngine.Object source, string msg, params object[] args)
		{
            Log(source, NotifySeverity.Debug, false, msg, args);
		}

		/// <summary>
		/// Debug the specified msg and args.
		/// </summary>
		/// <param name="msg">Message.</param>
		/// <param name="args">Arguments.</param>
		[Conditional("DEBUG")]
		public void Debug(string msg, params object[] args)
		{
            Log(null, NotifySeverity.Debug, false, msg, args);
		}

        /// <summary>
        /// Sends a Warning level message
        /// </summary>
        /// <param name="source">Unity Object source, or null.</param>
        /// <param name="msg">Message or format string.</param>
        /// <param name="args">Optional format arguments</param>
        public void Warning(UnityEngine.Object source, string msg, params object[] args)
        {
            // Warning and Error are not conditional and stay in every build.
            Log(source, NotifySeverity.Warning, false, msg, args);
        }

        /// <summary>
        /// Sends a Warning level message
        /// </summary>
        /// <param name="msg">Message or format string.</param>
        /// <param name="args">Optional format arguments</param>
        public void Warning(string msg, params object[] args)
        {
            Log(null, NotifySeverity.Warning, false, msg, args);
        }

        /// <summary>
        /// Log the specified msg and args.
        /// </summary>
        /// <param name="msg">Message.</param>
        /// <param name="args">Arguments.</param>
        public void Error(UnityEngine.Object source, string msg, params object[] args)
        {
            // Only Error captures a stack trace. It comes from System.Environment.StackTrace, so
            // it includes the logging frames themselves.
            Log(source, NotifySeverity.Error, true, msg, args);
        }

        /// <summary>
        /// Log the specified msg and args.
        /// </summary>
        /// <param name="msg">Message.</param>
        /// <param name="args">Arguments.</param>
        public void Error(string msg, params object[] args)
        {
            Log(null, NotifySeverity.Error, true, msg, args);
        }

        /// <summary>
		/// Log the specified msg and args.
		/// </summary>
		/// <param name="severity">Severity.</param>
		/// <param name="generateTrace">If set to <c>true</c> generate trace.</param>
		/// <param name="msg">Message.</param>
		/// <param name="args">Arguments.</param>
		private void Log(UnityEngine.Object source, NotifySeverity severity, bool generateTrace, string rawMessage, params object[] args)
		{
            // Filtering runs before any formatting, so rejected messages cost no string work. The
            // check also rejects severities with no registered processor.
            if (!NotifyManager.IsLogAllowed(severity, _keyName))
            {
                return;
            }

            // Format the log message.

            string formattedMessage = 
                (args == null || args.Length < 1) ? rawMessage : string.Format(rawMessage, args);

            // Format the message with the context.

            string msg = string.Format("[{0}]: {1}", _keyName, formattedMessage);

            // Get the trace if necessary.

            string traceMsg = generateTrace ? System.Environment.StackTrace : string.Empty;

            // Log to the appropriate loggers
			
			System.Collections.Generic.List<NotifyProcessor> loggers = NotifyManager.GetProcessors(severity);

					
            // Every processor for this severity gets the same text. For example, key "Net", msg
            // "x={0}" and arg 5 give "[Net]: x=5". With no args the raw message is used, so braces
            // in it need no escaping.
            for (int i = 0; i < loggers.Count; ++i)
            {
                loggers [i].Log(source, severity, msg, traceMsg);
            }
		}


	}
}
