/*
 * Graph node that supplies a new attack-complete exit condition, bound to this node, each time
 * GetExitCondition is called.
 */
namespace RENNOTIA.Nullpoint.Behavior.Nodes
{
    [RENNOTIA.Behavior.BehaviorNodeMenu("Exit Conditions/Attack Complete")]
    public class AttackCompleteExitConditionNode : RENNOTIA.Behavior.Nodes.ExitConditionBehaviorNode
    {
        // ===== CONSTRUCTORS =====
        public AttackCompleteExitConditionNode()
        {

        }

        // ===== METHODS =====
        public override RENNOTIA.Behavior.BehaviorExitCondition GetExitCondition()
        {
            return new ExitConditions.AttackCompleteExitCondition(this);
        }
    }
}
