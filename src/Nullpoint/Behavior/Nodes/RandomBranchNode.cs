/*
 * Evaluation node that picks one of its outputs uniformly at random. The number of outputs is
 * variable.
 */
using RENNOTIA.Core;

namespace RENNOTIA.Nullpoint.Behavior.Nodes
{
    [RENNOTIA.Behavior.BehaviorNodeMenu("Eval/Random Branch")]
    public class RandomBranchNode : RENNOTIA.Behavior.Nodes.EvaluationBehaviorNode
    {
        // ===== DATA =====
        private static readonly Notify Log = NotifyManager.GetInstance<RandomBranchNode>();

        // ===== PROPERTIES =====
        public override LanleVan.Vignette.Graph.OutputRule OutputRule {
            get { return LanleVan.Vignette.Graph.OutputRule.Variable(); }
        }

        // ===== METHODS =====
        public override int Evaluate(RENNOTIA.Behavior.IBehaviorActor actor)
        {
            // The integer overload of Random.Range excludes the upper bound, so three children
            // give 0, 1 or 2.
            return UnityEngine.Random.Range(0, Children.Length);
        }
    }
}
