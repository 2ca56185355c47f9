using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.UI;
using Nullpoint.Start;
using UnityEngine;
using Xunit;

namespace Nullpoint.Tests
{
    [Collection("Global state")]
    public class DeathJobTests
    {
        [Fact]
        public void TheLastMemberClawedToDeathLeavesTheCrewAndTheResetScreenShows()
        {
            using (var level = new JobLevel())
            {
                // Unarmed (its pistol dropped through the item menu) the member cannot fight back when clawed.
                Program.Event("click Substrate_Shell01/Canvas/PortraitContainer/Portrait(Clone)[1]/Inventory/Slot0 right");
                Program.Event("click Substrate_Shell01/Canvas/Menus/ItemMenuLoader/ItemMenu(Clone)/Layout/Drop");
                Program.Event("click world 0 0 5 right");
                level.RunUntil(() => level.Crew.healthMod.IsDead(), 2400);
                Program.Frames(2);

                Assert.Empty(level.Errors);
                // Three swings of 4 took the 10 health: the death action ran and the member left the crew, the last one.
                Assert.IsType<DeathAction>(level.Crew.crewBehavior.CurrentCommandAction);
                Assert.Equal(Layer.DeadEntity, level.Crew.gameObject.layer);
                Assert.False(CrewManager.current.Contains(level.Crew));
                Assert.True(CrewManager.current.IsCrewEmpty);
                Assert.Contains(level.Crew.stats.Name, LevelDirector.Instance.Casualties.All);
                Assert.NotNull(Object.FindObjectOfType<ResetMenuController>());
                // With its target dead the Shambler left its attack for its graph's head.
                Assert.IsNotType<RENNOTIA.Nullpoint.Behavior.Actions.AttackTargetAction>(level.Monster.aiBehavior.CurrentAction);
            }
        }
    }
}
