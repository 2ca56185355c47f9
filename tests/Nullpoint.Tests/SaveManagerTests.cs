using System;
using System.IO;
using System.Reflection;
using RENNOTIA.Messenger;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Entities;
using RENNOTIA.Nullpoint.GameInput;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Scenes;
using RENNOTIA.Nullpoint.Serialization;
using UnityEngine;
using Xunit;

namespace Nullpoint.Tests
{
    /// <summary>
    /// The rules under saving and continuing (SaveJobTests has the job itself): which file a new
    /// game takes, which files the next start lists and in what order, deleting one, and a save
    /// whose file is gone; through SaveManager on an app object as the prefab holds it.
    /// </summary>
    [Collection("Global state")]
    public class SaveManagerTests : GameTest
    {
        int _errorSignals;

        public SaveManagerTests()
        {
            SignalDispatcher.AddListener<SaveManager.ErrorSignal>(OnError);
        }

        public override void Dispose()
        {
            SignalDispatcher.RemoveListener<SaveManager.ErrorSignal>(OnError);
            base.Dispose();
        }

        void OnError(object sender, SignalArgument args) { _errorSignals++; }

        /// <summary>
        /// The app object as Bootstrap instantiates it (NullpointApp, GameStateMachine, SaveManager),
        /// run to its first frame so SaveManager.Start has listed the saves on disk.
        /// </summary>
        internal static SaveManager StartApp()
        {
            var app = new GameObject("NullpointApp");
            app.SetActive(false);
            app.AddComponent<NullpointApp>();
            app.AddComponent<GameStateMachine>();
            SaveManager save = app.AddComponent<SaveManager>();
            typeof(SaveManager).GetField("_initialLevelSettings", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(save, new LevelSettings(TilesetType.Shell01, GameType.Substrate, GeneratorType.Dungen));
            app.SetActive(true);
            PlayerLoop.Step();
            return save;
        }

        /// <summary>
        /// The level's scene objects a save reads: its SceneRoot and SceneEntity, GameManager, CrewManager.
        /// </summary>
        internal static void BuildLevel()
        {
            var entity = ScriptableObject.CreateInstance<SceneEntity>();
            entity.gameType = GameType.Substrate;
            entity.generatorType = GeneratorType.Dungen;
            entity.tilesetType = TilesetType.Shell01;
            new GameObject("Level").AddComponent<SceneRoot>().Entity = entity;

            var managers = new GameObject("GameManager");
            managers.SetActive(false);
            GameManager gameManager = managers.AddComponent<GameManager>();
            gameManager.InputControllers = new InputController[0];
            gameManager.SceneHandle = managers.AddComponent<SceneHandle>();
            managers.AddComponent<CrewManager>();
            managers.SetActive(true);
        }

        internal static bool SpawnTriggered()
        {
            return NullpointApp.App.GameStateMachine.GetComponent<Animator>().GetBool(GameTrigger.SubstrateSpawned.ToString());
        }

        /// <summary>
        /// Starts a new game, enters its level, and leaves it to the main menu as the pause menu
        /// does (UnloadSignal, which writes the save file, then the menu scene replaces the level).
        /// </summary>
        static void PlayAndQuitToMenu(SaveManager save, string name, int seed)
        {
            save.StartNewGame(name, seed);
            PlayerLoop.Step();
            Assert.True(SpawnTriggered());
            BuildLevel();
            SignalDispatcher.Broadcast<SaveManager.UnloadSignal>(null, null);
            UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
            PlayerLoop.Step();
        }

        internal static void StepUntil(Func<bool> done)
        {
            for (int i = 0; i < 600 && !done(); i++)
            {
                System.Threading.Thread.Sleep(1);
                PlayerLoop.Step();
            }
        }

        [Fact]
        public void SavesTakeTheFirstFreeNumberAndAreListedNewestFirstSkippingUnnumberedAndUnreadableFiles()
        {
            SaveManager save = StartApp();
            PlayAndQuitToMenu(save, "Alpha", 1);
            PlayAndQuitToMenu(save, "Beta", 2);
            File.WriteAllText(Path.Combine(_dataPath, "nullpt.nps"), "{}");
            File.WriteAllText(Path.Combine(_dataPath, "nullptOld.nps"), "{}");
            File.WriteAllText(Path.Combine(_dataPath, "nullpt05.nps"), "");
            File.WriteAllText(Path.Combine(_dataPath, "nullpt06.nps"), "{\"GameName\": \"Del");

            TestGame.Reset();
            save = StartApp();

            Assert.Empty(_exceptions);
            Assert.Equal(new[] { "Beta", "Alpha" }, Array.ConvertAll(save.GameSaveRefs.ToArray(), r => r.ThinGameSave.GameName));
            Assert.Equal(Path.Combine(_dataPath, "nullpt01.nps"), save.GameSaveRefs[0].SavePath);

            // Deleting the newest leaves the older one for Continue, and frees its number.
            save.DeleteExitingGame(0);
            Assert.False(File.Exists(Path.Combine(_dataPath, "nullpt01.nps")));
            Assert.Equal("Alpha", save.GameSaveRefs[0].ThinGameSave.GameName);

            PlayAndQuitToMenu(save, "Gamma", 3);
            Assert.True(File.Exists(Path.Combine(_dataPath, "nullpt01.nps")));
        }

        [Fact]
        public void ASaveWhoseFileIsGoneIsDroppedWithAnErrorSignalWhenContinued()
        {
            SaveManager save = StartApp();
            PlayAndQuitToMenu(save, "Alpha", 1);
            TestGame.Reset();
            save = StartApp();
            File.Delete(save.GameSaveRefs[0].SavePath);

            save.Continue();
            StepUntil(() => _errorSignals > 0);

            Assert.Equal(1, _errorSignals);
            Assert.False(save.GameSaveActive);
            Assert.False(save.CanContinue());
            Assert.False(SpawnTriggered());
        }

        [Fact]
        public void ATruncatedSaveIsDroppedWithAnErrorSignalWhenContinuedAndANewGameStillStarts()
        {
            SaveManager save = StartApp();
            PlayAndQuitToMenu(save, "Alpha", 1);
            TestGame.Reset();
            save = StartApp();
            string path = save.GameSaveRefs[0].SavePath;
            File.WriteAllText(path, File.ReadAllText(path).Substring(0, 100));

            save.Continue();
            StepUntil(() => _errorSignals > 0);

            Assert.Equal(1, _errorSignals);
            Assert.False(save.CanContinue());

            save.StartNewGame("Beta", 2);
            PlayerLoop.Step();

            Assert.True(SpawnTriggered());
            Assert.True(save.GameSaveActive);
            Assert.Equal(1, _errorSignals);
        }
    }
}
