/*
 * Graph node that creates an empty exit condition, tied to this node, on each GetExitCondition
 * call.
 */
namespace RENNOTIA.Nullpoint.Behavior.Nodes
{
    [RENNOTIA.Behavior.BehaviorNodeMenu("Exit Conditions/Empty Exit")]
    public class EmptyExitConditionNode : RENNOTIA.Behavior.Nodes.ExitConditionBehaviorNode
    {
        // ===== CONSTRUCTORS =====
        public EmptyExitConditionNode()
        {

        }

        // ===== METHODS =====
        public override RENNOTIA.Behavior.BehaviorExitCondition GetExitCondition()
        {
            return new ExitConditions.EmptyExitCondition(this);
        }
    }
}
