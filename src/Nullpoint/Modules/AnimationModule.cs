/*
 * Drives an entity's Animator. Each LateUpdate decides whether root motion applies and moves the
 * "Velocity" parameter toward the value given to SetTargetVelocity at limited rates. When the
 * equipped weapon changes, it sets the weights of layers named after the weapon's animation type
 * and layer type, and zeroes every other layer except layer 0 and layers whose names contain
 * "ignore". It also reports whether an animation event came from a weighted layer and whether a
 * clip dominates the current base-layer state. Start subscribes to weapon changes, OnEnable
 * subscribes again only after Start has run, and OnDisable unsubscribes.
 */
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Combat;
using RENNOTIA.Nullpoint.Items;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Modules {

    /// <summary>
    /// Entity from BaseModule supplies agent and weaponMod, so a CompoundEntity must be present.
    /// </summary>
    [RequireComponent(typeof(CompoundEntity))]
    public class AnimationModule : BaseModule<CompoundEntity> {

        protected static readonly Notify Log = NotifyManager.GetInstance(typeof(AnimationModule));

        #region Fields

        /// <summary>
        /// Start only warns when this is null; the other methods use it without checking.
        /// </summary>
        public Animator AgentAnimator;

        [Tooltip("Disable root motion when the agent isn't moving. (State is not equal to one.)")]
        public bool DisableRootMotionStationary;

		public const string HUDDLED_TO_STANDING_STATE = "Huddled to Standing Idle Relaxed";

        /// <summary>
        /// Set by PlaySanityDeath and never cleared here; while true, root motion stays on whatever
        /// DisableRootMotionStationary says.
        /// </summary>
        private bool IsSanityDying = false;

        /// <summary>
        /// Unity calls OnEnable before Start, so without this flag the first OnEnable would
        /// subscribe the handler a second time.
        /// </summary>
        private bool hasStarted = false;

        [Tooltip("Enforces a maximum acceleration on Velocity. Used to smooth changes in the Velocity blend pose.")]
        public float MaxAccelPerSecond = 5f;
        /// <summary>
        /// The rate at which Velocity falls toward a lower target; MaxAccelPerSecond is the rate
        /// when rising.
        /// </summary>
        public float MaxDecelPerSecond = 10f;

        /// <summary>
        /// Both weights are 1 and nothing in this class changes them, so the matched fire and pose
        /// layers are fully on.
        /// </summary>
        private float fireLayerWeight = 1f;
        private float poseLayerWeight = 1f;

        private float targetVelocity = 0;
        /// <summary>
        /// Filled by UpdatePrimaryMovementClip from base-layer clip info.
        /// </summary>
        private AnimatorClipInfo[] currentClipInfo;

        private AnimationClip primaryMovementClip;

        #endregion

        public void SetTargetVelocity(float newVel) {
            this.targetVelocity = newVel;
        }

        public void PlaySanityDeath() {
            IsSanityDying = true;
            this.AgentAnimator.SetTrigger("SanityDeath");
        }

        private void LateUpdate() {
            if (DisableRootMotionStationary && !IsSanityDying) {
                // Root motion stays on while the agent moves, and also during the
                // huddled-to-standing state on layer 0 so that transition can move the body.
                AgentAnimator.applyRootMotion = Entity.agent.MoveState == MovableAgent.MoveStateType.Moving || AgentAnimator.GetCurrentAnimatorStateInfo(0).IsName(HUDDLED_TO_STANDING_STATE);
            } else if (IsSanityDying) {
                AgentAnimator.applyRootMotion = true;
            } 
            
            // With MaxAccelPerSecond 5 and 50 frames per second, Velocity rises 0.1 per frame, so
            // going from 0 to 2 takes 20 frames; falling at 10 takes 0.2 per frame.
            float currentVel = AgentAnimator.GetFloat("Velocity");
            if (targetVelocity > currentVel) {
                currentVel += MaxAccelPerSecond * Time.deltaTime;
                // The clamp stops the step from passing the target; when the values are equal
                // neither branch runs and nothing is written.
                if (currentVel > targetVelocity) {
                    currentVel = targetVelocity;
                }
                this.AgentAnimator.SetFloat("Velocity", currentVel);
            } else if (targetVelocity < currentVel) {
                currentVel -= MaxDecelPerSecond * Time.deltaTime;
                if (currentVel < targetVelocity) {
                    currentVel = targetVelocity;
                }
                this.AgentAnimator.SetFloat("Velocity", currentVel);
            }
        }

        private void Start() {

            if (this.AgentAnimator == null) {
                Debug.LogWarning("Animation Module is present, but no Animator has been hooked up on " + gameObject.name);
            }
            // Without a weapon module every weighted layer is zeroed, as for an unarmed entity.
            if (Entity.weaponMod != null) {
                SetWeaponAnimationLayers(Entity.weaponMod.Weapon);
            } else {
                SetWeaponAnimationLayers(null);
            }
            RegisterEvents();
            hasStarted = true;

        }

        private void RegisterEvents() {
            if (Entity.weaponMod != null) {
                // Subscribed only when a weapon module exists; OnDisable checks the same condition
                // before removing the handler.
                Entity.weaponMod.EquipmentChanged += this.WeaponChangedEvent;
            }
        }

        private void OnEnable() {
            if (hasStarted) {
                RegisterEvents();
            }
        }

        private void OnDisable() {
            if (Entity.weaponMod != null) {
                Entity.weaponMod.EquipmentChanged -= this.WeaponChangedEvent;
            }
        }

        private void WeaponChangedEvent(WeaponController newWeapon) {
            SetWeaponAnimationLayers(newWeapon);
        }

        public bool IsEventFromActiveFireLayer(AnimationEvent eventInfo) {
            // Checks only the "Standing Fire" and "Crouched Fire" states.
            return IsHashFromActiveLayer(eventInfo, "Standing Fire", "Crouched Fire");
        }

        public bool IsHashFromActiveLayer(AnimationEvent eventInfo, params string[] list) {
            int eventStateHash = eventInfo.animatorStateInfo.fullPathHash;

            for (int layer = 0; layer < this.AgentAnimator.layerCount; layer++) {
                for (int j = 0; j < list.Length; j++) {
                    // Builds "LayerName.StateName", the form Animator uses for full path hashes,
                    // such as "Base Layer.Standing Fire", and compares its hash with the event's
                    // state hash.
                    string statePath = this.AgentAnimator.GetLayerName(layer) + "." + list[j];
                    int statePathHash = Animator.StringToHash(statePath);
                    if (statePathHash == eventStateHash) {
                        float layerWeight = this.AgentAnimator.GetLayerWeight(layer);
                        // The first layer whose path matches decides the result, even if its
                        // weight is zero and a later layer also matches.
                        return layerWeight > Mathf.Epsilon;
                    }
                }
            }

            return false;
        }

        public bool IsLayerActive(string layerName) {
            // GetLayerIndex gives -1 for an unknown name, so unknown layers count as inactive.
            int layer = this.AgentAnimator.GetLayerIndex(layerName);

            if (layer >= 0) {
                float layerWeight = this.AgentAnimator.GetLayerWeight(layer);
                return layerWeight > Mathf.Epsilon;
            }

            return false;
        }

        public bool HasWeaponLayer(WeaponItem newWeapon, LayerType layerType) {
            if (newWeapon == null) {
                // A null weapon counts as having the layer, since no weapon layer is needed.
                return true;
            }

            return GetLayerIndex(newWeapon.AnimationType, layerType) != -1;
        }

        private void SetWeaponAnimationLayers(WeaponController newWeapon) {
            if (newWeapon != null) {
                // Either index is -1 when no layer has the name, and then no layer in the loop
                // matches it.
                int fireLayerIdx = GetLayerIndex(newWeapon.Item.AnimationType, LayerType.Fire);
                int poseLayerIdx = GetLayerIndex(newWeapon.Item.AnimationType, LayerType.Pose);

                // Starting at 1 leaves the base layer's weight alone; the "ignore" test is
                // case-insensitive because the name is lowercased.
                for (int i = 1; i < AgentAnimator.layerCount; i++) {

                    if (!AgentAnimator.GetLayerName(i).ToLower().Contains("ignore")) {
                        float weight = 0;

                        if (i == fireLayerIdx) {
                            weight = fireLayerWeight;
                        }
                        // If the fire and pose names resolve to the same layer, the pose weight is
                        // the one applied.
                        if (i == poseLayerIdx) {
                            weight = poseLayerWeight;
                        }

                        AgentAnimator.SetLayerWeight(i, weight);
                    }
                }

            } else {
                for (int i = 1; i < AgentAnimator.layerCount; i++) {

                    if (!AgentAnimator.GetLayerName(i).ToLower().Contains("ignore")) {
                        AgentAnimator.SetLayerWeight(i, 0);
                    }
                }
            }
        }

        private int GetLayerIndex(WeaponItem.WeaponAnimationType animType, LayerType layerType) {
            // Layer names are the enum names joined by a space: an animation type X with
            // LayerType.Fire looks up "X Fire".
            return AgentAnimator.GetLayerIndex(animType.ToString() + " " + layerType.ToString());
        }

        private bool DoesCurrentStateUseClip(AnimationClip clip, AnimatorClipInfo[] clipInfo) {
            for (int i = 0; i < clipInfo.Length; i++) {
                if (clipInfo[i].clip == clip) {
                    return true;
                }
            }
            return false;
        }

        public void UpdatePrimaryMovementClip(AnimationClip clip) {
            // Cleared first, so if the current state does not use the clip the primary clip stays
            // null.
            primaryMovementClip = null;
            currentClipInfo = this.AgentAnimator.GetCurrentAnimatorClipInfo(0);
            bool usesClip = false;

            //Make sure the current state uses this clip, or else it can't be the primary clip
            if (DoesCurrentStateUseClip(clip, this.currentClipInfo)) {
                usesClip = true;
            }

            if (!usesClip) {
                return;
            }

            //Get the most prominent clip, and set it as the primary clip
            float mostImportantWeight = -1f;
            // Picks the highest-weighted clip in the state; the strict comparison keeps the first
            // clip on ties. For weights 0.3 and 0.7 the second is chosen.
            for (int i = 0; i < this.currentClipInfo.Length; i++) {
                if (this.currentClipInfo[i].weight > mostImportantWeight) {
                    mostImportantWeight = this.currentClipInfo[i].weight;

                    if (primaryMovementClip != currentClipInfo[i].clip) {
                        primaryMovementClip = currentClipInfo[i].clip;
                    }
                }
            }
        }

        public bool IsPrimaryMovementClip(AnimationClip clip) {

            // A null clip returns false before the Animator is queried.
            if (clip == null) {
                return false;
            }

            // Recomputed on every call from the Animator's current base-layer clips instead of
            // relying on a cached value.
            UpdatePrimaryMovementClip(clip);

            return primaryMovementClip == clip;
        }

    }

}
