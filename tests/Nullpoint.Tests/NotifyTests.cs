/*
 * Checks the Notify logging filter: a global minimum severity, overrides keyed by class name,
 * settings from a resource asset or PlayerPrefs, and an on-screen window that raises levels a step
 * at a time. Each test resets Notify to the Unity defaults with Debug as the minimum and attaches
 * a logger to every severity. Every message that passes the filter therefore lands in one list of
 * formatted lines. The collection defined here turns off parallel runs for every test class that
 * names it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Nullpoint.Start;
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Log;
using UnityEngine;
using Xunit;

namespace Nullpoint.Tests
{
    /// <summary>
    /// Tests that change the engine's or the game's static state (the Notify settings,
    /// PlayerPrefs, Application.persistentDataPath) run alone, not beside other tests.
    /// </summary>
    [CollectionDefinition("Global state", DisableParallelization = true)]
    public class GlobalStateCollection { }

    /// <summary>
    /// Uses the collection above, so no other test class changes Notify or the data path while
    /// these run.
    /// </summary>
    [Collection("Global state")]
    public class NotifyTests : IDisposable
    {
        /// <summary>
        /// Keeps only the message text; the source object is ignored.
        /// </summary>
        class CaptureLogger : INotifyLogger
        {
            public readonly List<string> Lines = new List<string>();
            public void Log(UnityEngine.Object source, string msg) { Lines.Add(msg); }
        }

        readonly CaptureLogger _log = new CaptureLogger();
        /// <summary>
        /// A fresh GUID makes each test's data folder unique; Dispose deletes it.
        /// </summary>
        readonly string _dataPath = Path.Combine(Path.GetTempPath(), "nullpoint-notify-" + Guid.NewGuid().ToString("N"));

        public NotifyTests()
        {
            // Resets before adding loggers, so settings left by earlier code cannot filter out
            // this test's messages.
            Reset();
            foreach (NotifySeverity severity in Enum.GetValues(typeof(NotifySeverity)))
            {
                NotifyManager.AddLogger(severity, _log);
            }
        }

        public void Dispose()
        {
            Reset();
            // Clears the data path this class may have pointed at its temporary folder.
            Application.persistentDataPath = null;
            if (Directory.Exists(_dataPath)) Directory.Delete(_dataPath, true);
        }

        /// <summary>
        /// Shared by the constructor, Dispose and the PlayerPrefs test, which needs in-memory
        /// settings wiped before reloading.
        /// </summary>
        static void Reset()
        {
            NotifyUnityDefaults.DefaultUnitySetup();
            NotifyManager.ClearMinimumOverrides();
            NotifyManager.MinimumSeverity = NotifySeverity.Debug;
        }

        [Fact]
        public void MessagesBelowTheMinimumSeverityAreDroppedAndTheRestFormatted()
        {
            NotifyManager.MinimumSeverity = NotifySeverity.Warning;
            Notify net = NotifyManager.GetInstance("Net");

            net.Debug("dropped");
            net.Warning("x={0}", 5);
            // Without arguments the text is not a format string, so braces stay as written.
            net.Warning("{raw}");
            net.Error("failed");

            // Of four messages, only the Debug one falls below Warning.
            Assert.Equal(3, _log.Lines.Count);
            Assert.Equal("[Net]: x=5", _log.Lines[0]);
            Assert.Equal("[Net]: {raw}", _log.Lines[1]);
            // Errors carry the stack trace on the lines after the message.
            Assert.StartsWith("[Net]: failed" + System.Environment.NewLine, _log.Lines[2]);
        }

        [Fact]
        public void OverrideReplacesTheGlobalMinimumInEitherDirection()
        {
            NotifyManager.MinimumSeverity = NotifySeverity.Warning;
            // The generic form keys the override by the type's full name, as the logged prefix
            // "[Nullpoint.Tests.NotifyTests]" below shows.
            NotifyManager.SetMinimumSeverity<NotifyTests>(NotifySeverity.Trace);
            // An override can also be stricter than the global level: "Strict" drops a Warning
            // that the global minimum would pass.
            NotifyManager.SetMinimumSeverity("Strict", NotifySeverity.Error);

            NotifyManager.GetInstance<NotifyTests>().Trace("loose trace");
            NotifyManager.GetInstance("Strict").Warning("strict warning");
            // Plain has no override, so the global Warning minimum drops its Debug line.
            NotifyManager.GetInstance("Plain").Debug("plain debug");
            NotifyManager.GetInstance("Plain").Warning("plain warning");

            Assert.Equal(new[] { "[Nullpoint.Tests.NotifyTests]: loose trace", "[Plain]: plain warning" }, _log.Lines);
        }

        [Fact]
        public void ResourceSettingsSetTheMinimumAndKeepOverridesTheyDoNotList()
        {
            NotifyManager.MinimumSeverity = NotifySeverity.Error;
            NotifyManager.SetMinimumSeverity("Net", NotifySeverity.Error);

            // src/Resources/NotifySettings.json, the asset InitializeGameState loads.
            NotifyManager.InitFromResources();
            // The resource settings lower the global minimum to Debug, so this line is logged.
            NotifyManager.GetInstance("Game").Debug("game debug");
            // The Error override on Net survives loading, so its Warning is still dropped.
            NotifyManager.GetInstance("Net").Warning("net warning");

            Assert.Equal(NotifySeverity.Debug, NotifyManager.MinimumSeverity);
            Assert.Equal(new[] { "[Game]: game debug" }, _log.Lines);
        }

        [Fact]
        public void TheNotifyWindowsButtonsRaiseAClassAndTheGlobalLevelOneStepAndXClosesIt()
        {
            Notify net = NotifyManager.GetInstance("Net");
            NotifyManager.SetMinimumSeverity("Net", NotifySeverity.Trace);

            // The command opens the window; its buttons "Net: Trace" and "Global: Debug (1 Overrides)" each raise a level a step.
            NotifyMenu.Toggle();
            // Buttons are found by the start of their label, so "Net:" picks the class row.
            Program.Event("click gui Net:");
            Program.Event("click gui Global:");
            Program.Event("click gui x");
            // Net is now at Debug, so a Trace message is dropped.
            net.Trace("dropped");

            Assert.Equal(NotifySeverity.Debug, NotifyManager.MinimumSeverityOverrides["Net"]);
            // The global level starts at Debug after Reset, and one step of its button brings it
            // to Warning.
            Assert.Equal(NotifySeverity.Warning, NotifyManager.MinimumSeverity);
            Assert.Empty(_log.Lines);
            // The x button destroys the window's object, not just hiding it.
            Assert.Null(GameObject.Find("_NotifySettings"));
        }

        [Fact]
        public void SettingsPersistedToPlayerPrefsComeBackAndClearedOnesFallBackToDebug()
        {
            // Points the engine's data path at this test's own folder, which Dispose deletes.
            Application.persistentDataPath = _dataPath;
            NotifyManager.MinimumSeverity = NotifySeverity.Warning;
            NotifyManager.SetMinimumSeverity("A.Foo", NotifySeverity.Trace);
            NotifyManager.SetMinimumSeverity("Net", NotifySeverity.Error);
            NotifyManager.PersistSettingsPlayerPrefs();

            // Wipes the in-memory settings, so what follows can only come from PlayerPrefs.
            Reset();
            NotifyManager.InitFromPlayerPrefs();

            Assert.Equal(NotifySeverity.Warning, NotifyManager.MinimumSeverity);
            Assert.Equal(new Dictionary<string, NotifySeverity> { { "A.Foo", NotifySeverity.Trace }, { "Net", NotifySeverity.Error } },
                NotifyManager.MinimumSeverityOverrides);

            NotifyManager.ClearSettingsPlayerPrefs();
            NotifyManager.MinimumSeverity = NotifySeverity.Error;
            // With the stored settings cleared, loading falls back to Debug and ignores the Error
            // set just before.
            NotifyManager.InitFromPlayerPrefs();

            Assert.Equal(NotifySeverity.Debug, NotifyManager.MinimumSeverity);
        }
    }
}
