namespace RENNOTIA.Core
{
    using System;
	using System.Collections.Generic;
    using UnityEngine;


    /// <summary>
    /// Controls logging throughout the game. Create an instance of a Notify class from this class to send log messages.
    /// </summary>
	public static class NotifyManager
	{
        /// <summary>
        /// Gets or sets the minimum severity filter. Only log messages that have a severity >= this value
        /// will be logged.
        /// </summary>
        /// <value>The minimum severity.</value>
        public static NotifySeverity MinimumSeverity
        { 
			// Applies only to names without an override. It defaults to Debug, so Trace messages
			// are dropped until this is lowered.
			get; 
			set; 
		}

        /// <summary>
        /// Gets default formatter used to specify how written log messages are formatted.
        /// </summary>
        /// <value></value>
        static INotifyFormatter DefaultFormatter
        { 
			get; 
			set; 
		}

        /// <summary>
        /// Gets the minimum log severities for individual logs.
        /// </summary>
        /// <value>The minimum severity overrides.</value>
        public static Dictionary<string, NotifySeverity> MinimumSeverityOverrides
        { 
			// Returns a copy, so editing it does not change filtering. Use SetMinimumSeverity
			// instead.
			get { return new Dictionary<string, NotifySeverity>(SeverityOverrides); } 
		}

        /// <summary>
        /// Gets an enumeration of all known Notify instance names.
        /// </summary>
        /// <value></value>
		public static IEnumerable<string> InstanceNames
        { 
			// This is the live key collection. Creating a new instance through GetInstance while
			// enumerating invalidates the enumerator.
			get { return NotifyCache.Keys; } 
		}

        /// <summary>
        /// Gets an enumeration of all formatters that this class knows about.
        /// </summary>
        /// <value></value>
		public static IEnumerable<string> FormatterNames
        { 
			get { return Formatters.Keys; } 
		}

		/// <summary>
		/// Order matters. The dictionaries and DefaultFormatter must exist before
		/// DefaultUnitySetup, which calls ClearProcessors, AddLogFormatter and AddLogger against
		/// them.
		/// </summary>
		static NotifyManager()
        {
            DefaultFormatter = new RawFormat();
            MinimumSeverity = NotifySeverity.Debug;
            SeverityOverrides = new Dictionary<string, NotifySeverity>();
            NotifyCache = new Dictionary<string, Notify>();
            Formatters = new Dictionary<string, INotifyFormatter>();
            LoggerMap = new Dictionary<NotifySeverity, List<NotifyProcessor>>();
			// Registers processors for all four severities, so logging works without any explicit
			// setup.
			NotifyUnityDefaults.DefaultUnitySetup();
        }

        #region Save/Load from player prefs

        static string MinSeverityPref
        {
            // These are the stored PlayerPrefs key names. Renaming them leaves previously saved
            // settings unread.
            get { return "NOTIFY_MinSeverity"; }
        }

        static string SeverityOverridePref
        {
            get { return "NOTIFY_SeverityOverrides"; }
        }

        #endregion

        /// <summary>
        /// Gets the instance of a particular notify. Logging targets for the same instance name must be in the
        /// same access thread.
        /// </summary>
        /// <returns>The instance.</returns>
        /// <param name="notifyName">Notify name.</param>
        public static Notify GetInstance(string notifyName)
        {
            Notify n;
            // One Notify per name: later calls with the same name return the cached instance.
            if (!NotifyCache.TryGetValue(notifyName, out n))
                NotifyCache[notifyName] = n = new Notify(notifyName);
            return n;
        }

        /// <summary>
        /// Gets the instance from a type notify.
        /// </summary>
        /// <returns>The instance from type notify.</returns>
        /// <param name="type">Type.</param>
        public static Notify GetInstance(Type type)
        {
            // Uses FullName, so typeof(Foo) in namespace A gives "A.Foo". SetMinimumSeverity(Type)
            // uses the same name, so its overrides match.
            return GetInstance(type.FullName);
        }

        /// <summary>
        /// Gets the instance of a particular notify. Logging targets for the same instance name must be in the
        /// same access thread.
        /// </summary>
        /// <returns>The instance.</returns>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public static Notify GetInstance<T>()
        { 
			return GetInstance(typeof(T));
		}

        /// <summary>
        /// Initializes the NotifyManager from the supplied local settings. This will override any previous
        /// settings.
        /// </summary>
        /// <param name="settings">Settings.</param>
        public static void InitFromLocalSettings(NotifySettings settings)
        {
            // Overrides from the settings are merged in. Entries for names not listed stay in
            // effect, and listed names replace earlier values.
            MinimumSeverity = settings.GlobalMinimumSeverity;
            if (settings.InstanceSettings != null)
            {
                foreach (NotifyOverrideData sev in settings.InstanceSettings)
                {
                    SetMinimumSeverity(sev.NotifyName, sev.MinimumSeverity);
                }
            }
        }

        /// <summary>
        /// Initializes the NotifyManager from the configuration stored in Unity's player preferences.
        /// </summary>
        public static void InitFromPlayerPrefs()
        {
            // Falls back to Debug when the key is absent, matching the static constructor's
            // default.
            int minSeverityValue = PlayerPrefs.GetInt(MinSeverityPref, (int)NotifySeverity.Debug);
            MinimumSeverity = (NotifySeverity)minSeverityValue;
            string locals = PlayerPrefs.GetString (SeverityOverridePref, string.Empty);
            // Like InitFromLocalSettings, this merges into the existing overrides rather than
            // replacing them.
            DecodeOverridePref(locals);
        }

        /// <summary>
        /// Initializes the NotifyManager from local settings stored in a resource. This will override any previous
        /// settings.
        /// </summary>
        /// <param name="path">Path.</param>
		public static void InitFromResources(string path = "NotifySettings")
		{
			// Resources.Load returns null when no asset exists at the path, and
			// InitFromLocalSettings then throws on the null settings.
			NotifySettings ns = Resources.Load<NotifySettings>(path);
			InitFromLocalSettings(ns);
		}

        /// <summary>
        /// Deletes the settings from the player preferences.
        /// </summary>
        public static void ClearSettingsPlayerPrefs()
        {
            // Only the stored keys are removed. The settings currently in memory are unchanged.
            PlayerPrefs.DeleteKey(MinSeverityPref);
            PlayerPrefs.DeleteKey(SeverityOverridePref);
        }

        /// <summary>
        /// Persists the current settings to the player preferences.
        /// </summary>
        public static void PersistSettingsPlayerPrefs()
        {
            PlayerPrefs.SetInt(MinSeverityPref, (int)MinimumSeverity);
            PlayerPrefs.SetString(SeverityOverridePref, GetOverridesEncoded());
        }

        static string GetOverridesEncoded()
        {
            List<string> list = new List<string>();
            foreach (KeyValuePair<string, NotifySeverity> pair in SeverityOverrides)
            {
                // Encoded as name|severityInt pairs joined by commas, for example "A.Foo|2,Net|3".
                // Names must not contain ',' or '|' or they will not decode back.
                list.Add(pair.Key + "|" + ((int)pair.Value));
            }

            return string.Join(",", list.ToArray());
        }

        static void DecodeOverridePref(string pref)
        {
            // A missing or empty pref leaves the current overrides untouched.
            if (string.IsNullOrEmpty(pref))
                return;

            string[] items = pref.Split(new char[] { ',' } );
            for (int i = 0; i < items.Length; ++i)
            {
                string[] lmKeyVal = items[i].Split(new char[] { '|' } );
                string logName = lmKeyVal[0];
                // An entry without '|' or with a non-numeric value throws here. Entries before it
                // are already applied and the rest are skipped.
                NotifySeverity minValue = (NotifySeverity)int.Parse(lmKeyVal[1]);

                SetMinimumSeverity(logName, minValue);
            }

        }

        /// <summary>
        /// Checks to see if a specific logger is allowed to log a message based on severity.
        /// </summary>
        /// <returns><c>true</c> if this instance is valid severity the specified severity logName; otherwise, <c>false</c>.</returns>
        /// <param name="severity">Severity.</param>
        /// <param name="logName">Log name.</param>
        public static bool IsLogAllowed(NotifySeverity severity, string logName)
        {
			// Check to see if this logger has overrides

            bool allowed = false;

            // An override replaces the global minimum in either direction. With a global Warning
            // and an override of Trace, that name logs Trace.
            if (SeverityOverrides.ContainsKey(logName))
            {
                if (severity >= SeverityOverrides[logName])
                {
                    allowed = true;
                }
            }
            else
            {
                if (severity >= MinimumSeverity)
                {
                    allowed = true;
                }
            }

            // Passing the severity filter is not enough: at least one processor must be registered
            // for the severity.
            return allowed && HasProcessors(severity);
        }		
		
		/// <summary>
		/// Tries to parse a MinimumSeverity value.
		/// </summary>
		/// <param name="severityStr">Severity string.</param>
		public static NotifySeverity TryParseSeverity(string severityStr)
		{
            // Throws ArgumentException on unrecognized text instead of returning a fallback.
            // Matching ignores case, so "warning" parses. Numeric strings such as "7" also parse,
            // even without a matching member.
            return (NotifySeverity)Enum.Parse(typeof(NotifySeverity), severityStr, true);
		}
		
		/// <summary>
		/// Determines whether the supplied string can be parsed to a MinimumSeverity value.
		/// </summary>
		/// <returns><c>true</c> if this instance is valid severity the specified severityStr; otherwise, <c>false</c>.</returns>
		/// <param name="severityStr">Severity string.</param>
		public static bool IsValidSeverity(string severityStr)
		{
			// Any string that TryParseSeverity accepts counts as valid, including numeric strings.
			try
			{
				TryParseSeverity(severityStr);
				return true;
			}
			catch
			{
				return false;
			}
		}

        /// <summary>
        /// Sets the minimum allowed severity of a given instance. Override the global minimum severity.
        /// </summary>
        /// <param name="notifyName">Notify name.</param>
        /// <param name="severity">Severity.</param>
		public static void SetMinimumSeverity(string notifyName, NotifySeverity severity)
		{
            // Replaces any earlier value for the same name.
            SeverityOverrides[notifyName] = severity;
		}

        /// <summary>
        /// Sets the minimum allowed severity of a given instance. Override the global minimum severity.
        /// </summary>
        /// <param name="notifyType">The type to use as the instance name</param>
        /// <param name="severity">Severity.</param>
        public static void SetMinimumSeverity(Type notifyType, NotifySeverity severity)
        {
            SetMinimumSeverity(notifyType.FullName, severity);
        }

        /// <summary>
        /// Sets the minimum severtity for all instances created from the type T.
        /// </summary>
        /// <param name="severity">Severity.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public static void SetMinimumSeverity<T>(NotifySeverity severity)
        {
            SetMinimumSeverity(typeof(T), severity);
        }
        
		/// <summary>
		/// Adds the supplied INotifyFormatter using the supplied name.
		/// </summary>
        /// <param name="name">Name of the formatter.</param>
		/// <param name="formatter">Formatter.</param>
		public static void AddLogFormatter(string name, INotifyFormatter formatter)
		{
            // A later formatter with the same name replaces this one, but processors already
            // created keep the formatter they resolved when added.
            Formatters[name] = formatter;
        }

        /// <summary>
        /// Adds an INotifyLogger for log messages of a specific severity.
        /// </summary>
        /// <param name="formatter"></param>
        /// <param name="severity"></param>
        /// <param name="logger"></param>
        public static void AddLogger(string formatter, NotifySeverity severity, INotifyLogger logger)
        {
            List<NotifyProcessor> log;
            if (!LoggerMap.TryGetValue(severity, out log))
            {
                LoggerMap[severity] = new List<NotifyProcessor>();
                log = LoggerMap[severity];
            }

            // The formatter is resolved now. An unknown or empty name falls back to
            // DefaultFormatter without error. Adding the same logger twice makes it receive every
            // message twice.
            log.Add(new NotifyProcessor
                    {
                        Formatter = GetFormatter(formatter),
                        Logger = logger
                    }
                    );
        }

        /// <summary>
        /// Adds an INotifyLogger for log messages of a specific severity.
        /// </summary>
        /// <param name="severity"></param>
        /// <param name="logger"></param>
        public static void AddLogger(NotifySeverity severity, INotifyLogger logger)
        {
            // The empty name always resolves to DefaultFormatter.
            AddLogger(string.Empty, severity, logger);
        }

        /// <summary>
        /// Gets the targets for a given Severity.
        /// </summary>
        /// <returns>The targets.</returns>
        /// <param name="severity">Severity.</param>
        public static List<NotifyProcessor> GetProcessors(NotifySeverity severity)
        {
            List<NotifyProcessor> list;
            
            // For an unregistered severity a fresh list is returned and not stored, so adding to
            // it registers nothing. Otherwise the live list is returned.
            if (!LoggerMap.TryGetValue(severity, out list))
                list = new List<NotifyProcessor>();

            return list;
        }

        /// <summary>
        /// Clears any logging targets.
        /// </summary>
        public static void ClearProcessors()
        {
            // Afterwards nothing is logged until loggers are added again, since IsLogAllowed
            // requires a processor.
            LoggerMap.Clear();
        }

        /// <summary>
        /// Clears the Notify cache
        /// </summary>
        public static void ClearNotifyCache()
        {
            // Instances already handed out keep working. Later GetInstance calls create new ones.
            NotifyCache.Clear();
        }

        /// <summary>
        /// Clears the minimum log level overrides for individual logs.
        /// </summary>
        public static void ClearMinimumOverrides()
        {
            // Every name falls back to MinimumSeverity.
            SeverityOverrides.Clear();
        }

        /// <summary>
        /// Gets an formatter.
        /// </summary>
        /// <returns>The formatter.</returns>
        /// <param name="name">Name.</param>
        static INotifyFormatter GetFormatter(string name)
        {
            // Gets the default output formatter when not set.

            if (string.IsNullOrEmpty(name)) return DefaultFormatter;

            // Gets a known formatter

            INotifyFormatter formatter;

            if (Formatters.TryGetValue(name, out formatter))
            {
                return formatter;
            }

            // Return the default value.

            return DefaultFormatter;
        }

        #region Private Methods

        static bool HasProcessors(NotifySeverity severity)
        {
            return NotifyManager.GetProcessors(severity).Count > 0;
        }
	
        #endregion Private Methods

        #region Private Fields

        /// <summary>
        /// Holds the known logger names and their associated Notify class.
        /// </summary>
        static readonly Dictionary<string, Notify> NotifyCache;
		
		/// <summary>
		/// Holds any Notify instances that have a severity level override.
		/// </summary>
		static readonly Dictionary<string, NotifySeverity> SeverityOverrides;
		
		
		/// <summary>
		/// Holds any known output formatters. The key is the name of the formatter.
		/// </summary>
		static readonly Dictionary<string, INotifyFormatter> Formatters;
		
		/// <summary>
		/// Holds all of the loggers for each NotifySeverity.
		/// </summary>
		static readonly Dictionary<NotifySeverity, List<NotifyProcessor>> LoggerMap;
        #endregion
    }
}
