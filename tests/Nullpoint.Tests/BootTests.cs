using Nullpoint.Start;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Core;
using UnityEngine;
using Xunit;

namespace Nullpoint.Tests
{
    [Collection("Global state")]
    public class BootTests : GameTest
    {
        [Fact]
        public void BootReachesTheMainScreenAndItsNewCycleStartsTheNamedGame()
        {
            Boot();

            Assert.True(NullpointApp.App.GameStateMachine.IsInState(GameState.MainScreen));
            Assert.Null(GameObject.Find("Bootstrap"));
            Assert.NotNull(GameObject.Find("MainMenu/Canvas/Default"));
            Assert.Null(GameObject.Find("MainMenu/Canvas/NewCycle"));

            // The new-cycle panel opens through the menu's Animator; the name and seed typed there start the game.
            Program.Event("click MainMenu/Canvas/Default/NewCycle");
            Program.Event("run 1");
            Program.Event("click MainMenu/Canvas/NewCycle/Name");
            Program.Event("type Ada");
            Program.Event("click MainMenu/Canvas/NewCycle/Seed");
            Program.Event("type 42");
            Program.Event("click MainMenu/Canvas/NewCycle/Confirm");

            Assert.Empty(_errors);
            Assert.Equal("Ada", NullpointApp.App.Save.CurrentGameName);
            Assert.Equal(('4' * 31) + '2', NullpointApp.App.Save.CurrentGameSeed);
            Assert.Equal("Substrate_Shell01", NullpointApp.App.Save.CurrentLevelSettings.FlowToken);

            // SubstrateSpawned takes the flow to the level's loading state, which loads the level scene.
            Program.Frames(1);
            Assert.True(NullpointApp.App.GameStateMachine.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("SubstrateLoading"));
        }
    }
}
