/*
 * Graph node that forwards its range settings to a new entered-range exit condition.
 */
namespace RENNOTIA.Nullpoint.Behavior.Nodes
{
    [RENNOTIA.Behavior.BehaviorNodeMenu("Exit Conditions/Target Entered Range")]
    public class TargetEnteredRangeExitConditionNode : RENNOTIA.Behavior.Nodes.ExitConditionBehaviorNode
    {
        // ===== FIELDS =====
        public float distance;
        /// <summary>
        /// When true, which is the default, distance is ignored in favour of the weapon's own
        /// maximum range.
        /// </summary>
        public bool useWeapon = true;

        // ===== CONSTRUCTORS =====
        public TargetEnteredRangeExitConditionNode() { }

        // ===== METHODS =====
        public override RENNOTIA.Behavior.BehaviorExitCondition GetExitCondition()
        {
            return new ExitConditions.TargetEnteredRangeExitCondition(useWeapon, distance, this);
        }
    }
}
