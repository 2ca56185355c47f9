using Nullpoint.Start;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Environment.Spawning;
using RENNOTIA.Nullpoint.Managers;
using UnityEngine;
using Xunit;

namespace Nullpoint.Tests
{
    [Collection("Global state")]
    public class LevelTests : GameTest
    {
        [Fact]
        public void ANewGameGeneratesTheLevelFromItsSeedAndTheStartingCrewJoins()
        {
            BootToLevel("Ada", 42, 60);

            // The level scene was built and DunGen laid the flow's tiles, start tile first at the dungeon root.
            Assert.True(NullpointApp.App.GameStateMachine.IsInState(GameState.Substrate));
            Assert.True(GameManager.current.IsDungen && GameManager.current.Generator.IsLoaded);
            DunGen.Tile[] tiles = UnityEngine.Object.FindObjectsOfType<DunGen.Tile>();
            Assert.True(tiles.Length >= 4);
            Assert.Equal("Shell01_Start(Clone)", tiles[0].name);
            Assert.True(GameManager.current.IsInputReady);

            // A* covers the floors: the crew's spawn marker stands on a walkable node.
            Vector3 marker = UnityEngine.Object.FindObjectOfType<InitialCrewSpawnMarker>().transform.position;
            Assert.True(AstarPath.active.GetNearest(marker).node.Walkable);

            // The starting crew member spawned on the marker cowering; the level's completion ends its cower, and once
            // its animator has it stand up it joins the crew.
            CompoundEntity member = CrewManager.current.initialCrewMember;
            Assert.Equal(marker, member.transform.position);
            Assert.Equal(0, CrewManager.current.CrewSize);
            Program.Frames(150);
            Assert.True(member.acquisition.IsAcquired);
            Assert.True(member.selectableMod.IsSelected());
            Assert.Equal(1, CrewManager.current.CrewSize);
            Assert.Equal("Crew Member " + member.stats.Name, member.name);
            Assert.Empty(_errors);
        }
    }
}
