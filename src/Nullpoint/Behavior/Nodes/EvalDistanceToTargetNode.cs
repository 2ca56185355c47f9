/*
 * Evaluation node that compares the weapon module's distance to the current target against a fixed
 * threshold. It picks output 0 when the comparison holds and 1 otherwise.
 */
namespace RENNOTIA.Nullpoint.Behavior.Nodes
{
    [RENNOTIA.Behavior.BehaviorNodeMenu("Eval/Evaluate Distance To Target")]
    public class EvalDistanceToTargetNode : RENNOTIA.Behavior.Nodes.EvaluationBehaviorNode
    {
        // ===== FIELDS =====
        public float distance;
        public RENNOTIA.Behavior.Evaluator evaluator = RENNOTIA.Behavior.Evaluator.LessThanEqualTo;
        private RENNOTIA.Behavior.FloatEvaluator floatEval;

        // ===== CONSTRUCTORS =====
        public EvalDistanceToTargetNode()
        {

        }

        // ===== PROPERTIES =====
        public override LanleVan.Vignette.Graph.OutputRule OutputRule {
            get { return LanleVan.Vignette.Graph.OutputRule.Static(2); }
        }

        // ===== METHODS =====
        public override int Evaluate(RENNOTIA.Behavior.IBehaviorActor actor)
        {
            // Direct cast, and the target entity must be non-null before Position is read below.
            AIBehaviors ai = (AIBehaviors)actor;
            floatEval = new RENNOTIA.Behavior.FloatEvaluator();
            floatEval.a = ai.Entity.weaponMod.GetDistanceToTarget(ai.TargetEntity.Position);
            floatEval.b = distance;
            // With the default LessThanEqualTo, a distance of 4 against a threshold of 5 holds and
            // returns 0.
            return floatEval.Evaluate(evaluator) ? 0 : 1;
        }
    }
}
