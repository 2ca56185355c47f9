/*
 * Polled condition that compares the equipped weapon's ready-to-fire state with a configured flag,
 * and exits when the two match.
 */
namespace RENNOTIA.Nullpoint.Behavior.ExitConditions
{
    public class WeaponCoolDownExitCondition : NpExitCondition
    {
        // ===== FIELDS =====
        private Modules.WeaponModule weapon;
        private bool cooldown;

        // ===== CONSTRUCTORS =====
        public WeaponCoolDownExitCondition(bool cooldown, RENNOTIA.Behavior.Nodes.ExitConditionBehaviorNode owner) : base(owner)
        {
            this.cooldown = cooldown;
        }

        public override RENNOTIA.Behavior.EvaluationType EvaluationType { get { return RENNOTIA.Behavior.EvaluationType.Update; } }

        // ===== METHODS =====
        public override bool Evaluate(RENNOTIA.Behavior.BehaviorAction action)
        {
            // A cooldown flag of true exits once the weapon is ready to fire. A flag of false
            // exits while the weapon is still not ready.
            return weapon.Weapon.IsReadyToFire() == cooldown;
        }

        public override void Subscribe(RENNOTIA.Behavior.BehaviorAction action)
        {
            base.Subscribe(action);
            weapon = ai.Entity.weaponMod;
        }

        public override void Unsubscribe(RENNOTIA.Behavior.BehaviorAction action)
        {
        }
    }
}
