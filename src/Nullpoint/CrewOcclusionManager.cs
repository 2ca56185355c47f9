/*
 * Each frame, finds wall groups standing between this camera and tracked crew members and fades
 * them out. LateUpdate first drops fully restored groups at a fixed interval. Then, for each crew
 * member near enough and inside the viewport, it casts a ray from this object to the crew member.
 * Every hit group, along with its dependencies, is added to the active list and turned
 * transparent, and its timer is reset. Finally it advances the fade of every active group. A
 * second instance in the scene throws in Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Core;

namespace RENNOTIA.Nullpoint {
    public class CrewOcclusionManager : MonoBehaviour {
        protected static readonly Notify Log = NotifyManager.GetInstance<CrewOcclusionManager>();

        public bool debug;

        public static CrewOcclusionManager Instance { get; private set; }

        /// <summary>
        /// Seconds a group may go without being hit before it starts fading back in.
        /// </summary>
        public float maxOcclusionTime = 1f;
        private Camera cam;
        /// <summary>
        /// Layers the occlusion rays test; any hit on these layers marks the crew member occluded,
        /// even if the collider hit has no CrewOccluder.
        /// </summary>
        public LayerMask raycastMask;

        /// <summary>
        /// Seconds between passes that remove fully restored groups from activeGroups.
        /// </summary>
        public float cleanupInterval = 1f;
        private float timeSinceLastCleanup;

        public float occluderFadeSpeed = 1f;

        /// <summary>
        /// Compared against viewport z, which is the depth in world units in front of the camera.
        /// </summary>
        public float maxOccludeeDistance = 150f;

        /// <summary>
        /// Filled by TrackCrew and emptied by StopTracking, without duplicates.
        /// </summary>
        private List<CrewOccludeeModule> trackedCrew= new List<CrewOccludeeModule>();
        /// <summary>
        /// Groups being faded or restored; each appears once, and only these receive UpdateVisuals.
        /// </summary>
        private List<CrewOcclusionGroup> activeGroups = new List<CrewOcclusionGroup>();

        private void Awake() {
            if (Instance != null) { throw new Exception("Singleton Error."); }
            Instance = this;

            cam = GetComponent<Camera>();
        }

        public void TrackCrew(CrewOccludeeModule crew) {
            if (!trackedCrew.Contains(crew)) {
                trackedCrew.Add(crew);
            }
        }

        public void StopTracking(CrewOccludeeModule crew) {
            trackedCrew.Remove(crew);
        }

        private void LateUpdate() {
            timeSinceLastCleanup += Time.deltaTime;

            if(timeSinceLastCleanup >= cleanupInterval) {
                // Loops over a copy because entries are removed from activeGroups inside the loop.
                var ag = activeGroups.ToArray();
                for(int i = 0; i < ag.Length; i++) {
                    if(ag[i].FlaggedForRemoval) {
                        activeGroups.Remove(ag[i]);
                        // Without Release, a group hit again later would still carry its flag and
                        // be dropped at the next cleanup while still faded.
                        ag[i].Release();
                    }
                }

                timeSinceLastCleanup = 0f;
            }

            for(int i = 0; i < trackedCrew.Count; i++) {
                // Reset every frame so the flag reflects only this frame's raycast.
                trackedCrew[i].occluded = false;
                var screenPos = cam.WorldToViewportPoint(trackedCrew[i].transform.position);

                // Crew members that are too far away are skipped before the screen test, so
                // onScreen keeps whatever value an earlier frame left.
                if(screenPos.z > maxOccludeeDistance) {
                    continue;
                }

                // Viewport x and y run from 0 to 1 across the view; for example (1.2, 0.5) lies to
                // the right of the screen and counts as off screen.
                if (screenPos.x < 0 || screenPos.x > 1 || screenPos.y < 0 || screenPos.y > 1) {
                    trackedCrew[i].onScreen = false;
                    continue;
                }

                trackedCrew[i].onScreen = true;

                var sp = transform.position;
                var ep = trackedCrew[i].transform.position;

                var vec = ep - sp;

                // Casts only as far as the crew member, so walls beyond the crew are not hit.
                var hits = Physics.RaycastAll(transform.position, vec, vec.magnitude, raycastMask);

                if (hits != null && hits.Length > 0) {
                    trackedCrew[i].occluded = true;

                    for (int j = 0; j < hits.Length; j++) {
                        var occluder = hits[j].collider.GetComponent<CrewOccluder>();
                        if (occluder == null)
                            continue;

                        var group = occluder.GetOcclusionGroup();

                        if (group == null)
                            continue;

                        // The timer is reset on every hit, even for a group that is already
                        // active, which keeps it faded while the line of sight stays blocked.
                        group.ResetOcclusionTime();

                        // Only a newly added group swaps its materials and pulls in its
                        // dependencies. Dependencies are followed one level deep, and one that is
                        // already active is left as it is.
                        if (!activeGroups.Contains(group)) {
                            activeGroups.Add(group);

                            group.SetOccluder(true);
                            var deps = group.Dependencies;
                            for(int deIdx = 0; deIdx < deps.Length; deIdx++) {
                                if (!activeGroups.Contains(deps[deIdx])) {
                                    activeGroups.Add(deps[deIdx]);
                                    deps[deIdx].SetOccluder(true);
                                }
                            }
                        }
                    }
                }
            }

            // Runs after the raycasts, so groups hit this frame already have their timers reset.
            for (int i = 0; i < activeGroups.Count; i++) {
                activeGroups[i].UpdateVisuals(maxOcclusionTime, occluderFadeSpeed);
            }
        }

        private void OnDrawGizmos() {
            if (!debug)
                return;

            if (trackedCrew != null) {
                for (int i = 0; i < trackedCrew.Count; i++) {
                    // White means on screen and black off screen; red replaces either when the
                    // crew member is occluded.
                    Gizmos.color = trackedCrew[i].onScreen ? Color.white : Color.black;
                    Gizmos.color = trackedCrew[i].occluded ? Color.red : Gizmos.color;

                    // Each line points at the crew member but is always drawn maxOccludeeDistance
                    // long, not at the real distance.
                    var dir = Vector3.Normalize(trackedCrew[i].transform.position - transform.position) * maxOccludeeDistance;
                    Gizmos.DrawLine(transform.position, transform.position + dir);
                }
            }
        }
    }
}
