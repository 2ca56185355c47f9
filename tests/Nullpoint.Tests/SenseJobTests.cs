using System.Collections.Generic;
using RENNOTIA.Nullpoint.Hearing;
using RENNOTIA.Nullpoint.Managers;
using Nullpoint.Start;
using UnityEngine;
using Xunit;

namespace Nullpoint.Tests
{
    [Collection("Global state")]
    public class SenseJobTests
    {
        [Fact]
        public void FootstepsAndShotsMakeNoisesAndSightAndFogFollowTheCrewButNotThroughWalls()
        {
            using (var level = new JobLevel())
            {
                var heard = new List<HearableEvent>();
                level.Monster.hearingMod.RegisterForHearableEvents(heard.Add);
                var all = new List<HearableEvent>();
                HearingManager.instance.RegisterForHearableEvents(all.Add);
                Assert.DoesNotContain(level.Monster, level.Crew.los_Manager.VisibleEntities);

                // Beside the door the member comes within the Shambler's sight volume (all round it), but the wall is between.
                Program.Event("click world 3 0 4 right");
                level.RunUntil(() => level.Monster.los_Manager.PossibleEntities.Contains(level.Crew), 600);
                Program.Frames(120);
                Assert.Contains(level.Crew, level.Monster.los_Manager.PossibleEntities);
                Assert.DoesNotContain(level.Crew, level.Monster.los_Manager.VisibleEntities);

                // Walking into the door: the walk's animation events make footstep noises of the crew's layer (2 loud).
                Program.Event("click world 0 0 4 right");
                level.RunUntil(() => level.Crew.los_Manager.VisibleEntities.Contains(level.Monster), 900);
                Assert.Contains(all, e => e.layer == Hearable.Crew && e.intensity == 2);
                // The member's sight took the Shambler in as it came in range, and the Shambler's sight the member.
                Assert.Contains(level.Monster, level.Crew.los_Manager.VisibleEntities);
                level.RunUntil(() => level.Monster.los_Manager.VisibleEntities.Contains(level.Crew), 300);
                Assert.Contains(level.Crew, level.Monster.los_Manager.VisibleEntities);

                // The member's fog marker followed it on the fog plane, on the layer the fog's cameras draw.
                Transform marker = level.Crew.fow.marker.transform;
                Vector3 at = level.Crew.transform.position;
                Assert.Equal(new Vector3(at.x, FogOfWarManager.Instance.fogPlaneHeight, at.z), marker.position);
                Assert.NotEqual(0, FogOfWarManager.Instance.fowCamera.cullingMask & (1 << marker.gameObject.layer));

                // An attack order: the pistol's shot is a noise of 10, which the Shambler's hearing passes on.
                Vector3 monster = level.Monster.transform.position;
                Program.Event($"click world {monster.x} 0.9 {monster.z}");
                level.RunUntil(() => heard.Exists(e => e.intensity == 10), 300);
                Assert.Contains(heard, e => e.layer == Hearable.Crew && e.intensity == 10);

                // What the Shambler's hearing module passed on came from within its range: its hearing (8) plus the noise.
                Assert.All(heard, e => Assert.True(Vector3.Distance(e.origin, level.Monster.transform.position) - e.intensity < 8));
                Assert.Empty(level.Errors);
            }
        }
    }
}
