using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Nullpoint.Start;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Entities;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Serialization;
using UnityEngine;
using Xunit;

namespace Nullpoint.Tests
{
    /// <summary>
    /// Saving while playing (crew joining, the autosave timer, quitting) and continuing: the level is rebuilt from
    /// the save by its SaveGame scene, with its door, the crew, their stats and inventories.
    /// </summary>
    [Collection("Global state")]
    public class SaveJobTests : GameTest
    {
        string SaveFile { get { return Path.Combine(_dataPath, "nullpt00.nps"); } }

        /// <summary>The save file once it can be read whole (autosaves write it on a worker thread).</summary>
        JObject ReadSave()
        {
            for (int i = 0; ; i++)
            {
                try
                {
                    return JObject.Parse(File.ReadAllText(SaveFile));
                }
                catch (Exception) when (i < 200)
                {
                    System.Threading.Thread.Sleep(5);
                }
            }
        }

        /// <summary>Each tile's token and position, in the level director's order.</summary>
        static string[] Tiles()
        {
            return LevelDirector.Instance.All<TileId>().Select(t => t.Token + t.transform.position).ToArray();
        }

        [Fact]
        public void CrewJoiningTheTimerAndQuittingSaveAndContinuingRestoresTheLevelAndTheCrew()
        {
            // The level is up but its crew member has not joined yet: autosave skips an empty crew.
            BootToLevel("Ada", 7, 60);
            Assert.True(GameManager.current.Generator.IsLoaded);
            Assert.False(File.Exists(SaveFile));

            // Joining the crew saves.
            Program.Frames(180);
            Assert.Equal(1, CrewManager.current.CrewSize);
            JObject joined = ReadSave();
            Assert.Single(joined["CrewSaves"]);
            Assert.Equal("SaveGame", ((GeneratorType)(int)joined["LevelSaves"][0]["Settings"]["generatorType"]).ToString());

            // Its naming dialog pauses the game; Return confirms the drawn name. Then the timer's save (every 10 s of
            // game time) takes the wounded member's health and the item it was given.
            Press("Return");
            CompoundEntity member = CrewManager.current.ActiveCrew.First(c => c);
            member.GetModule<HealthModule>().RemoveHealth(3);
            bool taken;
            Assert.True(member.inventory.AddItem(Resources.Load<Item>("Items/MedKit").GenerateDefaultItemState(), null, false, out taken));
            Program.Frames(600);
            JObject timed = ReadSave();
            Assert.True((DateTime)timed["LastSaved"] > (DateTime)joined["LastSaved"]);
            Assert.Contains("\"MedKit\"", timed["CrewSaves"][0].ToString());
            Program.Frames(2);

            string name = member.stats.Name;
            float health = member.GetModule<HealthModule>().CurrentHealth();
            Vector3 position = member.transform.position;
            string[] tiles = Tiles();
            Vector3 doorway = LevelDirector.Instance.All<DoorId>().Single().GetComponent<Collider>().bounds.center;
            member.transform.position += Vector3.right;
            Program.Event("quit");
            Assert.Equal(position.x + 1, (float)ReadSave()["CrewSaves"][0]["Position"][0], 3);

            // Continuing from a fresh start rebuilds the same tiles, and the crew member as it was at the quit.
            TestGame.Reset();
            Boot();
            Program.Event("click MainMenu/Canvas/Default/Continue");
            Program.Frames(200);
            Assert.True(NullpointApp.App.GameStateMachine.IsInState(GameState.Substrate));
            Assert.True(GameManager.current.IsFromDisk && GameManager.current.Generator.IsLoaded);
            Assert.Equal(tiles, Tiles());
            // The goal room's door comes back once, closed as it was saved, and keeps its doorway off the graph.
            Assert.Equal(DoorId.DoorControlState.Closed, LevelDirector.Instance.All<DoorId>().Single().State);
            Assert.False(AstarPath.active.GetNearest(doorway).node.Walkable);
            CompoundEntity restored = CrewManager.current.ActiveCrew.Single(c => c);
            Assert.Equal(name, restored.stats.Name);
            Assert.Equal(health, restored.GetModule<HealthModule>().CurrentHealth());
            Assert.Equal(position + Vector3.right, restored.transform.position);
            Assert.True(restored.inventory.Contains(Resources.Load<Item>("Items/MedKit")));
            Assert.Empty(_errors);
        }
    }
}
