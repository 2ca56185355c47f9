using RENNOTIA.Core;

namespace RENNOTIA.Behavior.Nodes
{
    /// <summary>
    /// A child of an action node: it makes one exit condition for each action of its parent, and
    /// its single output is where the graph goes when that condition fires.
    /// </summary>
    public abstract class ExitConditionBehaviorNode : BehaviorNode
    {
        protected static readonly Notify Log = NotifyManager.GetInstance<ExitConditionBehaviorNode>();

        public abstract BehaviorExitCondition GetExitCondition();

        /// <summary>
        /// Entered directly, it passes on to its output at once.
        /// </summary>
        public override BehaviorAction Enter(IBehaviorActor actor, object context)
        {
            return Exit(actor, null, context).Enter(actor, context);
        }
    }
}
