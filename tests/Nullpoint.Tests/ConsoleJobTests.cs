using System.IO;
using Newtonsoft.Json.Linq;
using Nullpoint.Start;
using RENNOTIA.DebugConsole;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Managers;
using UnityEngine;
using Xunit;

namespace Nullpoint.Tests
{
    /// <summary>
    /// The debug console of the level scene (its GameDebugManager), driven by keys, typing and command bar clicks as the
    /// start's console script drives it: a save to disk, entering a saved level again, and a level with no save; typed
    /// commands reach none of the game's hotkeys.
    /// </summary>
    [Collection("Global state")]
    public class ConsoleJobTests : GameTest
    {
        [Fact]
        public void TheLevelsConsoleSavesReentersTheSavedLevelAndOutlivesTheReload()
        {
            PauseJobTests.StartLevel("Ada", 42);
            Press("Return");
            Press("Alpha1");
            ConsoleController console = ConsoleController.current;
            Assert.Null(GameObject.Find("DEBUG-SharedCanvas/Console"));
            Press("BackQuote");
            Assert.NotNull(GameObject.Find("DEBUG-SharedCanvas/Console"));

            Program.Event("click DEBUG-SharedCanvas/CommandBar/DoASaveToFile");
            JObject save = JObject.Parse(File.ReadAllText(Path.Combine(_dataPath, "nullpt00.nps")));
            Assert.Equal("Ada", (string)save["GameName"]);
            Assert.Single(save["CrewSaves"]);

            // Level 0 has a save now: entering it loads the level again from its save. The console and its bar survive
            // the load, and the new level's GameDebugManager builds no second pair.
            Program.Event("type debugenterlevel 0");
            // The console took the selection back from the bar's button: d, e and r reached no deploy, reload or walk hotkey.
            CompoundEntity crew = CrewManager.current.initialCrewMember;
            Assert.IsType<CrewIdleAction>(crew.behavior.CurrentCommandAction);
            Assert.False(crew.agent.ForceWalkSpeed);
            Press("Return");
            Program.Frames(240);
            Assert.True(NullpointApp.App.GameStateMachine.IsInState(GameState.Substrate));
            Assert.True(GameManager.current.IsFromDisk);
            Assert.Same(console, ConsoleController.current);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<CommandBarController>());
            Assert.Contains("DebugEnterLevel done.", console.Lines);

            // Level 3 has no save: SaveManager refuses with a warning and the level stays.
            Program.Event("type debugenterlevel 3");
            Press("Return");
            Assert.Contains("Can't DebugEnterLevel 3 without an existing LevelSave for it.", string.Join("\n", _warnings));
            Assert.True(NullpointApp.App.GameStateMachine.IsInState(GameState.Substrate));
            Assert.Empty(_errors);
        }
    }
}
