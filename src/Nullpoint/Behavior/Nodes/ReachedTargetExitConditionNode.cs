/*
 * Graph node that creates a reached-target exit condition, bound to this node, each time one is
 * requested.
 */
namespace RENNOTIA.Nullpoint.Behavior.Nodes
{
    [RENNOTIA.Behavior.BehaviorNodeMenu("Exit Conditions/Reached Target")]
    public class ReachedTargetExitConditionNode : RENNOTIA.Behavior.Nodes.ExitConditionBehaviorNode
    {
        public ReachedTargetExitConditionNode() { }
        public override RENNOTIA.Behavior.BehaviorExitCondition GetExitCondition()
        {
            return new ExitConditions.ReachedTargetExitCondition(this);
        }
    }
}
