/*
 * Forwards log messages to the ConsoleController on the same object. It registers with
 * LogCallbackManager while enabled, maps each message's LogType to a verbosity and writes the
 * messages whose verbosity reaches the configured threshold.
 */
using RENNOTIA.GameDebug;
using UnityEngine;

namespace RENNOTIA.DebugConsole
{
    /// <summary>
    /// Writes the application's log messages at or above the verbosity to the console on this
    /// object.
    /// </summary>
    [RequireComponent(typeof(ConsoleController))]
    public class ApplicationLogListener : MonoBehaviour
    {
        [SerializeField] UnityLogVerbosity _verbosity = UnityLogVerbosity.Warning;

        ConsoleController _controller;

        void Awake()
        {
            _controller = GetComponent<ConsoleController>();
        }

        void OnEnable()
        {
            // Adding here and removing in OnDisable stops a disabled listener from writing to the
            // console.
            LogCallbackManager.AddMessageLoggedHandler(OnMessageLogged);
        }

        void OnDisable()
        {
            LogCallbackManager.RemoveMessageLoggedHandler(OnMessageLogged);
        }

        void OnMessageLogged(LogEventArgs args)
        {
            // Log maps to Debug and Warning to Warning; every other type, Assert and Exception
            // included, counts as Error.
            UnityLogVerbosity verbosity = args.Type == LogType.Log ? UnityLogVerbosity.Debug
                : args.Type == LogType.Warning ? UnityLogVerbosity.Warning : UnityLogVerbosity.Error;
            if (verbosity >= _verbosity)
            {
                // For example, "[Warning] Low memory".
                _controller.WriteLine(string.Format("[{0}] {1}", args.Type, args.Condition));
            }
        }
    }
}
