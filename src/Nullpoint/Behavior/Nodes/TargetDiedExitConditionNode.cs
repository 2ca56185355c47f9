/*
 * Graph node that supplies a new target-died exit condition on each request.
 */
namespace RENNOTIA.Nullpoint.Behavior.Nodes
{
    [RENNOTIA.Behavior.BehaviorNodeMenu("Exit Conditions/Target Died")]
    public class TargetDiedExitConditionNode : RENNOTIA.Behavior.Nodes.ExitConditionBehaviorNode
    {
        public TargetDiedExitConditionNode() { }
        public override RENNOTIA.Behavior.BehaviorExitCondition GetExitCondition()
        {
            return new ExitConditions.TargetDiedExitCondition(this);
        }
    }
}
