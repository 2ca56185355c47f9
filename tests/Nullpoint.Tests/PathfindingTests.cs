using System.Collections.Generic;
using System.Reflection;
using Pathfinding;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Hearing;
using RENNOTIA.Nullpoint.Modules;
using UnityEngine;
using Xunit;

namespace Nullpoint.Tests
{
    /// <summary>
    /// The A* stand-in through the game's users: the ship's MovableAgent walking its paths, the
    /// HearingModule measuring the walking way to a sound, a DoorIEOController cutting the graph.
    /// The level is a 12 x 8 floor split at x = 6 by a wall from z = 0 to 6, leaving a gap from z = 6 to 8.
    /// </summary>
    [Collection("Global state")]
    public class PathfindingTests
    {
        static readonly Vector3 West = new Vector3(3, 0, 1);
        static readonly Vector3 East = new Vector3(9, 0, 1);

        public PathfindingTests()
        {
            PlayerLoop.Reset();
            Box("Floor", Layer.Floor, new Vector3(6, -0.5f, 4), new Vector3(12, 1, 8));
            Box("Wall", Layer.Wall, new Vector3(6, 1, 3), new Vector3(0.4f, 2, 6));
            // As LevelGenerator's RecastAStar and ScanAStar do once the level is built.
            AstarPath astar = new GameObject("A*").AddComponent<AstarPath>();
            astar.astarData.recastGraph.SnapForceBoundsToScene();
            astar.Scan();
        }

        static GameObject Box(string name, int layer, Vector3 centre, Vector3 size)
        {
            GameObject go = new GameObject(name);
            go.layer = layer;
            go.transform.position = centre;
            go.AddComponent<BoxCollider>().size = size;
            return go;
        }

        /// <summary>
        /// A ship entity as its prefab joins the parts: the target is set before it wakes, as the
        /// inspector would, so MovableAgent does not load a move target of its own.
        /// </summary>
        static MovableAgent Ship(Vector3 position)
        {
            GameObject go = new GameObject("Ship");
            go.SetActive(false);
            go.transform.position = position;
            go.AddComponent<Rigidbody>().isKinematic = true;
            go.AddComponent<AnimationModule>().AgentAnimator = go.AddComponent<Animator>();
            go.AddComponent<ShipBehaviors>();
            MovableAgent agent = go.AddComponent<MovableAgent>();
            agent.target = new GameObject("Ship MoveTarget").transform;
            go.SetActive(true);
            return agent;
        }

        /// <summary>
        /// Steps frames until the agent reports reaching its target (at most 10 s), recording whether
        /// it ever stood inside the wall.
        /// </summary>
        static bool WalkUntilReached(MovableAgent agent, ref int reached)
        {
            bool throughWall = false;
            for (int i = 0; i < 600 && reached == 0; i++)
            {
                PlayerLoop.Step();
                Vector3 p = agent.transform.position;
                throughWall |= p.x > 5.8f && p.x < 6.2f && p.z < 6;
            }
            return throughWall;
        }

        [Fact]
        public void ShipWalksAroundTheWallToItsTargetAndStopsThere()
        {
            MovableAgent ship = Ship(West);
            int reached = 0;
            ship.ReachedTarget += () => reached++;

            ship.StartNewMove(East);
            bool throughWall = WalkUntilReached(ship, ref reached);
            Vector3 end = ship.transform.position;
            PlayerLoop.Step(30);

            Assert.False(throughWall);
            Assert.Equal(1, reached);
            Assert.InRange(Vector3.Distance(end, East), 0, ship.endReachedDistance + 0.01f);
            Assert.Equal(end, ship.transform.position);
        }

        [Fact]
        public void ClosedDoorCutsTheWayAndOpeningItRestoresIt()
        {
            // The door reads GameManager.current when enabled; a manager with no scene root is not a
            // generated level, so the door is initialized here as the generator's Initialized call would.
            GameObject manager = new GameObject("GameManager");
            manager.SetActive(false);
            GameManager.current = manager.AddComponent<GameManager>();
            GameManager.current.SceneHandle = manager.AddComponent<SceneHandle>();
            GameObject doorway = Box("Door", Layer.Door, new Vector3(6, 1, 7), new Vector3(0.4f, 2, 2));
            doorway.SetActive(false);
            DoorIEOController door = doorway.AddComponent<DoorIEOController>();
            typeof(DoorIEOController).GetField("doorAnimator", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(door, doorway.AddComponent<Animator>());
            doorway.SetActive(true);
            door.Initialize();

            MovableAgent ship = Ship(West);
            int reached = 0, failed = 0;
            ship.ReachedTarget += () => reached++;
            ship.PathFailed += () => failed++;

            ship.StartNewMove(East);
            PlayerLoop.Step(60);
            Assert.Equal(1, failed);
            Assert.Equal(West, ship.transform.position);

            door.SetState(true);
            ship.StartNewMove(East);
            WalkUntilReached(ship, ref reached);
            Assert.Equal(1, failed);
            Assert.Equal(1, reached);
            Assert.InRange(Vector3.Distance(ship.transform.position, East), 0, ship.endReachedDistance + 0.01f);
        }

        [Fact]
        public void HearingCountsTheWalkingWayNotTheStraightLine()
        {
            new GameObject("Hearing").AddComponent<HearingManager>();
            HearingModule ear = new GameObject("Listener").AddComponent<HearingModule>();
            ear.transform.position = new Vector3(4, 0, 1);
            ear.HearingAbility = 4;
            ear.HearingMask = Hearable.Crew;
            List<Vector3> heard = new List<Vector3>();
            ear.RegisterForHearableEvents(e => heard.Add(e.origin));
            PlayerLoop.Step();

            // Both are 3-4 m away in a straight line; the second is behind the wall, some 12 m on foot.
            Vector3 sameSide = new Vector3(4, 0, 4.5f);
            Vector3 behindWall = new Vector3(8, 0, 1);
            HearingManager.instance.OnHearableEvent(new HearableEvent { layer = Hearable.Crew, intensity = 1, origin = sameSide });
            HearingManager.instance.OnHearableEvent(new HearableEvent { layer = Hearable.Crew, intensity = 1, origin = behindWall });
            PlayerLoop.Step(3);

            Assert.Equal(new[] { sameSide }, heard);
        }
    }
}
