/*
 * Graph node that produces a closer-target exit condition configured with an aggro mask and a
 * check interval. It declares DestructableEntity as the type of context it outputs.
 */
namespace RENNOTIA.Nullpoint.Behavior.Nodes
{
    [RENNOTIA.Behavior.Nodes.OutputsContextType(typeof(DestructableEntity))]
    [RENNOTIA.Behavior.BehaviorNodeMenu("Exit Conditions/Closer Target")]
    public class CloserTargetExitConditionNode : RENNOTIA.Behavior.Nodes.ExitConditionBehaviorNode
    {
        // ===== FIELDS =====
        [EnumFlags()]
        public Visibility aggroMask;
        /// <summary>
        /// Passed unchanged to the condition, and defaults to 2.
        /// </summary>
        public float checkInterval = 2.0f;

        // ===== CONSTRUCTORS =====
        public CloserTargetExitConditionNode()
        {

        }

        // ===== METHODS =====
        public override RENNOTIA.Behavior.BehaviorExitCondition GetExitCondition()
        {
            // An empty mask still builds the condition. It only logs a warning that names this
            // node and its ID.
            if (aggroMask == 0)
                Log.Warning(this, string.Format("aggroMask of '{0} [{1}]' is set to 'Nothing'. This ExitCondition will never execute.", name, NodeID));
            
            return new ExitConditions.CloserTargetExitCondition(aggroMask, checkInterval, this);
        }
    }
}
