/*
 * Graph node that forwards its range settings to a new out-of-range exit condition.
 */
namespace RENNOTIA.Nullpoint.Behavior.Nodes
{
    [RENNOTIA.Behavior.BehaviorNodeMenu("Exit Conditions/Target Out Of Range")]
    public class TargetOutOfRangeExitConditionNode : RENNOTIA.Behavior.Nodes.ExitConditionBehaviorNode
    {
        // ===== FIELDS =====
        public float distance;
        /// <summary>
        /// True by default, so the weapon's maximum range applies and distance goes unused.
        /// </summary>
        public bool useWeapon = true;

        // ===== CONSTRUCTORS =====
        public TargetOutOfRangeExitConditionNode() { }

        // ===== METHODS =====
        public override RENNOTIA.Behavior.BehaviorExitCondition GetExitCondition()
        {
            return new ExitConditions.TargetOutOfRangeExitCondition(useWeapon, distance, this);
        }
    }
}
