/*
 * Builds the debug command bar and console at runtime as new game objects kept across scene loads,
 * each with a controller and default view components. Both builders first make sure there is a
 * current EventSystem so the UI can receive input. Callers can pass a parent transform and choose
 * whether keyboard and touch toggle components are attached.
 */
using Debug = UnityEngine.Debug;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Diagnostics;
using UnityEngine.UI;


namespace RENNOTIA.DebugConsole
{
    public static class VisualBuilder
    {
        public const string COMMANDBAR_OBJ_NAME = "CommandBar";


        public const string CONSOLE_OBJ_NAME = "Console";


        public static RENNOTIA.DebugConsole.CommandBarController CreateCommandBar(Transform parent = null, bool registerToggleHandlers = true)
        {
            // Runs before the command bar object is created, so an EventSystem is in place first.
            EnsureEventSystemExists();

            GameObject commandBarGameObject = new GameObject(COMMANDBAR_OBJ_NAME);
            UnityEngine.Object.DontDestroyOnLoad(commandBarGameObject);
            if (parent != null) {
                // Passing false keeps the object's local position, rotation and scale instead of
                // preserving its world placement.
                commandBarGameObject.transform.SetParent(parent, false);
            }

            RENNOTIA.DebugConsole.CommandBarController result = commandBarGameObject.AddComponent<RENNOTIA.DebugConsole.CommandBarController>();
            commandBarGameObject.AddComponent<RENNOTIA.DebugConsole.CommandBarViewDefault>();
            // With false, the object gets only the controller and view, and no keyboard or touch
            // toggle component.
            if (registerToggleHandlers) {
                commandBarGameObject.AddComponent<RENNOTIA.DebugConsole.ToggleHandlerKeyboard>();
                commandBarGameObject.AddComponent<RENNOTIA.DebugConsole.ToggleHandlerTouchInput>();
            }

            return result;
        }


        public static ConsoleController CreateConsole(Transform parent = null, bool registerToggleHandlers = true)
        {
            EnsureEventSystemExists();

            GameObject consoleGameObject = new GameObject(CONSOLE_OBJ_NAME);
            UnityEngine.Object.DontDestroyOnLoad(consoleGameObject);
            if (parent != null) {
                consoleGameObject.transform.SetParent(parent, false);
            }
            
            ConsoleController result = consoleGameObject.AddComponent<ConsoleController>();
            consoleGameObject.AddComponent<ConsoleViewDefault>();
            consoleGameObject.AddComponent<RENNOTIA.DebugConsole.ConsoleHistoryDefault>();
            if (registerToggleHandlers) {
                consoleGameObject.AddComponent<RENNOTIA.DebugConsole.ToggleHandlerKeyboard>();
                consoleGameObject.AddComponent<RENNOTIA.DebugConsole.ToggleHandlerTouchInput>();
            }

            // Only the console gets this listener; the command bar built above does not.
            consoleGameObject.AddComponent<RENNOTIA.DebugConsole.ApplicationLogListener>();
            return result;
        }


        /// <summary>
        /// Because of Conditional("DEBUG"), calls to this method are removed from code compiled
        /// without the DEBUG symbol, so those builds create no console. This is also why it returns
        /// nothing instead of the controller.
        /// </summary>
        [Conditional("DEBUG")]
        public static void CreateConsoleDebugOnly(Transform parent = null, bool registerToggleHandlers = true)
        {
            CreateConsole(parent, registerToggleHandlers);
        }


        private static void EnsureEventSystemExists()
        {
            // An existing current EventSystem is reused rather than duplicated.
            if (EventSystem.current != null) {
                return;
            }

            // The new EventSystem gets a standalone input module so pointer and keyboard input
            // reach the UI.
            GameObject eventSystemGameObject = new GameObject("EventSystem");
            eventSystemGameObject.AddComponent<UnityEngine.EventSystems.EventSystem>();
            eventSystemGameObject.AddComponent<UnityEngine.EventSystems.StandaloneInputModule>();
        }
    }
}
