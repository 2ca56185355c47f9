using System;
using System.Collections.Generic;
using DunGen;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Modules;
using UnityEngine;
using Xunit;

namespace Nullpoint.Tests
{
    /// <summary>
    /// A crew member's commands run as the game's command actions, on a scanned floor, frame by
    /// frame.
    /// </summary>
    [Collection("Global state")]
    public class CommandActionTests : IDisposable
    {
        readonly List<string> _exceptions = new List<string>();

        public CommandActionTests()
        {
            PlayerLoop.Reset();
            Application.logMessageReceived += OnLog;
            BehaviorGraphTests.BuildFloor();
        }

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            PlayerLoop.Reset();
        }

        void OnLog(string message, string stackTrace, LogType type)
        {
            if (type == LogType.Exception) _exceptions.Add(message + "\n" + stackTrace);
        }

        /// <summary>
        /// A prefab of the modules the crew's command actions reach, spawned while its acquisition
        /// is in progress. Its overhead GUI stays off, as it does until a crew member is acquired.
        /// </summary>
        static CrewAgentBehaviors SpawnCrew(bool deployed = false)
        {
            var go = new GameObject("Crew Member");
            go.SetActive(false);
            go.AddComponent<Rigidbody>();
            go.AddComponent<CompoundEntity>();
            go.AddComponent<MovableAgent>().target = new GameObject("Crew MoveTarget").transform;
            go.AddComponent<AnimationModule>().AgentAnimator = go.AddComponent<Animator>();
            go.AddComponent<HealthModule>();
            go.AddComponent<WeaponModule>();
            go.AddComponent<StatsModule>();
            go.AddComponent<GUIModule>().enabled = false;
            go.AddComponent<CrewAcquisitionModule>();
            go.AddComponent<DungenCharacter>();
            go.AddComponent<CrewAgentBehaviors>();
            var los = new GameObject("LoS");
            los.transform.SetParent(go.transform, false);
            los.AddComponent<LoSManager>();

            GameObject crew = UnityEngine.Object.Instantiate(go);
            crew.SetActive(true);
            CompoundEntity entity = crew.GetComponent<CompoundEntity>();
            entity.acquisition.AcquireInProgress();
            if (deployed)
            {
                // As a save of a deployed crew member is loaded.
                entity.agent.EnterDeploy();
            }
            return entity.crewBehavior;
        }

        /// <summary>Runs frames, noting each new current action.</summary>
        static void Run(CrewAgentBehaviors crew, int frames, List<string> seen)
        {
            for (int i = 0; i < frames; i++)
            {
                PlayerLoop.Step();
                string name = crew.CurrentCommandAction.GetType().Name;
                if (seen.Count == 0 || !ReferenceEquals(crew.CurrentCommandAction, _last)) seen.Add(name);
                _last = crew.CurrentCommandAction;
            }
        }

        static CommandAction _last;

        [Fact]
        public void MoveAndDeployRunsItsChainInOrderAndStandingUpEndsInIdle()
        {
            CrewAgentBehaviors crew = SpawnCrew();
            var seen = new List<string>();
            Run(crew, 2, seen);

            crew.Entity.agent.target.position = new Vector3(4, 0, 0);
            crew.CommandMoveAndDeploy(Vector3.forward);
            Run(crew, 300, seen);

            Assert.Equal(new[] { "CrewIdleAction", "MoveAction", "EnterDeployAction", "DeployedIdleAction" }, seen);
            Assert.True(Vector3.Distance(new Vector3(4, 0, 0), crew.transform.position) < 0.5f);
            Assert.True(crew.Entity.agent.IsDeployed);

            seen.Clear();
            crew.CommandSetDeployState(false);
            Run(crew, 120, seen);

            Assert.Empty(_exceptions);
            Assert.Equal(new[] { "ExitDeployAction", "MoveAction", "CrewIdleAction" }, seen);
            Assert.False(crew.Entity.agent.IsDeployed);
        }

        [Fact]
        public void AnActionIllegalAfterTheCurrentOneIsRefusedAndTheCurrentOneGoesOn()
        {
            CrewAgentBehaviors crew = SpawnCrew(deployed: true);
            var seen = new List<string>();
            Run(crew, 2, seen);
            CommandAction deployedIdle = crew.CurrentCommandAction;

            Assert.Throws<IllegalActionTransitionException>(() => deployedIdle.Override(new EnterDeployAction(crew, Vector3.forward)));
            Assert.Throws<IllegalActionTransitionException>(() => deployedIdle.Insert(new EnterDeployAction(crew, Vector3.forward)));

            // Still running, it takes a legal command: standing up first, as a move out of deploy must.
            crew.CommandSetDeployState(false);
            Run(crew, 2, seen);

            Assert.Empty(_exceptions);
            Assert.Equal(new[] { "DeployedIdleAction", "ExitDeployAction" }, seen);
        }

        [Fact]
        public void AStoppedMoveFallsBackToIdleAndAnInsertedOneResumesTheActionItInterrupted()
        {
            CrewAgentBehaviors crew = SpawnCrew();
            var seen = new List<string>();
            Run(crew, 2, seen);
            crew.Entity.agent.target.position = new Vector3(8, 0, 0);
            crew.CommandMove();
            Run(crew, 10, seen);
            crew.CommandStop();
            Run(crew, 2, seen);
            CommandAction idle = crew.CurrentCommandAction;

            crew.Entity.agent.target.position = new Vector3(0, 0, 3);
            idle.Insert(new MoveAction(crew));
            Run(crew, 120, seen);

            Assert.Empty(_exceptions);
            Assert.Equal(new[] { "CrewIdleAction", "MoveAction", "CrewIdleAction", "MoveAction", "CrewIdleAction" }, seen);
            Assert.Same(idle, crew.CurrentCommandAction);
            Assert.True(Vector3.Distance(new Vector3(0, 0, 3), crew.transform.position) < 0.5f);
        }
    }
}
