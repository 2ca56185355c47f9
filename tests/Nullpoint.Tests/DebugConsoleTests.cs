/*
 * Each test runs with its own empty temporary folder as Application.persistentDataPath and a
 * freshly reset player loop, and Dispose resets the loop again, clears the path and deletes the
 * folder. OpenConsole adds a GameDebugManager, steps a frame and presses the back-quote key to
 * open the console. Commands reach it by typed keys, by clicks on command bar buttons through the
 * EventSystem, or directly through the static ConsoleController.Run with a callback that collects
 * output lines. The save test writes on a worker thread, so it steps frames until the file is
 * complete, then restarts the app to read it back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RENNOTIA.DebugConsole;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Serialization;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Nullpoint.Tests
{
    /// <summary>
    /// The debug console and command bar that a level's GameDebugManager brings up: the
    /// [CommandDescription] methods listed, typed and clicked.
    /// </summary>
    [Collection("Global state")]
    public class DebugConsoleTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives the Guid's 32 hex digits without hyphens, and xUnit builds a new
        /// instance per test, so no two tests share a save folder.
        /// </summary>
        readonly string _dataPath = Path.Combine(Path.GetTempPath(), "nullpoint-console-" + Guid.NewGuid().ToString("N"));

        public DebugConsoleTests()
        {
            PlayerLoop.Reset();
            Directory.CreateDirectory(_dataPath);
            // Set before any save code runs, so the save written by the command bar test lands
            // here, where it is later read as nullpt00.nps.
            Application.persistentDataPath = _dataPath;
        }

        public void Dispose()
        {
            PlayerLoop.Reset();
            Application.persistentDataPath = null;
            // Recursive, so the saves that tests write are removed along with the folder.
            Directory.Delete(_dataPath, true);
        }

        /// <summary>
        /// Brings up the console with the level's GameDebugManager and opens it with the ` key.
        /// </summary>
        static ConsoleController OpenConsole()
        {
            new GameObject("GameDebugManager").AddComponent<GameDebugManager>();
            // One frame lets the new GameDebugManager bring up the console before the key press.
            PlayerLoop.Step();
            Press(KeyCode.BackQuote);
            PlayerLoop.Step();
            return ConsoleController.current;
        }

        static void Press(KeyCode key)
        {
            // Down and up are both set before the next PlayerLoop.Step, so one frame sees the
            // whole press.
            Input.SetKey(key, true);
            Input.SetKey(key, false);
        }

        /// <summary>Types a line on the keyboard (lower-case letters, digits, spaces) and presses Return.</summary>
        static void TypeLine(string line)
        {
            foreach (char c in line)
            {
                // Unity's KeyCode values equal the character codes of lower-case letters, digits
                // and space, so the cast picks each key; "help" becomes H, E, L, P.
                Press((KeyCode)c);
            }
            Press(KeyCode.Return);
            PlayerLoop.Step();
        }

        [Fact]
        public void TypedHelpListsTheCommandsAndATypedCommandRunsOrIsReportedUnknown()
        {
            ConsoleController console = OpenConsole();

            TypeLine("help");
            Assert.Contains("Toggle - Displays a debug UI that allows developers to modify the notify levels.", console.Lines);
            Assert.Contains("DoAThreadSaveToFile - Saves current GameSave to disk partially async. (Offloads json & write to job thread)", console.Lines);
            Assert.Contains("DebugEnterLevel <levelNumber> - Enters a previously saved level by index.", console.Lines);

            TypeLine("toggle");
            Assert.NotNull(GameObject.Find("_NotifySettings"));
            // The console first echoes the typed line with "> ", then reports the command's
            // result.
            Assert.Equal(new[] { "> toggle", "Toggle done." }, Tail(console, 2));

            TypeLine("warp 9");
            // Only the command name is quoted; "9" counts as one argument.
            Assert.Equal("Unknown command 'warp' with 1 argument(s); type 'help' for the list.", console.Lines[console.Lines.Count - 1]);
        }

        [Fact]
        public void CommandBarButtonRunsTheThreadedSaveOnTheAppsSaveManager()
        {
            SaveManager save = SaveManagerTests.StartApp();
            save.StartNewGame("Alpha", 7);
            PlayerLoop.Step();
            SaveManagerTests.BuildLevel();
            OpenConsole();

            GameObject button = GameObject.Find("DEBUG-SharedCanvas/CommandBar/DoAThreadSaveToFile");
            // Each command has a button named after it under the bar.
            EventSystem.current.PointerClick(button, Vector2.zero, Vector3.zero, PointerEventData.InputButton.Left);
            // The worker writes the file while frames go on; the next start lists it.
            string path = Path.Combine(_dataPath, "nullpt00.nps");
            // File.Exists alone is not enough, since the worker may still be writing; the loop
            // also waits until the text parses as JSON.
            SaveManagerTests.StepUntil(() => File.Exists(path) && IsCompleteJson(path));

            PlayerLoop.Reset();
            // A second start reads the saves found on disk, which proves the write reached the
            // file.
            save = SaveManagerTests.StartApp();
            Assert.Equal("Alpha", save.GameSaveRefs[0].ThinGameSave.GameName);
        }

        [Fact]
        public void ACommandWithoutItsObjectOrWithBadArgumentsOrThatThrowsFailsWithTheReason()
        {
            var output = new List<string>();

            Assert.Equal(CommandSuccess.Failed, ConsoleController.Run("DoASaveToMemory", output.Add));
            Assert.Equal("DoASaveToMemory: no SaveManager is active.", output[0]);

            SaveManagerTests.StartApp();
            output.Clear();
            // No game is active, so the save has nothing to write.
            Assert.Equal(CommandSuccess.Failed, ConsoleController.Run("DoASaveToMemory", output.Add));
            // The command's exception message is passed on after "failed: ".
            Assert.Equal("DoASaveToMemory failed: Object reference not set to an instance of an object.", output[0]);

            output.Clear();
            // "two" cannot be read as the level number, so the command fails rather than running.
            Assert.Equal(CommandSuccess.Failed, ConsoleController.Run("DebugEnterLevel two", output.Add));
            Assert.StartsWith("DebugEnterLevel failed: ", output[0]);

            output.Clear();
            // The lower-case name still finds DebugEnterLevel, so command lookup ignores case.
            Assert.Equal(CommandSuccess.Success, ConsoleController.Run("debugenterlevel 2", output.Add));
            Assert.Equal("DebugEnterLevel done.", output[0]);
        }

        static string[] Tail(ConsoleController console, int count)
        {
            var lines = new List<string>(console.Lines);
            // GetRange throws if the console has fewer than count lines.
            return lines.GetRange(lines.Count - count, count).ToArray();
        }

        static bool IsCompleteJson(string path)
        {
            try
            {
                // Any failure, from reading a file still being written or from parsing a cut-off
                // text, counts as incomplete.
                Newtonsoft.Json.Linq.JToken.Parse(File.ReadAllText(path));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
