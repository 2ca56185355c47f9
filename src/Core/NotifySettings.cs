namespace RENNOTIA.Core
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	
	/// <summary>
	/// Configures logging at Runtime. This needs to run before anything actually logs something. A
	/// good place might be the Awake method of a startup scene, or even in a compiled version of
	/// the software, a static method triggered at startup.
	/// </summary>
	public class NotifySettings : ScriptableObject
	{
		/// <summary>
		/// The minimum severity allowed for all log files unless overridden in the list instance settings.
		/// </summary>
		public NotifySeverity GlobalMinimumSeverity = NotifySeverity.Debug;
		
		/// <summary>
		/// Holds individual log file settings that may be different than the default minimum
		/// severity.
		/// </summary>
		public List<NotifyOverrideData> InstanceSettings = new List<NotifyOverrideData>();		
	}
	
	/// <summary>
	/// Notify override data.
	/// </summary>
	[Serializable]
	public class NotifyOverrideData
	{
		/// <summary>
		/// Must equal the Notify key. For type-based instances that is Type.FullName, for example
		/// "A.Foo".
		/// </summary>
		public string NotifyName;
		/// <summary>
		/// Severities are compared with &gt;= using enum order Trace &lt; Debug &lt; Warning &lt;
		/// Error, and are stored in PlayerPrefs as ints. Reordering or inserting members changes
		/// both filtering and the meaning of saved values.
		/// </summary>
		public NotifySeverity MinimumSeverity;
	}

	/// <summary>
	/// Log severity.
	/// </summary>
	public enum NotifySeverity
	{
        /// <summary>
        /// Gets sent when a trace is invoked for a Notify instance. These are only enabled when the DEBUG directive is defined.
        /// </summary>
        Trace,

        /// <summary>
        /// Gets sent when a Debug is invoked for a Notify instance. These are only enabled when the DEBUG directive is defined.
        /// </summary>
        Debug,

        /// <summary>
        /// Gets sent when a Warning is invoked for a Notify instance.
        /// </summary>
        Warning,

        /// <summary>
        /// Gets sent when an Error is invoked for a Notify instance.
        /// </summary>
        Error
	}
}
