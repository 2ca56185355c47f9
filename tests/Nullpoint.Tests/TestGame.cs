using System;
using System.Collections.Generic;
using System.IO;
using Nullpoint.Start;
using Nullpoint.Start.Scenes;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Managers;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Nullpoint.Tests
{
    /// <summary>
    /// Ends one game and readies the next, as ending and starting the program would: PlayerLoop.Reset tears everything
    /// down as a quit does (LevelDirector.ShuttingDown set, so tiles and markers don't untrack from a director already
    /// gone), then the game's statics that outlive it are cleared: the quit flag, and the spawn markers that a level
    /// unloaded before it had generated left on LevelGenerator.Initialized.
    /// </summary>
    internal static class TestGame
    {
        public static void Reset()
        {
            LevelDirector.ShuttingDown = true;
            PlayerLoop.Reset();
            LevelDirector.ShuttingDown = false;
            LevelGenerator.Initialized = null;
        }
    }

    /// <summary>
    /// A test that plays the game: reset before and after, its own empty persistentDataPath, and the messages logged
    /// meanwhile (exceptions; errors with exceptions; warnings).
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string _dataPath = Path.Combine(Path.GetTempPath(), "nullpoint-" + Guid.NewGuid().ToString("N"));
        protected readonly List<string> _exceptions = new List<string>();
        protected readonly List<string> _errors = new List<string>();
        protected readonly List<string> _warnings = new List<string>();

        protected GameTest()
        {
            TestGame.Reset();
            Directory.CreateDirectory(_dataPath);
            Application.persistentDataPath = _dataPath;
            Application.logMessageReceived += OnLog;
        }

        public virtual void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            TestGame.Reset();
            Application.persistentDataPath = null;
            Directory.Delete(_dataPath, true);
        }

        void OnLog(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Exception) _exceptions.Add(condition);
            if (type == LogType.Exception || type == LogType.Error) _errors.Add(condition);
            if (type == LogType.Warning) _warnings.Add(condition);
        }

        /// <summary>Boots to the main screen through the start's scenes.</summary>
        internal static void Boot()
        {
            Program.RegisterScenes();
            SceneManager.LoadScene(BootScene.Name);
            Program.Frames(10);
        }

        /// <summary>Boots and starts a new game, run for the given frames.</summary>
        internal static void BootToLevel(string name, int seed, int frames)
        {
            Boot();
            NullpointApp.App.Save.StartNewGame(name, seed);
            Program.Frames(frames);
        }

        /// <summary>Keys pressed and released, a frame each.</summary>
        internal static void Press(string key)
        {
            Program.Event("key down " + key);
            Program.Event("key up " + key);
        }

        /// <summary>Lines of the start's scripts, played in turn.</summary>
        internal static void Play(params string[] lines)
        {
            foreach (string line in lines) Program.Event(line);
        }
    }
}
