/*
 * Evaluation node that counts the visible entities matching the aggro mask and lying within the
 * equipped weapon's maximum range. It then compares that count with numInRange.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Behavior.Nodes
{
    [RENNOTIA.Behavior.BehaviorNodeMenu("Eval/Evaluate Targets In Range Node")]
    public class EvaluateTargetsInRangeNode : RENNOTIA.Behavior.Nodes.EvaluationBehaviorNode
    {
        // ===== FIELDS =====
        public Visibility aggroMask;
        public RENNOTIA.Behavior.Evaluator evaluator;
        public int numInRange;
        private RENNOTIA.Behavior.IntEvaluator intEval;

        public float health;

        // ===== CONSTRUCTORS =====
        public EvaluateTargetsInRangeNode()
        {

        }

        // ===== PROPERTIES =====
        public override LanleVan.Vignette.Graph.OutputRule OutputRule {
            get { return LanleVan.Vignette.Graph.OutputRule.Static(2); }
        }

        // ===== METHODS =====
        public override int Evaluate(RENNOTIA.Behavior.IBehaviorActor actor)
        {
            AIBehaviors ai = actor as AIBehaviors;
            intEval = new RENNOTIA.Behavior.IntEvaluator();
            // a holds the running count and b holds the configured threshold.
            intEval.a = 0;
            intEval.b = numInRange;

            // foreach casts each visible entity to DestructableEntity, so a visible entity of any
            // other type throws InvalidCastException.
            foreach (DestructableEntity t in ai.Entity.los_Manager.VisibleEntities)
            {
                if (t.EvaluateMask(aggroMask) && ai.Entity.weaponMod.GetDistanceToTarget(t.transform) <= ai.Entity.weaponMod.Weapon.Item.MaxRange)
                {
                    intEval.a++;
                }
            }

            // With LessThan, a count of 3 against numInRange 2 fails the comparison and returns 1.
            return intEval.Evaluate(evaluator) ? 0 : 1;
        }
    }
}
