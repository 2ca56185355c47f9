using System.IO;
using Newtonsoft.Json.Linq;
using Nullpoint.Start;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Managers;
using UnityEngine;
using Xunit;

namespace Nullpoint.Tests
{
    /// <summary>
    /// The level's pause menu, the reset screen after a crew wipe and the success screen, loaded by the level's
    /// MenuGUIManager from their prefabs and driven by keys and clicks as the start's scripts drive them.
    /// </summary>
    [Collection("Global state")]
    public class PauseJobTests : GameTest
    {
        const string Pause = "Substrate_Shell01/Canvas/Menus/PauseLoader/PauseMenu(Clone)/";

        /// <summary>Boots and starts a new game, played until its first crew member has joined.</summary>
        internal static void StartLevel(string name, int seed)
        {
            BootToLevel(name, seed, 240);
            Assert.Equal(1, CrewManager.current.CrewSize);
        }

        static JObject SaveFile(string dataPath)
        {
            return JObject.Parse(File.ReadAllText(Path.Combine(dataPath, "nullpt00.nps")));
        }

        static bool Active(string path)
        {
            return GameObject.Find(path) != null;
        }

        [Fact]
        public void EscapePausesOptionsSwapsThePanelsAndMainMenuSavesAndLeavesTheLevel()
        {
            StartLevel("Ada", 42);

            // The first member's naming dialog has its name field focused: the pause key is skipped while typing.
            Press("Escape");
            Assert.Null(GameObject.Find(Pause));
            Press("Return");
            Press("Escape");
            Assert.True(GameManager.current.PauseManager.IsPaused);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(Active(Pause + "Main") && !Active(Pause + "Options"));

            Program.Event("click " + Pause + "Main/Options");
            Assert.True(!Active(Pause + "Main") && Active(Pause + "Options"));
            Program.Event("click " + Pause + "Options/Back");
            Assert.True(Active(Pause + "Main") && !Active(Pause + "Options"));

            Program.Event("click " + Pause + "Main/MainMenu");
            Program.Frames(10);
            Assert.True(NullpointApp.App.GameStateMachine.IsInState(GameState.MainScreen));
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal("Ada", (string)SaveFile(_dataPath)["GameName"]);
            Assert.Empty(_errors);
        }

        [Fact]
        public void ACrewWipeShowsTheResetScreenWhoseRestartBeginsTheSameGameAgainAndPauseQuitSavesIt()
        {
            StartLevel("Ada", 42);
            Press("Return");
            int seed = NullpointApp.App.Save.CurrentGameSeed;

            // The only crew member falls into the kill plane: it dies, the crew is empty, the save is purged.
            CrewManager.current.ActiveCrew[0].transform.position = KillPlane.current.transform.position;
            Program.Frames(5);
            Assert.True(CrewManager.current.IsCrewEmpty);
            Assert.False(File.Exists(Path.Combine(_dataPath, "nullpt00.nps")));

            Program.Event("click Substrate_Shell01/Canvas/Menus/ResetLoader/ResetMenu(Clone)/Restart");
            Program.Frames(240);
            Assert.True(NullpointApp.App.GameStateMachine.IsInState(GameState.Substrate));
            Assert.Equal("Ada", NullpointApp.App.Save.CurrentGameName);
            Assert.Equal(seed, NullpointApp.App.Save.CurrentGameSeed);
            Assert.Equal(1, CrewManager.current.CrewSize);

            Press("Return");
            Press("Escape");
            Program.Event("click " + Pause + "Main/Quit");
            Assert.True(PlayerLoop.QuitRequested);
            Assert.Equal(seed, (int)SaveFile(_dataPath)["Seed"]);
            Assert.Empty(_errors);
        }

        [Fact]
        public void ResumePlaysTheMenusCloseAndUnpausesAndLeavingTheMapShowsTheSuccessScreen()
        {
            StartLevel("Ada", 42);
            Press("Return");

            // Resume only starts the close; the menu is dismissed (and the game unpaused) when the close has played.
            // Reopened, its open state makes it interactable again, so Resume works the second time too.
            for (int i = 0; i < 2; i++)
            {
                Press("Escape");
                Program.Event("click " + Pause + "Main/Resume");
                Assert.True(GameManager.current.PauseManager.IsPaused);
                Program.Frames(30);
                Assert.False(GameManager.current.PauseManager.IsPaused);
            }
            Assert.Equal(1f, Time.timeScale);
            Assert.Null(GameObject.Find(Pause));

            Program.Event("click Substrate_Shell01/Canvas/LeaveMap");
            Program.Event("click Substrate_Shell01/Canvas/Menus/SuccessLoader/SuccessMenu(Clone)/MainMenu");
            Program.Frames(10);
            Assert.True(NullpointApp.App.GameStateMachine.IsInState(GameState.MainScreen));
            Assert.Empty(_errors);
        }
    }
}
