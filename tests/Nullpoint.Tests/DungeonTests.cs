/*
 * Builds four tile prefabs from a box collider and child doorways, joins them into a DungeonFlow,
 * and has DunGen generate a level from a fixed seed. The flow starts on a room, lays 4 to 6 tiles
 * of corridors, corners and rooms, ends on a dead end and adds one branch of corridors and dead
 * ends. The test takes the main path ordered by depth, moves a ship with ShipBehaviors to tile
 * centres, and checks both the OnTileChanged events and LevelDirector's CurrentMapProgress after
 * each move.
 */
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
    /// A ship crossing the tiles that DunGen lays from a flow of small tiles made here, configured
    /// as DungenLevelGenerator configures it.
    /// </summary>
    [Collection("Global state")]
    public class DungeonTests
    {
        readonly DungeonFlow _flow;

        public DungeonTests()
        {
            // Clears global game state before the prefabs and flow are built.
            TestGame.Reset();
            GameObject room = TilePrefab("Room", 4, 4, 0, 90, 180, 270);
            GameObject corridor = TilePrefab("Corridor", 2, 4, 0, 180);
            GameObject corner = TilePrefab("Corner", 2, 2, 180, 90);
            // A single doorway on the -z side makes this the only tile that ends a path.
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
        /// A tile of width x depth with a doorway in the middle of the side each yaw faces.
        /// </summary>
        static GameObject TilePrefab(string name, float width, float depth, params float[] doorYaws)
        {
            GameObject tile = new GameObject(name);
            tile.transform.position = new Vector3(1000, 0, 0);
            tile.AddComponent<Tile>();
            BoxCollider box = tile.AddComponent<BoxCollider>();
            box.center = new Vector3(0, 1, 0);
            // The box is the tile's bounds: centre y 1 and height 2 span y 0 to 2.
            box.size = new Vector3(width, 2, depth);
            foreach (float yaw in doorYaws)
            {
                Doorway doorway = new GameObject("Doorway " + yaw).AddComponent<Doorway>();
                doorway.transform.SetParent(tile.transform, false);
                doorway.transform.localRotation = Quaternion.Euler(0, yaw, 0);
                // The yaw turns forward onto the side the door faces: yaw 0 gives +z and yaw 90
                // gives about +x.
                Vector3 side = doorway.transform.localRotation * Vector3.forward;
                // Half the tile's size along that side puts the door on its edge: the 4 by 4
                // room's yaw 90 door lands near (2, 0, 0), and a corridor's yaw 180 door at (0, 0,
                // -2).
                doorway.transform.localPosition = new Vector3(side.x * width / 2, 0, side.z * depth / 2);
            }
            return tile;
        }

        static TileSet Set(params GameObject[] prefabs)
        {
            TileSet set = ScriptableObject.CreateInstance<TileSet>();
            foreach (GameObject prefab in prefabs)
            {
                // Weight 1 for every prefab gives each the same chance in the set.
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
            // With randomizing off, Seed decides the layout, so seed 1 gives the same tiles on
            // every run.
            generator.ShouldRandomizeSeed = false;
            generator.Seed = seed;
            generator.Generate();
            Assert.Equal(GenerationStatus.Complete, generator.Status);
            // Only tiles placed under Root are returned, not the prefabs themselves.
            return generator.Root.GetComponentsInChildren<Tile>();
        }

        static Tile[] MainPath(Tile[] tiles)
        {
            // Ordering by PathDepth puts the start tile first and the goal tile last.
            return tiles.Where(t => t.Placement.IsOnMainPath).OrderBy(t => t.Placement.PathDepth).ToArray();
        }

        [Fact]
        public void ShipCrossingTilesRaisesTileChangesAndLogsMainPathProgress()
        {
            Tile[] main = MainPath(Generate(1));
            GameObject ship = new GameObject("Ship");
            ship.AddComponent<Rigidbody>().isKinematic = true;
            ship.AddComponent<ShipBehaviors>();
            List<string> changes = new List<string>();
            // No DungenCharacter is added here, so it comes along with ShipBehaviors.
            ship.GetComponent<DungenCharacter>().OnTileChanged += (character, previous, next) =>
                changes.Add((previous == null ? "none" : previous.Placement.PathDepth.ToString()) + ">" + next.Placement.PathDepth);

            // A second frame in the same tile raises nothing.
            ship.transform.position = main[0].Placement.Bounds.center;
            PlayerLoop.Step(2);
            ship.transform.position = main[1].Placement.Bounds.center;
            PlayerLoop.Step();
            float middle = LevelDirector.Instance.CurrentMapProgress;
            // Jumping from tile 1 straight to the goal skips the tiles between, so one event from
            // depth 1 to the last depth is expected.
            ship.transform.position = main[main.Length - 1].Placement.Bounds.center;
            PlayerLoop.Step();

            Assert.Equal(new[] { "none>0", "0>1", "1>" + (main.Length - 1) }, changes);
            Assert.Equal(main[1].Placement.NormalizedPathDepth, middle);
            // At the goal, the last tile on the main path, the progress reaches 1.
            Assert.Equal(1f, LevelDirector.Instance.CurrentMapProgress);
        }
    }
}
