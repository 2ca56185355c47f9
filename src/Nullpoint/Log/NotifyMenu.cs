/*
 * Provides an in-game debug window for changing logging severity thresholds, both globally and per
 * logger name. Toggle, exposed as a console command, creates or destroys a named GameObject
 * carrying this component. Awake then attaches a GUIWindow registered with NotifyMenuWindow and
 * Toggle, and builds the severity cycle and label tables. Each button press advances a threshold
 * one step through Trace, Debug, Warning, Error and back to Trace, and writes the result into
 * NotifyManager.
 */
using System;
using System.Collections.Generic;
using RENNOTIA.Core;
using RENNOTIA.Core.OnGUI;
using RENNOTIA.DebugConsole;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Log
{
    public class NotifyMenu : MonoBehaviour
    {
        /// <summary>
        /// Toggle looks the menu up by this name, which is what lets a second call close the window
        /// the first call opened.
        /// </summary>
        const string GO_NAME = "_NotifySettings";

        GUIWindow guiWindow;

        /// <summary>
        /// Static tables rebuilt in each Awake; nextMsgTypes maps every severity to the next one in
        /// the cycle.
        /// </summary>
        static Dictionary<NotifySeverity, NotifySeverity> nextMsgTypes;
        static Dictionary<NotifySeverity, String> msgTypeToString;

        Vector2 masterScroll;

        private bool ErrorDetected { get; set; }
        private bool IsReady { get; set; }

        /// <summary>
        /// Initial size is half the screen width by two thirds of its height, using integer
        /// division: at 1920x1080 this gives 960 by 720.
        /// </summary>
        Rect masterRect = new Rect(10, 10, Screen.width / 2, Screen.height / 3 * 2);
        static List<string> severityList = new List<string>();

        [CommandDescription("Displays a debug UI that allows developers to modify the notify levels.")]
        public static void Toggle()
        {
            GameObject go = GameObject.Find(GO_NAME);
            if (go != null)
            {
                // Destroying the object removes the menu together with its GUIWindow.
                Destroy(go);
            }
            else
            {
                GameObject settings = new GameObject(GO_NAME);
                settings.AddComponent<NotifyMenu>();
            }
        }

        private void Awake()
        {
            guiWindow = gameObject.AddComponent<GUIWindow>();
            guiWindow.Init("NOTIFY SETTINGS", masterRect, NotifyMenuWindow, null, Toggle);
            nextMsgTypes = new Dictionary<NotifySeverity, NotifySeverity>();
            nextMsgTypes.Add(NotifySeverity.Trace, NotifySeverity.Debug);
            nextMsgTypes.Add(NotifySeverity.Debug, NotifySeverity.Warning);
            nextMsgTypes.Add(NotifySeverity.Warning, NotifySeverity.Error);
            nextMsgTypes.Add(NotifySeverity.Error, NotifySeverity.Trace);

            msgTypeToString = new Dictionary<NotifySeverity, string>();
            msgTypeToString.Add(NotifySeverity.Trace, "Trace");
            msgTypeToString.Add(NotifySeverity.Debug, "Debug");
            msgTypeToString.Add(NotifySeverity.Warning, "Warning");
            msgTypeToString.Add(NotifySeverity.Error, "Error");

            // Logger names are copied from NotifyManager.InstanceNames only here and then sorted,
            // so loggers registered after the menu opens get no button until it is reopened.
            severityList = new List<string>();
            foreach (string className in NotifyManager.InstanceNames)
            {
                severityList.Add(className);
            }
            severityList.Sort();
        }

        void NotifyMenuWindow(bool expanded, Rect innerRect)
        {
            if (expanded)
            {
                // Add a gap between the popups and the TopBar
                GUILayout.BeginVertical();
                GUILayout.Space(OnGUIUtils.BUTTON_HEIGHT/2);
                GUILayout.EndVertical();

                // Group of Buttons affecting all loggers
                GUILayout.BeginVertical();
                GUILayout.BeginHorizontal();
                if (GUILayout.Button("Save to Prefs"))
                {
                    NotifyManager.PersistSettingsPlayerPrefs();
                }
                GUILayout.Space(5);
                if (GUILayout.Button("Clear Prefs"))
                {
                    NotifyManager.ClearSettingsPlayerPrefs();
                }
                GUILayout.Space(5);
                if (GUILayout.Button("Load from Prefs"))
                {
                    NotifyManager.InitFromPlayerPrefs();
                }
                GUILayout.EndHorizontal();

                GUILayout.Space(OnGUIUtils.BUTTON_HEIGHT/2);

                // The label shows the global minimum and the number of per-name overrides; a click
                // advances only the global value, so Warning becomes Error and Error wraps to
                // Trace.
                if (GUILayout.Button("Global: " + msgTypeToString[NotifyManager.MinimumSeverity] + " (" + NotifyManager.MinimumSeverityOverrides.Count + " Overrides)"))
                {
                    NotifySeverity msgType = NotifyManager.MinimumSeverity;
                    NotifyManager.MinimumSeverity = nextMsgTypes[msgType];
                }
                GUILayout.EndVertical();
                masterScroll = GUILayout.BeginScrollView(masterScroll, GUI.skin.box);
                foreach (string className in severityList)
                {
                    if (GUILayout.Button(className + ": " + CurrentToggleButtonState(className)))
                    {
                        ToggleButtonState(className);
                    }
                }
                GUILayout.EndScrollView();
            }
            // Runs whether or not the window is expanded, so it stays draggable while collapsed.
            GUI.DragWindow();
        }

        string CurrentToggleButtonState(string className)
        {
            // Names without an override show the global level.
            if (!NotifyManager.MinimumSeverityOverrides.ContainsKey(className))
            {
                return msgTypeToString[NotifyManager.MinimumSeverity];
            }
            NotifySeverity currentMsgType = NotifyManager.MinimumSeverityOverrides[className];
            return msgTypeToString[currentMsgType];
        }

        /// <summary>
        /// Advances from the effective level: with global Debug and no override, a click passes
        /// Warning to SetMinimumSeverity for that name.
        /// </summary>
        void ToggleButtonState(string className)
        {
            NotifySeverity currentMsgType;
            if (!NotifyManager.MinimumSeverityOverrides.ContainsKey(className))
            {
                currentMsgType = NotifyManager.MinimumSeverity;
            }
            else
            {
                currentMsgType = NotifyManager.MinimumSeverityOverrides[className];
            }
            NotifySeverity nextType = nextMsgTypes[currentMsgType];
            NotifyManager.SetMinimumSeverity(className, nextType);
        }
    }
}
