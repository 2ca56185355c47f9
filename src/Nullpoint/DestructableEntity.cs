using UnityEngine;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Serialization;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Actions;

namespace RENNOTIA.Nullpoint
{
	/// <summary>
	/// Destructable base class. Destructibles will normally have a default
	/// reaction to destruction. Destructible base is meant to be the simplest destructible.
	/// A landmass, a distinct and stationary building, etc. Any sort of object that remains
	/// destructible with a minimal set of modules required for proper functionality.
	/// </summary>
	public class DestructableEntity : VisibleEntity
    {
        [HideInInspector] public HitBoxModule hitbox;
        [HideInInspector] public HealthModule healthMod;
        [HideInInspector] public KnockbackModule knockbackMod;
        [HideInInspector] public PoiseModule poiseMod;
        [HideInInspector] public RagdollModule ragdollMod;
        [HideInInspector] public AttackCenterModule attackCenterMod;
        public IDestructable destructable;
        [HideInInspector] public SoundEventListener soundListener;
        [HideInInspector] public DeathClockModule deathClock;

        /// <summary>
        /// Aims at the attack center when one exists, otherwise falls back to the base targeting
        /// position.
        /// </summary>
        public override Transform TargetingPosition{
            get{
                if(attackCenterMod != null)
                {
                    return attackCenterMod.center;
                }

                return base.TargetingPosition;
            }
        }

        /// <summary>
        /// Every module reference may be null when that component is absent; callers such as the
        /// death clock and emissive death module rely on healthMod being present.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            hitbox = GetComponentInChildren<HitBoxModule>();
            healthMod = GetComponent<HealthModule>();
            knockbackMod = GetComponent<KnockbackModule>();
            ragdollMod = GetComponent<RagdollModule>();
            attackCenterMod = GetComponent<AttackCenterModule>();
            poiseMod = GetComponent<PoiseModule>();
            deathClock = GetComponent<DeathClockModule>();

            // Looks on the root first, then in children, so a listener placed on a child object is
            // still found.
            soundListener = GetComponent<SoundEventListener>();
            if(soundListener == null)
            {
                soundListener = GetComponentInChildren<SoundEventListener>();
            }
        }
    }
}
