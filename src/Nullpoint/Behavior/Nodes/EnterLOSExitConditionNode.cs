/*
 * Graph node that builds an enter-line-of-sight exit condition with its aggro mask. It declares
 * DestructableEntity as its output context.
 */
namespace RENNOTIA.Nullpoint.Behavior.Nodes
{
    [RENNOTIA.Behavior.Nodes.OutputsContextType(typeof(DestructableEntity))]
    [RENNOTIA.Behavior.BehaviorNodeMenu("Exit Conditions/Enter LOS")]
    public class EnterLOSExitConditionNode : RENNOTIA.Behavior.Nodes.ExitConditionBehaviorNode
    {
        // ===== FIELDS =====
        [EnumFlags()]
        public Visibility aggroMask;

        // ===== CONSTRUCTORS =====
        public EnterLOSExitConditionNode() { }

        // ===== METHODS =====
        public override RENNOTIA.Behavior.BehaviorExitCondition GetExitCondition()
        {
            // A mask of zero only logs a warning, and the condition is still created.
            if (aggroMask == 0)
                Log.Warning(this, string.Format("aggroMask of '{0} [{1}]' is set to 'Nothing'. This ExitCondition will never execute.", name, NodeID));

            return new ExitConditions.EnterLOSExitCondition(aggroMask, this);
        }
    }
}
