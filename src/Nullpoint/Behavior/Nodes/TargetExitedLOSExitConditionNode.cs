/*
 * Graph node that creates a target-exited-line-of-sight exit condition. It declares
 * MovementContextData as the context type it outputs, which matches the context that condition
 * builds.
 */
namespace RENNOTIA.Nullpoint.Behavior.Nodes
{
    [RENNOTIA.Behavior.Nodes.OutputsContextType(typeof(RENNOTIA.Nullpoint.Behavior.ContextData.MovementContextData))]
    [RENNOTIA.Behavior.BehaviorNodeMenu("Exit Conditions/Target Exit LOS")]
    public class TargetExitedLOSExitConditionNode : RENNOTIA.Behavior.Nodes.ExitConditionBehaviorNode
    {
        // ===== CONSTRUCTORS =====
        public TargetExitedLOSExitConditionNode() { }
        public override RENNOTIA.Behavior.BehaviorExitCondition GetExitCondition()
        {
            return new ExitConditions.TargetExitedLOSExitCondition(this);
        }
    }
}
