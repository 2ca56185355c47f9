#region INCLUDES
using System;
using System.Diagnostics;

using UnityDebug = UnityEngine.Debug;
using UnityObject = UnityEngine.Object;
using CompilerServices = System.Runtime.CompilerServices;
#endregion

#region NAMESPACE
namespace RENNOTIA.Core
{
    public interface INotifyFormatter
    {
        string Format(NotifySeverity severity, string msg, string trace);
    }

    public interface INotifyLogger
    {
        void Log(UnityObject source, string msg);
    }

    /// <summary>
    /// Declared from least to most severe, so Trace is 0 and Error is 3. Keep this order if
    /// severities are compared numerically.
    /// </summary>
    public enum NotifySeverity
    {
        Trace,
        Debug,
        Warning,
        Error
    }
}
#endregion
