/*
 * Modifier node that tries to equip a configured weapon and then immediately continues along
 * output 0 on success or output 1 on failure. Equipping is attempted only when the animation
 * module has a Fire layer for the weapon. A warning is logged both when that layer is missing and
 * when the inventory equip call fails.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Behavior.Nodes
{
    [RENNOTIA.Behavior.BehaviorNodeMenu("Modifier/Equip Weapon")]
    public class EquipWeaponNode : RENNOTIA.Behavior.Nodes.ModifierBehaviorNode
    {
        // ===== FIELDS =====
        public Items.WeaponItem weapon;

        /// <summary>
        /// The label order matches the path indices passed to ExitByPath: 0 for equipped, 1 for
        /// failed.
        /// </summary>
        private string[] outputLabels = new string[] { "Weapon Equipped", "Equip Failed" };

        // ===== CONSTRUCTORS =====
        public EquipWeaponNode()
        {

        }

        // ===== PROPERTIES =====
        public override string[] OutputLabels {
            get { return outputLabels; }
        }

        public override LanleVan.Vignette.Graph.OutputRule OutputRule {
            get { return LanleVan.Vignette.Graph.OutputRule.Static(2); }
        }

        // ===== METHODS =====
        public override RENNOTIA.Behavior.BehaviorAction Enter(RENNOTIA.Behavior.IBehaviorActor actor, object context)
        {
            AIBehaviors ai = actor as AIBehaviors;
            // Stays false on every failure path, which routes to output 1.
            bool equipped = false;

            if (ai.Entity.animationMod.HasWeaponLayer(weapon, Modules.LayerType.Fire))
            {
                equipped = ai.Entity.inventory.EquipWeaponByWeaponItem(weapon);
                if (!equipped)
                {
                    Debug.LogWarning(string.Format("{0} failed to equip weapon: {1} because its not in the entity's inventory.",
                                                   actor.Name,
                                                   weapon == null ? "null" : weapon.name));
                }
            }
            else
            {
                Debug.LogWarning(string.Format("{0} failed to equip weapon: {1} because animation layer: {2} is unsupported.",
                                               actor.Name,
                                               weapon.name,
                                               weapon.AnimationType));
            }

            // Enters the chosen child at once and returns that child's action, so this node never
            // remains the running action.
            return ExitByPath(equipped ? 0 : 1, actor, null, context).Enter(actor, context);
        }
    }
}
