using System.Collections.Generic;
using System.Linq;
using DunGen;
using DunGen.Graph;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Managers;
using UnityEngine;
using Xunit;

namespace Nullpoint.Tests
{
    /// <summary>
    /// The DunGen stand-in generating from a flow of small tiles made here, configured as
    /// DungenLevelGenerator configures it, and a ship crossing the tiles it lays.
    /// </summary>
    [Collection("Global state")]
    public class DungeonTests
    {
        readonly DungeonFlow _flow;

        public DungeonTests()
        {
            TestGame.Reset();
            GameObject room = TilePrefab("Room", 4, 4, 0, 90, 180, 270);
            GameObject corridor = TilePrefab("Corridor", 2, 4, 0, 180);
            GameObject corner = TilePrefab("Corner", 2, 2, 180, 90);
            GameObject deadEnd = TilePrefab("DeadEnd", 2, 2, 180);
            _flow = ScriptableObject.CreateInstance<DungeonFlow>();
            _flow.Length = new IntRange(4, 6);
            _flow.StartTileSets.Add(Set(room));
            _flow.TileSets.Add(Set(corridor, corner, room));
            _flow.GoalTileSets.Add(Set(deadEnd));
            _flow.BranchTileSets.Add(Set(corridor, deadEnd));
            _flow.BranchCount = new IntRange(1, 1);
        }

        /// <summary>
        /// A tile of width x depth with a doorway in the middle of the side each yaw faces; each
        /// doorway holds a "Door" kept when it is used and a "Blocker" kept when it is not.
        /// </summary>
        static GameObject TilePrefab(string name, float width, float depth, params float[] doorYaws)
        {
            GameObject tile = new GameObject(name);
            tile.transform.position = new Vector3(1000, 0, 0);
            tile.AddComponent<Tile>();
            BoxCollider box = tile.AddComponent<BoxCollider>();
            box.center = new Vector3(0, 1, 0);
            box.size = new Vector3(width, 2, depth);
            foreach (float yaw in doorYaws)
            {
                Doorway doorway = new GameObject("Doorway " + yaw).AddComponent<Doorway>();
                doorway.transform.SetParent(tile.transform, false);
                doorway.transform.localRotation = Quaternion.Euler(0, yaw, 0);
                Vector3 side = doorway.transform.localRotation * Vector3.forward;
                doorway.transform.localPosition = new Vector3(side.x * width / 2, 0, side.z * depth / 2);
                doorway.AddWhenInUse.Add(Child(doorway, "Door"));
                doorway.AddWhenNotInUse.Add(Child(doorway, "Blocker"));
            }
            return tile;
        }

        static GameObject Child(Doorway doorway, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(doorway.transform, false);
            return go;
        }

        static TileSet Set(params GameObject[] prefabs)
        {
            TileSet set = ScriptableObject.CreateInstance<TileSet>();
            foreach (GameObject prefab in prefabs)
            {
                set.TileWeights.Weights.Add(new GameObjectChance { Value = prefab, Weight = 1 });
            }
            return set;
        }

        /// <summary>
        /// Generates as DungenLevelGenerator does: flow and seed set, seed not randomized, Generate,
        /// then the tiles under Root.
        /// </summary>
        Tile[] Generate(int seed)
        {
            DungeonGenerator generator = new GameObject("Dungeon Generator").AddComponent<RuntimeDungeon>().Generator;
            generator.DungeonFlow = _flow;
            generator.ShouldRandomizeSeed = false;
            generator.Seed = seed;
            generator.Generate();
            Assert.Equal(GenerationStatus.Complete, generator.Status);
            return generator.Root.GetComponentsInChildren<Tile>();
        }

        static string Layout(Tile[] tiles)
        {
            return string.Join(" ", tiles.Select(t => t.name + t.transform.position + t.transform.eulerAngles.y));
        }

        static Tile[] MainPath(Tile[] tiles)
        {
            return tiles.Where(t => t.Placement.IsOnMainPath).OrderBy(t => t.Placement.PathDepth).ToArray();
        }

        [Fact]
        public void SeedGivesOneLayoutOfTilesJoinedDoorwayToDoorwayWithoutOverlap()
        {
            Tile[] tiles = Generate(1);
            Assert.Equal(Layout(tiles), Layout(Generate(1)));
            Assert.NotEqual(Layout(tiles), Layout(Generate(2)));

            Tile[] main = MainPath(tiles);
            Assert.InRange(main.Length, 4, 6);
            Assert.StartsWith("Room", main[0].name);
            Assert.StartsWith("DeadEnd", main[main.Length - 1].name);
            Assert.Equal(0f, main[0].Placement.NormalizedPathDepth);
            Assert.Equal(1f, main[main.Length - 1].Placement.NormalizedPathDepth);
            Assert.Contains(tiles, t => !t.Placement.IsOnMainPath);
            for (int i = 1; i < main.Length; i++)
            {
                Assert.Contains(main[i - 1], main[i].GetAdjactedTiles());
            }

            foreach (Tile tile in tiles)
            {
                TilePlacementData placement = tile.Placement;
                Assert.Equal(tile.GetComponentsInChildren<Doorway>().Length, placement.UsedDoorways.Count + placement.UnusedDoorways.Count);
                foreach (Doorway doorway in placement.UsedDoorways)
                {
                    Doorway other = doorway.ConnectedDoorway;
                    Assert.Same(doorway, other.ConnectedDoorway);
                    Assert.Same(tile, doorway.Tile);
                    Assert.NotSame(tile, other.Tile);
                    Assert.True(Vector3.Distance(doorway.transform.position, other.transform.position) < 0.01f);
                    Assert.True(Vector3.Dot(doorway.transform.forward, other.transform.forward) < -0.99f);
                    Assert.NotNull(doorway.transform.Find("Door"));
                    Assert.Null(doorway.transform.Find("Blocker"));
                }
                foreach (Doorway doorway in placement.UnusedDoorways)
                {
                    Assert.Null(doorway.ConnectedDoorway);
                    Assert.Null(doorway.transform.Find("Door"));
                    Assert.NotNull(doorway.transform.Find("Blocker"));
                }
                foreach (Tile other in tiles.Where(t => t != tile))
                {
                    Bounds a = placement.Bounds, b = other.Placement.Bounds;
                    float overlapX = Mathf.Min(a.max.x, b.max.x) - Mathf.Max(a.min.x, b.min.x);
                    float overlapZ = Mathf.Min(a.max.z, b.max.z) - Mathf.Max(a.min.z, b.min.z);
                    Assert.False(overlapX > 0.01f && overlapZ > 0.01f, tile.name + " overlaps " + other.name);
                }
            }
        }

        [Fact]
        public void ShipCrossingTilesRaisesTileChangesAndLogsMainPathProgress()
        {
            Tile[] main = MainPath(Generate(1));
            GameObject ship = new GameObject("Ship");
            ship.AddComponent<Rigidbody>().isKinematic = true;
            ship.AddComponent<ShipBehaviors>();
            List<string> changes = new List<string>();
            ship.GetComponent<DungenCharacter>().OnTileChanged += (character, previous, next) =>
                changes.Add((previous == null ? "none" : previous.Placement.PathDepth.ToString()) + ">" + next.Placement.PathDepth);

            // A second frame in the same tile raises nothing.
            ship.transform.position = main[0].Placement.Bounds.center;
            PlayerLoop.Step(2);
            ship.transform.position = main[1].Placement.Bounds.center;
            PlayerLoop.Step();
            float middle = LevelDirector.Instance.CurrentMapProgress;
            ship.transform.position = main[main.Length - 1].Placement.Bounds.center;
            PlayerLoop.Step();

            Assert.Equal(new[] { "none>0", "0>1", "1>" + (main.Length - 1) }, changes);
            Assert.Equal(main[1].Placement.NormalizedPathDepth, middle);
            Assert.Equal(1f, LevelDirector.Instance.CurrentMapProgress);
        }
    }
}
