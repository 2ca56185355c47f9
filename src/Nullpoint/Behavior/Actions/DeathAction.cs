/*
 * Runs an entity's death sequence once, on Start. The entity is made invisible and removed from
 * all line-of-sight tracking. Each optional module that is present is then disabled, converted or
 * cleared: controls and collider, ragdoll, movement, health, inventory and sight, behavior targets
 * and weapon attack. Finally the GameObject moves to the dead-entity layer.
 */
using UnityEngine;
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;

namespace RENNOTIA.Nullpoint.Behavior.Actions
{
    public class DeathAction : NpAction
    {
        private CompoundEntity entity;

        /// <summary>
        /// An empty exit-condition array is passed, so this action has no exit conditions of its
        /// own.
        /// </summary>
        public DeathAction(AIBehaviors actor, ActionBehaviorNode node) : base(actor, new BehaviorExitCondition[0], node)
        {
            entity = actor.Entity;
        }

        public override void Start()
        {
            base.Start();

            if (entity.losDependentRenderer != null)
            {
                entity.losDependentRenderer.Disable();
            }

            entity.ChangeVisibilityLayer(VisibleEntity.Invisible);
            entity.RemoveFromAllLOS();

            var debugger = entity.GetModule<ActionDebugger>();
            if (debugger != null)
            { debugger.enabled = false; }

            if (entity.controller != null)
            { entity.controller.enabled = false; }

            if (entity.hitbox != null)
            { entity.hitbox.Collider.enabled = false; }

            if (entity.ragdollMod != null)
            { entity.ragdollMod.ConvertToRagdoll(); }

            if (entity.agent != null)
            { entity.agent.Kill(); }

            // The IsDead check keeps Die from being called when the health module already reports
            // the entity dead.
            if (entity.healthMod != null && !entity.healthMod.IsDead())
            { entity.healthMod.Die(); }

            if (entity.sanityBleeder != null)
            { entity.sanityBleeder.Disable(); }

            if (entity.inventory != null)
            { entity.inventory.DropAll(); }

            if (entity.los_Manager != null)
            { entity.los_Manager.OnDeath(); }

            if (entity.behavior != null) 
            {
                entity.behavior.Target = null;
                entity.behavior.TargetEntity = null;
            }

            if (entity.weaponMod != null)
            { entity.weaponMod.ClearAttack(); }

            entity.gameObject.layer = Layer.DeadEntity;
        }
    }
}
