/*
 * Fades a set of wall pieces out of the way and back in as a unit. Awake attaches an occluder to
 * every child collider on the wall layer and registers this group with each linked group, so the
 * linked group lists it as a dependency. SetOccluder sets the fade target and swaps materials on
 * every occluder. UpdateVisuals is called every frame while the group is active: it eases alpha
 * toward the target, restores the target to 1 once the group has gone maxTime without being hit,
 * and switches itself off and flags itself for removal when fully faded back in. The flag stays
 * set until Release.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.Nullpoint {
    public class CrewOcclusionGroup : MonoBehaviour {
        private float targetAlpha = 1f;
        private float alpha = 1f;

        /// <summary>
        /// Links are reversed in Awake: this group registers itself with each listed group, so each
        /// listed group's Dependencies contain this one.
        /// </summary>
        [SerializeField, Tooltip("Whenever any group in this collection is activated, this group will be activated as well. Good for corner pieces.")]
        private CrewOcclusionGroup[] linkedGroups;
        /// <summary>
        /// Returns a new array on each call.
        /// </summary>
        public CrewOcclusionGroup[] Dependencies { get { return addWhenActivated.ToArray(); } }

        private CrewOccluder[] _occluders;
        private List<CrewOcclusionGroup> addWhenActivated = new List<CrewOcclusionGroup>();

        private void Awake() {
            List<CrewOccluder> occl = new List<CrewOccluder>();

            var cols = GetComponentsInChildren<Collider>();

            for (int i = 0; i < cols.Length; i++) {
                // Only colliders on the WallRendered layer get an occluder; a collider on any
                // other layer is never faded.
                if (cols[i].gameObject.layer == Layer.WallRendered) {
                    var go = cols[i].gameObject;
                    // AddComponent runs the new occluder's Awake right away, so its material
                    // copies exist before the group uses it.
                    var o = go.AddComponent<CrewOccluder>();
                    o.AddToGroup(this);
                    occl.Add(o);
                }
            }
            _occluders = occl.ToArray();

            // Each group registers during its own Awake, so a group's Dependencies are complete
            // only after every group linking to it has woken.
            for (int i = 0; i < linkedGroups.Length; i++) {
                if (linkedGroups[i] != null) {
                    linkedGroups[i].NotifyWhenActivated(this);
                } else {
                    Debug.LogWarning("Occlusion group:" + gameObject.name + " has a null reference.", gameObject);
                }
            }
        }

        /// <summary>
        /// Repeated registrations are ignored, so a group appears at most once.
        /// </summary>
        public void NotifyWhenActivated(CrewOcclusionGroup group) {
            if (!addWhenActivated.Contains(group)) {
                addWhenActivated.Add(group);
            }
        }

        /// <summary>
        /// Clears the flag set in UpdateVisuals; the manager calls this after dropping the group
        /// from its active list.
        /// </summary>
        public void Release() {
            canRemove = false;
        }

        public void SetOccluder(bool on) {
            active = on;
            // A target of 0 makes UpdateVisuals fade the walls out; 1 fades them back in.
            targetAlpha = on ? 0f : 1f;

            for (int i = 0; i < _occluders.Length; i++) {
                if (_occluders[i] != null) {
                    _occluders[i].SetOccluder(on);
                }
            }
        }

        private bool active;
        private bool canRemove;

        [NonSerialized]
        public float timeSinceLastOccluded;

        /// <summary>
        /// Also zeroes each dependent group's timer, so linked pieces stay faded for as long as
        /// this group keeps being hit.
        /// </summary>
        public void ResetOcclusionTime() {
            timeSinceLastOccluded = 0f;

            for (int i = 0; i < addWhenActivated.Count; i++) {
                if (addWhenActivated[i] != null) {
                    addWhenActivated[i].timeSinceLastOccluded = 0f;
                }
            }
        }

        public void UpdateVisuals(float maxTime, float fadeSpeed) {
            float dt = Time.deltaTime * fadeSpeed;

            // Mathf.Lerp clamps its factor to 0..1, so alpha moves a fraction of the remaining gap
            // each frame: with deltaTime 0.02 and fadeSpeed 1 it goes 1, 0.98, 0.9604 and only
            // approaches the target.
            alpha = Mathf.Lerp(alpha, targetAlpha, dt);

            // The timer is zeroed whenever a ray hits the group; after maxTime seconds without a
            // hit the target goes back to 1 and the fade-in begins.
            if (timeSinceLastOccluded >= maxTime) {
                targetAlpha = 1f;
            }

            // The lerp has already run this frame, so right after activation alpha is below 0.999
            // unless deltaTime times fadeSpeed is under 0.001. The 0.999 threshold ends a fade-in
            // that would otherwise never reach exactly 1.
            if (active && alpha >= 0.999f) {
                canRemove = true;
                SetOccluder(false);
            } else {
                for (int i = 0; i < _occluders.Length; i++) {
                    if (_occluders[i] != null) {
                        _occluders[i].UpdateVisuals(alpha);
                    }
                }
            }

            // This uses plain deltaTime rather than the fade-scaled dt, so maxTime is in seconds
            // whatever fadeSpeed is.
            timeSinceLastOccluded += Time.deltaTime;
        }

        /// <summary>
        /// True from the frame the fade-in completes until Release is called.
        /// </summary>
        public bool FlaggedForRemoval { get { return canRemove; } }
    }
}
