/*
 * Links a collider to the DestructableEntity above it, so a hit on the collider can be traced to
 * that entity, checked for friendly fire and used for an instant kill from a kill plane.
 */
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Environment;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Modules
{
    [RequireComponent(typeof(Collider))]
    public class HitBoxModule : BaseModule<DestructableEntity>
    {
        public Collider Collider { get; protected set; }

        protected override void Awake()
        {
            // init is here because we don't using the BaseModule functionality with RequireComponent
            Entity = GetComponentInParent<DestructableEntity>();
            // The cached collider comes from this GameObject, which RequireComponent guarantees
            // has one.
            Collider = GetComponent<Collider>();
        }

        public bool EvaluateFriendlyFire(Visibility layersToImpact)
        {
            return Entity.EvaluateMask(layersToImpact);
        }

        public void Kill(KillPlane killPlane)
        {
            var damageData = new DamageData();
            damageData.fromBleedOut = false;
            // Damage is one above current health, so the hit takes the entity past zero; for
            // example, 40 health receives 41 damage.
            damageData.damage = (Entity.healthMod.CurrentHealth() + 1);
            damageData.fxParent = Entity.transform;
            // No damage effects are shown, and the kill plane serves as both source transform and
            // origin.
            damageData.showDamageFX = false;
            damageData.origin = killPlane.transform.position;
            damageData.source = null;
            damageData.sourceTransform = killPlane.transform;
            damageData.sourceWeapon = null;
            damageData.weaponItem = null;
            damageData.damageLayers = Entity.VisibilityLayer;

            Entity.healthMod.RemoveHealth(damageData);
        }
    }
}
