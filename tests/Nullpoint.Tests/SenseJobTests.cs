using System.Collections.Generic;
using RENNOTIA.Nullpoint.Hearing;
using Nullpoint.Start;
using UnityEngine;
using Xunit;

namespace Nullpoint.Tests
{
    [Collection("Global state")]
    public class SenseJobTests
    {
        [Fact]
        public void FootstepsMakeNoisesAndSightFollowsTheCrewBothWays()
        {
            using (var level = new JobLevel())
            {
                var distances = new List<float>();
                level.Monster.hearingMod.RegisterForHearableEvents(e => distances.Add(Vector3.Distance(e.origin, level.Monster.transform.position) - e.intensity));
                var all = new List<HearableEvent>();
                HearingManager.instance.RegisterForHearableEvents(all.Add);
                Program.Event("key down H");
                Program.Event("key up H");
                Assert.DoesNotContain(level.Monster, level.Crew.los_Manager.VisibleEntities);

                // Walking north: the walk's animation events make footstep noises of the crew's layer (2 loud).
                Program.Event("click world 0 0 4 right");
                level.RunUntil(() => level.Crew.los_Manager.VisibleEntities.Contains(level.Monster), 900);
                Assert.Contains(all, e => e.layer == Hearable.Crew && e.intensity == 2);
                // The member's sight took the Shambler in as it came in range, and the Shambler's sight the member.
                Assert.Contains(level.Monster, level.Crew.los_Manager.VisibleEntities);
                level.RunUntil(() => level.Monster.los_Manager.VisibleEntities.Contains(level.Crew), 300);
                Assert.Contains(level.Crew, level.Monster.los_Manager.VisibleEntities);

                // What the Shambler's hearing module passed on came from within its range: its hearing (8) plus the noise.
                Assert.All(distances, d => Assert.True(d < 8));
                Assert.Empty(level.Errors);
            }
        }
    }
}
