/*
 * Declares the two notification extension points: a formatter that turns severity, message and
 * trace into one string, and a logger that emits a message tied to a Unity object.
 */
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
}
#endregion
