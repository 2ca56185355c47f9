using System;
using System.Collections.Generic;
using System.Linq;
using Nullpoint.Start;
using Nullpoint.Start.Scenes;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Nullpoint.Tests
{
    /// <summary>
    /// A new game of seed "nullpoint" played through start's scene builders: the starting member Kim at 0 0 -2 holds the
    /// pistol, and a Shambler (the Room tile's EnemySpawnMarker) stands in the room to the north at 2 0 12.
    /// </summary>
    internal sealed class JobLevel : GameTest
    {
        public JobLevel()
        {
            Program.RegisterScenes();
            SceneManager.LoadScene(BootScene.Name);
            Play("run 10", "click MainMenu/Canvas/Default/NewCycle", "run 1", "click MainMenu/Canvas/NewCycle/Seed",
                "type nullpoint", "click MainMenu/Canvas/NewCycle/Confirm", "run 220", "type Kim", "key down Return", "key up Return",
                "click world 0 0.9 -2");
            Crew = CrewManager.current.initialCrewMember;
            Monster = UnityEngine.Object.FindObjectsOfType<MonsterId>().Select(m => m.CompoundEntity).OrderBy(m => m.transform.position.z).First();
        }

        public CompoundEntity Crew { get; private set; }
        public CompoundEntity Monster { get; private set; }

        /// <summary>The exceptions logged.</summary>
        public List<string> Errors { get { return _exceptions; } }

        /// <summary>Runs frames until the condition holds (or the limit), noting the monster's actions as they change.</summary>
        public void RunUntil(Func<bool> done, int limit, List<string> monsterActions = null)
        {
            for (int i = 0; i < limit && !done(); i++)
            {
                Program.Frames(1);
                string action = Monster ? Monster.aiBehavior.CurrentAction.GetType().Name : null;
                if (monsterActions != null && action != null && (monsterActions.Count == 0 || monsterActions[monsterActions.Count - 1] != action)) monsterActions.Add(action);
            }
        }
    }

    [Collection("Global state")]
    public class EnemyJobTests
    {
        [Fact]
        public void TheShamblerIdlesAndWandersThenSeesTheCrewChasesAndClawsThem()
        {
            using (var level = new JobLevel())
            {
                var actions = new List<string>();
                // Standing, the member holds its fire, so only the Shambler fights.
                level.RunUntil(() => actions.Contains("WanderAction"), 600, actions);
                // Walking north into the door of its room brings the member into its sight.
                Program.Event("click world 0 0 5 right");
                level.RunUntil(() => level.Crew.healthMod.CurrentHealth() < level.Crew.healthMod.MaxHealth, 1200, actions);

                Assert.Empty(level.Errors);
                // The graph's order: idle and wander until the member enters its sight, chase it, claw it once in reach.
                int wander = actions.IndexOf("WanderAction"), chase = actions.IndexOf("ChaseTargetAction"), attack = actions.IndexOf("AttackTargetAction");
                Assert.True(wander >= 0 && chase > wander && attack > chase, string.Join(" ", actions));
                Assert.Same(level.Crew, level.Monster.aiBehavior.TargetEntity);
                // One swing of the claws: the weapon's damage off the member's health.
                Assert.Equal(level.Crew.healthMod.MaxHealth - 4, level.Crew.healthMod.CurrentHealth());
            }
        }
    }
}
