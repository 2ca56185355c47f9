using System.Linq;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Serialization;
using Nullpoint.Start;
using UnityEngine;
using Xunit;

namespace Nullpoint.Tests
{
    [Collection("Global state")]
    public class AttackJobTests
    {
        [Fact]
        public void AClickOnTheShamblerShootsItDeadAndEReloadsFromCarriedAmmo()
        {
            using (var level = new JobLevel())
            {
                int monsters = LevelDirector.Instance.All<MonsterId>().Count;
                // The Shambler under the cursor: an attack order; the member closes in and fires.
                Vector3 monster = level.Monster.transform.position;
                Program.Event($"click world {monster.x} 0.9 {monster.z}");
                level.RunUntil(() => level.Monster.healthMod.IsDead(), 1800);

                Assert.Empty(level.Errors);
                // Three pistol bullets of 10 took its 30 health (three more missed it on the move); the death action made it a
                // dead entity, no longer tracked.
                Assert.True(level.Monster.healthMod.IsDead());
                Assert.Equal(Layer.DeadEntity, level.Monster.gameObject.layer);
                Assert.Equal(monsters - 1, LevelDirector.Instance.All<MonsterId>().Count);
                Assert.Equal(4, level.Crew.weaponMod.Weapon.Ammo);

                // E with no ammo carried: the reload is refused, the clip unchanged.
                Program.Event("key down E");
                Program.Event("key up E");
                Program.Frames(120);
                Assert.Equal(4, level.Crew.weaponMod.Weapon.Ammo);

                // With a box of rounds, E reloads the clip from it.
                Item ammo = Resources.Load<Item>("Items/PistolAmmo");
                bool full;
                level.Crew.inventory.AddItem(ammo.GenerateDefaultItemState(), null, false, out full);
                Program.Event("key down E");
                Program.Event("key up E");
                Program.Frames(120);
                Assert.Equal(10, level.Crew.weaponMod.Weapon.Ammo);

                // Its death clock (DespawnAfterDeath) then takes the body away.
                Program.Frames(300);
                Assert.True(level.Monster == null);
                Assert.Empty(level.Errors);
            }
        }

        [Fact]
        public void FiringAtWillTheMemberReEngagesTheShamblerBackInSightAndAClickOnTheOtherAimsAtIt()
        {
            using (var level = new JobLevel())
            {
                var member = level.Crew.behavior;
                // H lifts the hold fire; in the door of its room the member's passive attack takes the Shambler.
                Program.Event("key down H");
                Program.Event("key up H");
                Program.Event("click world 0 0 5 right");
                level.RunUntil(() => member.TargetEntity == level.Monster, 600);
                Assert.Same(level.Monster, member.TargetEntity);

                // Out of sight it is dropped; back in sight it is engaged again.
                Vector3 at = level.Monster.transform.position;
                level.Monster.transform.position = at + new Vector3(0, 0, 100);
                level.RunUntil(() => member.TargetEntity == null, 60);
                Assert.Null(member.TargetEntity);
                level.Monster.transform.position = at;
                Program.Frames(60);
                Assert.Same(level.Monster, member.TargetEntity);

                // A click on the other Shambler (no attack center) aims at it, not at the target the passive attack set.
                var other = LevelDirector.Instance.All<MonsterId>().Select(m => m.CompoundEntity).First(m => m != level.Monster);
                Vector3 there = other.transform.position;
                Program.Event($"click world {there.x} 0.9 {there.z}");
                Assert.Same(other.transform, member.Target);
                Assert.Empty(level.Errors);
            }
        }
    }
}
