using System;
using System.IO;
using Nullpoint.Start;
using Nullpoint.Start.Scenes;
using RENNOTIA.Core;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Nullpoint.Tests
{
    /// <summary>
    /// The tester bootstrap in the start's tester scene: a starting-state override starts that state's tester entry with
    /// the tester save; without one the bootstrap refuses and the flow starts as usual.
    /// </summary>
    [Collection("Global state")]
    public class TesterJobTests : GameTest
    {
        [Fact]
        public void TheTesterSceneStartsSubstrateInPlaceWithItsBlankTesterSave()
        {
            Program.RegisterScenes();
            SceneManager.LoadScene(TesterScene.Name);
            Program.Frames(240);

            // The flow went from Substrate.Tester to Substrate without loading a scene: the tester scene's level is the
            // one generated, from the tester save's seed and the bootstrap's flow token.
            Assert.True(NullpointApp.App.GameStateMachine.IsInState(GameState.Substrate));
            Assert.False(NullpointApp.App.GameStateMachine.SkipSceneLoad);
            Assert.Equal(TesterScene.Name, SceneManager.GetActiveScene().name);
            SaveManager save = NullpointApp.App.Save;
            Assert.Equal("TesterBootstrap", save.CurrentGameName);
            Assert.Equal(1, save.CurrentGameSeed);
            Assert.Equal("Substrate_Shell01", save.CurrentLevelSettings.FlowToken);
            Assert.Equal(AssetDirectoryUtility.GetFullPath("") + "Assets/TesterBootstrap.json", save.GameSaveRefs[0].SavePath);
            Assert.True(GameManager.current.Generator.IsLoaded);
            Assert.Equal(1, CrewManager.current.CrewSize);

            // Once named, the member walks to a floor point of the start room, though the goal room's door closed after it
            // spawned.
            Play("key down Return", "key up Return", "key down Alpha1", "key up Alpha1", "click world -1 0 -1 right", "run 240");
            Vector3 at = CrewManager.current.ActiveCrew[0].transform.position;
            Assert.True(Vector2.Distance(new Vector2(at.x, at.z), new Vector2(-1f, -1f)) < 0.5f, at.ToString());

            // Quitting writes the tester save to its path.
            DateTime before = File.GetLastWriteTimeUtc(save.GameSaveRefs[0].SavePath);
            Program.Event("quit");
            Assert.True(File.GetLastWriteTimeUtc(save.GameSaveRefs[0].SavePath) > before);
            Assert.Empty(_errors);
        }

        [Fact]
        public void WithoutAStartingStateTheBootstrapRefusesAndTheFlowStartsAtTheMainScreen()
        {
            Program.RegisterScenes();
            SceneManager.LoadScene(TesterScene.WithoutStateName);
            Program.Frames(20);

            Assert.Contains("Scene Tester will not initialize the game without an \"Starting State Override\" specified!", Assert.Single(_errors));
            Assert.False(NullpointApp.App.GameStateMachine.IsTesterFlow);
            Assert.False(NullpointApp.App.Save.GameSaveActive);
            Assert.True(NullpointApp.App.GameStateMachine.IsInState(GameState.MainScreen));
        }
    }
}
