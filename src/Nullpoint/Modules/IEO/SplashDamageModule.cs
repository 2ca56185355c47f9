/*
 * Deals explosion damage around its entity when OnDeath is called. Colliders inside blastRadius
 * are matched to the entities that own their HitBoxModule, and each entity is handled once.
 * Damage, knockback and poise loss are scaled by aoeFalloff, evaluated at how close the entity is
 * to the centre. Afterwards a noise is emitted through the HearableModule and the entity is
 * removed from line of sight.
 */
using System.Collections.Generic;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Modules;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Modules.IEO
{
    /// <summary>
    /// Splash damage emitter for items that explode into smithereens.
    /// </summary>
    [RequireComponent(typeof(HearableModule))]
    public class SplashDamageModule : BaseModule<Nullpoint.DestructableEntity>
    {
        /// <summary>
        /// Physics layers the overlap sphere tests; colliders on other layers are never considered.
        /// </summary>
        public LayerMask layerMask;

        [Tooltip("Type of Entities this will send Damage to.")]
        [EnumFlags]
        public Visibility damageMask;

        /// <summary>
        /// Each max value is multiplied by the falloff curve's output.
        /// </summary>
        [Header("Distance Comparison")]
        public float maxDamage;
        public float maxKnockback;
        public float maxPoiseDamage;
        public float blastRadius;
        /// <summary>
        /// Sampled at 1 at the blast centre down to 0 at the edge of blastRadius.
        /// </summary>
        public AnimationCurve aoeFalloff;

        [Header("Hearable Event")]
        public float loudness;

        private HearableModule hearable;

        private void OnEnable()
        {
            // Looked up on the entity's GameObject each time this module is enabled.
            hearable = Entity.GetComponent<HearableModule>();
        }

        /// <summary>
        /// Applies falloff damage, knockback and poise loss once to every matching entity in range,
        /// then makes a noise and leaves line of sight.
        /// </summary>
        public void OnDeath()
        {
            // Trigger colliders are ignored.
            var hitCollliders = Physics.OverlapSphere(Entity.TargetingPosition.position, blastRadius, layerMask.value, QueryTriggerInteraction.Ignore);
            var hitEntities = new HashSet<object>();
            for (int i = 0; i < hitCollliders.Length; ++i)
            {
                var hitBox = hitCollliders[i].GetComponent<HitBoxModule>();
                // HashSet.Add returns false for an entity already hit, so further hit boxes of the
                // same entity are skipped.
                if (hitBox && hitBox.Entity.EvaluateMask(damageMask) && hitEntities.Add(hitBox.Entity))
                {
                    var distance = hitBox.Entity.Position.position - Entity.TargetingPosition.position;
                    // Closeness runs from 1 at the centre to 0 at the radius. For example, radius
                    // 10 and distance 4 give 0.6, so a linear curve with maxDamage 100 deals 60.
                    var scale = 1.0f - Mathf.Clamp01((distance.magnitude / blastRadius));
                    var aoeValue = aoeFalloff.Evaluate(scale);

                    var knockback = aoeValue * maxKnockback;
                    var damage = aoeValue * maxDamage;
                    var poiseDmg = aoeValue * maxPoiseDamage;

                    if (hitBox.Entity.knockbackMod)
                        hitBox.Entity.knockbackMod.Knockback(distance.normalized, knockback);

                    if (hitBox.Entity.poiseMod)
                        hitBox.Entity.poiseMod.RemovePoise(poiseDmg);

                    var dData = new DamageData()
                    {
                        damage = damage,
                          damageLayers = damageMask,
                          fromBleedOut = false,
                        aggroLayer = Entity.VisibilityLayer,
                          origin = Entity.Position.position
                    };

                    // An entity with several hit boxes inside the sphere is damaged only once.
                    hitBox.Entity.healthMod.RemoveHealth(dData);
                }
            }

            // Make sound
            if (hearable != null)
                hearable.MakeNoise(this.Entity.Position.position, hearable.HearableLayer, loudness);

            // Stop claiming to exist
            Entity.RemoveFromAllLOS();
        }
    }
}
