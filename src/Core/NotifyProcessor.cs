namespace RENNOTIA.Core
{
    using UnityEngine;

    /// <summary>
    /// Notify processor.
    /// </summary>
    public sealed class NotifyProcessor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RENNOTIA.Core.NotifyProcessor"/> class.
        /// </summary>
        public NotifyProcessor()
        {

        }

        /// <summary>
        /// Gets or sets the formatter.
        /// </summary>
        /// <value>The formatter.</value>
        public INotifyFormatter Formatter
        {
            // Must be set before Log is called, because Log uses it unconditionally.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the logger.
        /// </summary>
        /// <value>The logger.</value>
        public INotifyLogger Logger
        {
            // Must be set before Log is called, because Log uses it unconditionally.
            get;
            set;
        }

        /// <summary>
        /// Log the specified msg with the supplied severity, stackTrace.
        /// </summary>
        /// <param name="source">Source.</param>
        /// <param name="severity">Severity.</param>
        /// <param name="msg">Message.</param>
        /// <param name="stackTrace">Stack trace.</param>
        public void Log(Object source, NotifySeverity severity, string msg, string stackTrace)
        {
            // Formatter the message and log it.
            string logMsg = Formatter.Format(severity, msg, stackTrace);
            // Each processor formats the same message with its own formatter, then hands it to its
            // logger together with the source object.
            Logger.Log(source, logMsg);
        }
    }

    /// <summary>
    /// Implements INotifyFormatter and simply returns the Msg and Stack Trace string unaltered.
    /// /// </summary>
    public sealed class RawFormat : INotifyFormatter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RENNOTIA.Core.RawFormat"/> class.
        /// </summary>
        public RawFormat()
        {
        }

        /// <summary>
        /// Format the supplied msg and stack trace.
        /// </summary>
        /// <returns>The format.</returns>
        /// <param name="severity">Severity.</param>
        /// <param name="msg">Message.</param>
        /// <param name="trace">Trace.</param>
        public string Format(NotifySeverity severity, string msg, string trace)
        {
            // Severity is ignored. The trace goes on its own line after the message. A null or
            // empty trace, which Notify passes for every severity but Error, yields the message
            // alone.
            return string.IsNullOrEmpty(trace) ? msg : msg + System.Environment.NewLine + trace;
        }
    }
}
