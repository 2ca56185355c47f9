/*
 * Declares a delegate that takes a LogEventArgs and returns nothing, for application log events.
 */
using RENNOTIA.DebugConsole;
using System.Diagnostics;
using SystemDiagnosticsDebug = System.Diagnostics.Debug;
using UnityEngineDebug = UnityEngine.Debug;

namespace RENNOTIA.GameDebug
{
    public delegate void ApplicationLogEventHandler(LogEventArgs args);
}
