/*
 * Graph node that creates a weapon cooldown exit condition from a single flag.
 */
namespace RENNOTIA.Nullpoint.Behavior.Nodes
{
    [RENNOTIA.Behavior.BehaviorNodeMenu("Exit Conditions/Weapon Cooldown")]
    public class WeaponCoolDownExitConditionNode : RENNOTIA.Behavior.Nodes.ExitConditionBehaviorNode
    {
        /// <summary>
        /// Passed as the condition's cooldown flag. True waits until the weapon is ready to fire,
        /// and false exits while it is not.
        /// </summary>
        public bool isReadyToFire;

        // ===== CONSTRUCTORS =====
        public WeaponCoolDownExitConditionNode()
        {

        }


        public override RENNOTIA.Behavior.BehaviorExitCondition GetExitCondition()
        {
            return new ExitConditions.WeaponCoolDownExitCondition(isReadyToFire, this);
        }
    }
}
