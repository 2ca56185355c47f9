using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Managers;
using UnityEngine;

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
}
