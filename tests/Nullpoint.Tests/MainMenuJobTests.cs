/*
 * Drives the main menu through UI events, as a player would. It first makes real saves by booting
 * a new game, waiting until the first member has joined, quitting (which writes the save) and
 * resetting the test game. One test works the options panel, then lists, deletes and loads saves.
 * The other boots with no save on disk and quits from the menu. The volume the options test
 * changes is engine-wide, so Dispose puts it back.
 */
using System.Collections.Generic;
using System.IO;
using Nullpoint.Start;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Managers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Nullpoint.Tests
{
    /// <summary>
    /// The main menu as a player uses it: the options panel (volume, controls map), the load list with two saves on
    /// disk (delete one, load the other), and quit.
    /// </summary>
    [Collection("Global state")]
    public class MainMenuJobTests : GameTest
    {
        public override void Dispose()
        {
            // The base cleanup runs first; only then is the global listener volume restored for
            // later tests.
            base.Dispose();
            AudioListener.volume = 1f;
        }

        /// <summary>A new game played until its first crew member has joined; quitting the app saves it.</summary>
        internal static void PlayNewGameAndQuit(string name, int seed)
        {
            BootToLevel(name, seed, 240);
            // Quitting before the member has joined would save a game with no crew, and the load
            // test later expects one member.
            Assert.Equal(1, CrewManager.current.CrewSize);
            Program.Event("quit");
            // Resets the running game, so the next boot or save starts from the menu.
            TestGame.Reset();
        }

        static List<string> RowNames()
        {
            var names = new List<string>();
            // Each row is a child of the list; the row's "Name" child text is the save's name.
            foreach (Transform row in GameObject.Find("MainMenu/Canvas/LoadCycle/List").transform)
            {
                // Inactive rows are skipped, so a deleted save's row drops out of the result.
                if (row.gameObject.activeSelf) names.Add(row.Find("Name").GetComponent<Text>().text);
            }
            return names;
        }

        [Fact]
        public void OptionsSetTheVolumeAndShowTheControlsMapAndTheLoadListDeletesOneSaveAndLoadsTheOther()
        {
            PlayNewGameAndQuit("Ada", 1);
            // Bea is saved second, so it is the newest and comes first in the list.
            PlayNewGameAndQuit("Bea", 2);
            Boot();

            Program.Event("click MainMenu/Canvas/Default/Options");
            Program.Event("run 1");
            Assert.Null(GameObject.Find("MainMenu/Canvas/Default"));
            Program.Event("slide MainMenu/Canvas/Options/Volume 0.4");
            // The 3 is the number of decimal places compared, which absorbs float error from the
            // slider.
            Assert.Equal(0.4f, AudioListener.volume, 3);
            Program.Event("click MainMenu/Canvas/Options/ControlMap");
            Assert.NotNull(GameObject.Find("MainMenu/Canvas/ControlMap"));
            Program.Event("click MainMenu/Canvas/ControlMap/Close");
            Assert.Null(GameObject.Find("MainMenu/Canvas/ControlMap"));
            Program.Event("click MainMenu/Canvas/Options/Back");
            Program.Event("run 1");
            Assert.Null(GameObject.Find("MainMenu/Canvas/Options"));

            // The rows list the saves newest first; deleting the second, once confirmed, removes its file and row.
            Program.Event("click MainMenu/Canvas/Default/LoadCycle");
            Program.Event("run 2");
            Assert.Equal(new[] { "Bea", "Ada" }, RowNames());
            // Index 1 matches Ada's row, the second one, because the save refs are ordered the
            // same way as the rows, newest first.
            string adaFile = NullpointApp.App.Save.GameSaveRefs[1].SavePath;
            Program.Event("click MainMenu/Canvas/LoadCycle/List/Row(Clone)[2]/Delete");
            // The delete button only opens a confirmation; the file survives until the popup is
            // confirmed.
            Assert.True(File.Exists(adaFile));
            Program.Event("click MainMenu/Canvas/Popup/Right");
            Assert.False(File.Exists(adaFile));
            Assert.Equal(new[] { "Bea" }, RowNames());

            // After the delete, Bea is the only row, so it is row [1].
            Program.Event("click MainMenu/Canvas/LoadCycle/List/Row(Clone)[1]/Load");
            Program.Event("click MainMenu/Canvas/Popup/Right");
            // Gives the saved level 200 frames to load from disk before the state is checked.
            Program.Frames(200);
            Assert.True(NullpointApp.App.GameStateMachine.IsInState(GameState.Substrate));
            Assert.Equal("Bea", NullpointApp.App.Save.CurrentGameName);
            Assert.True(GameManager.current.IsFromDisk && GameManager.current.Generator.IsLoaded);
            Assert.Equal(1, CrewManager.current.CrewSize);
            Assert.Empty(_errors);
        }

        [Fact]
        public void WithNoSaveContinueIsHiddenAndQuitEndsTheGame()
        {
            Boot();
            Assert.NotNull(GameObject.Find("MainMenu/Canvas/Default/LoadCycle"));
            // With no save on disk, Continue is not offered, while the load list entry is.
            Assert.Null(GameObject.Find("MainMenu/Canvas/Default/Continue"));

            Program.Event("click MainMenu/Canvas/Default/Quit");
            Assert.True(PlayerLoop.QuitRequested);
            // Quitting from the menu writes no save file into the test's data folder.
            Assert.Empty(Directory.GetFiles(_dataPath, "*.nps"));
        }
    }
}
