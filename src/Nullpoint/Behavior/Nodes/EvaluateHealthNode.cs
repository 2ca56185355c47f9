/*
 * Evaluation node that compares the entity's current health with a fixed value. It takes output 0
 * when the comparison holds and output 1 otherwise.
 */
namespace RENNOTIA.Nullpoint.Behavior.Nodes
{
    [RENNOTIA.Behavior.BehaviorNodeMenu("Eval/Evaluate Health")]
    public class EvaluateHealthNode : RENNOTIA.Behavior.Nodes.EvaluationBehaviorNode
    {
        // ===== FIELDS =====
        public float health;
        public RENNOTIA.Behavior.Evaluator eval = RENNOTIA.Behavior.Evaluator.LessThan;

        // ===== CONSTRUCTORS =====
        public EvaluateHealthNode()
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
            // This local shadows the eval field, so the field is reached through this.eval below.
            RENNOTIA.Behavior.FloatEvaluator eval = new RENNOTIA.Behavior.FloatEvaluator();
            eval.a = ai.Entity.healthMod.CurrentHealth();
            eval.b = health;
            // With the default LessThan, a threshold of 30 and current health of 25 give 25 < 30,
            // so the result is 0.
            return eval.Evaluate(this.eval) ? 0 : 1;
        }
    }
}
