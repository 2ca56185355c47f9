/*
 * Evaluation node that branches on whether a configured weapon is currently equipped in the
 * entity's inventory. It takes output 0, labelled True, when the weapon is equipped, and output 1,
 * labelled False, otherwise.
 */
namespace RENNOTIA.Nullpoint.Behavior.Nodes
{
    [RENNOTIA.Behavior.BehaviorNodeMenu("Eval/Evaluate Equipped Weapon")]
    public class EvaluateEquippedWeaponNode : RENNOTIA.Behavior.Nodes.EvaluationBehaviorNode
    {
        // ===== FIELDS =====
        public Items.WeaponItem weapon;

        /// <summary>
        /// The label order must match the indices returned by Evaluate.
        /// </summary>
        private string[] outputLabels = new string[] { "True", "False" };

        // ===== CONSTRUCTORS =====
        public EvaluateEquippedWeaponNode()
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
        public override int Evaluate(RENNOTIA.Behavior.IBehaviorActor actor)
        {
            AIBehaviors ai = actor as AIBehaviors;
            return ai.Entity.inventory.IsWeaponEquipped(weapon) ? 0 : 1;
        }
    }
}
