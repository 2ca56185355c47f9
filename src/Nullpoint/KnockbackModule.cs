/*
 * Pushes an entity when knocked back. It applies an impulse to a non-kinematic rigidbody, or else
 * adds to an impact vector that LateUpdate feeds to the character controller and decays each
 * frame. While the animator's Knockback flag is set, new knockbacks are ignored; this class only
 * ever sets that flag to true.
 */
using UnityEngine;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Actions;

namespace RENNOTIA.Nullpoint
{
    [RequireComponent(typeof(CompoundEntity))]
    public class KnockbackModule : BaseModule<CompoundEntity>
    {
        [Tooltip("Mass of the object is a character controller instead of a rigidbody is being used.")]
        public float ControllerMass = 3;
        private static float ControllerForceMultiplier = 100f;

        private Vector3 impact = Vector3.zero;

        public void Knockback(Vector3 direction, float force)
        {
            ActionDebugger.LogTrace(Entity.behavior, this, "Attempting knockback");
            if (!Entity.animationMod.AgentAnimator.GetBool("Knockback"))
            {

                if (Entity.Rigidbody != null && !Entity.Rigidbody.isKinematic)
                {

                    ActionDebugger.LogTrace(Entity.behavior, this, "Rigidbody detected");
                    Entity.Rigidbody.AddForce(force * direction, ForceMode.Impulse);
                    Entity.animationMod.AgentAnimator.SetBool("Knockback", true);
                    Entity.animationMod.AgentAnimator.SetFloat("KnockbackForce", force);
                }
                else if (Entity.controller != null)
                {
                    ActionDebugger.LogTrace(Entity.behavior, this, "CharactedController knockback");
                    AddImpact(direction, force);

                    Entity.animationMod.AgentAnimator.SetBool("Knockback", true);
                    Entity.animationMod.AgentAnimator.SetFloat("KnockbackForce", force);
                }
            }
        }

        private void LateUpdate()
        {
            if (Entity.controller != null)
            {
                // Below a magnitude of 0.2, the leftover impact is neither applied nor decayed any
                // further.
                if (impact.magnitude > 0.2F)
                {
                    // The Lerp keeps (1 - 5·deltaTime) of the impact each frame, which is about 92
                    // percent at 60 fps.
                    if (impact.magnitude > 0.2F) Entity.controller.SimpleMove(impact * Time.deltaTime);
                    // consumes the impact energy each cycle:
                    impact = Vector3.Lerp(impact, Vector3.zero, 5 * Time.deltaTime);
                }
                
            }
        }

        /// <summary>
        /// For example, force 2 with ControllerMass 3 adds 2 × 100 / 3 ≈ 66.7 along the normalized
        /// direction, with any downward component flipped upward first.
        /// </summary>
        private void AddImpact(Vector3 dir, float force)
        {
            float impactForce = force * ControllerForceMultiplier;
            if (dir.y < 0) dir.y = -dir.y; // reflect down force on the ground
            impact += dir.normalized * impactForce / ControllerMass;
        }



    }
}
