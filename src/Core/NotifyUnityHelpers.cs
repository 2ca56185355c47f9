namespace RENNOTIA.Core 
{
	using UnityEngine;
	
	/// <summary>
	/// Notify unity defaults.
	/// </summary>
	public static class NotifyUnityDefaults
	{
		public static void DefaultUnitySetup()
		{
            // Clearing first means calling this again does not duplicate processors. It also
            // discards any custom loggers added since.
            NotifyManager.ClearProcessors();

			// Setup formatter

			NotifyManager.AddLogFormatter("Standard", new RawFormat());

			// Trace and Debug log to unity's standard log.
			
			UnityLogOutput lo = new UnityLogOutput();
			// Trace and Debug share one output instance that writes through Debug.Log.
			NotifyManager.AddLogger("Standard", NotifySeverity.Trace, lo);
			NotifyManager.AddLogger("Standard", NotifySeverity.Debug, lo);
			
			// Warning log to warning log.
			
            NotifyManager.AddLogger("Standard", NotifySeverity.Warning, new UnityWarningOutput());
			
			// Error log to error log.
			
            NotifyManager.AddLogger("Standard", NotifySeverity.Error, new UnityErrorOutput());
		}
    }
	
	/// <summary>
	/// Logs to Unity's standard debug log
	/// </summary>
	public class UnityLogOutput : INotifyLogger 
	{
		public void Log(Object source, string msg) 
		{ 
			Debug.Log(msg, source); 
		}
	}
	
	/// <summary>
	/// Logs to Unity's standard warning log.
	/// </summary>
	public class UnityWarningOutput : INotifyLogger 
	{
		public void Log(Object source, string msg) 
		{ 
			Debug.LogWarning(msg, source); 
		}
	}
	
	/// <summary>
	/// Logs to Unity's standard error log.
	/// </summary>
	public class UnityErrorOutput : INotifyLogger
	{
		public void Log (Object source, string msg) 
		{ 
			Debug.LogError(msg, source); 
		}
	}
}
