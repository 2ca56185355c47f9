using System.Linq;
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Audio;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Serialization;
using RENNOTIA.Nullpoint.UI;
using Nullpoint.Start;
using UnityEngine;
using Xunit;

namespace Nullpoint.Tests
{
    [Collection("Global state")]
    public class SanityJobTests
    {
        [Fact]
        public void TheShamblerInSightBleedsSanityAndAtZeroTheMemberTurnsIntoOne()
        {
            using (var level = new JobLevel())
            {
                SanityAudio audio = GameManager.current.SanityVisualizer.sound;
                Program.Event("click world 0 0 5 right");
                level.RunUntil(() => level.Crew.sanity.CurrentSanity < 1, 900);

                // The member's sight took in the Shambler; each tick its bleeder's penalty, by distance, comes off.
                Assert.Contains(level.Monster, level.Crew.los_Manager.VisibleEntities);
                Assert.True(level.Crew.sanity.CurrentSanity < 1 && level.Crew.sanity.CurrentSanity > 0.9f);

                // The camera's visualizer takes each loss as its intensity (fading with the camera's distance) and passes it,
                // decaying, to the sanity music before each render: the ticks grow until the first layer plays and fades in.
                Assert.False(audio.layer1.isPlaying);
                level.RunUntil(() => audio.layer1.volume > 0.2f, 600);
                Assert.True(audio.layer1.isPlaying && audio.layer1.volume > 0.2f);
                Assert.False(audio.layer2.isPlaying);

                // At zero the insanity action runs its timer: the member leaves the crew and a Shambler stands there.
                Vector3 at = level.Crew.transform.position;
                int monsters = LevelDirector.Instance.All<MonsterId>().Count;
                level.Crew.sanity.RemoveSanity(level.Crew.sanity.CurrentSanity, false);
                Assert.IsType<InsanityAction>(level.Crew.crewBehavior.CurrentCommandAction);
                Program.Frames(200);

                Assert.Empty(level.Errors);
                // That critical loss took the intensity to its most: every layer plays.
                Assert.True(audio.layer3.isPlaying);
                Assert.False(level.Crew.gameObject.activeSelf);
                Assert.True(CrewManager.current.IsCrewEmpty);
                Assert.Equal(monsters + 1, LevelDirector.Instance.All<MonsterId>().Count);
                Assert.Contains(LevelDirector.Instance.All<MonsterId>(), m => Vector3.Distance(m.transform.position, at) < 0.5f);
                Assert.NotNull(Object.FindObjectOfType<ResetMenuController>());
            }
        }

        [Fact]
        public void ASedativeRestoresItsSanityOverItsApplicationAndIsRefusedAtFullSanity()
        {
            using (var level = new JobLevel())
            {
                SanityModule sanity = level.Crew.sanity;
                Assert.False(sanity.RequestUseSedative());

                level.Crew.inventory.AddItem(Resources.Load<Item>("Items/Sedative").GenerateDefaultItemState(), null, false, out bool full);
                InventorySlot slot = level.Crew.inventory.GetSlotsContainingItem(Resources.Load<Item>("Items/Sedative"))[0];
                sanity.RemoveSanity(0.5f, false);
                Assert.True(sanity.RequestUseSedative());
                sanity.ApplySedative(slot, null);
                Program.Frames(300);

                Assert.Empty(level.Errors);
                Assert.Equal(0.8f, sanity.CurrentSanity, 2);
            }
        }
    }
}
