using LanleVan.Vignette.Graph;

namespace RENNOTIA.Behavior.Nodes
{
    /// <summary>
    /// A branch: Evaluate picks the output, and the child on it is entered in the same call.
    /// </summary>
    public abstract class EvaluationBehaviorNode : BehaviorNode
    {
        public override OutputRule OutputRule
        {
            get { return OutputRule.Static(2); }
        }

        /// <summary>
        /// The index of the output to leave through.
        /// </summary>
        public abstract int Evaluate(IBehaviorActor actor);

        public override BehaviorAction Enter(IBehaviorActor actor, object context)
        {
            return ExitByPath(Evaluate(actor), actor, null, context).Enter(actor, context);
        }
    }
}
