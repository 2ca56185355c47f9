/*
 * Polled condition that exits when the target comes within range of the entity's weapon module.
 * The range is either the weapon's own maximum range or a fixed distance chosen at construction.
 * No events are subscribed.
 */
namespace RENNOTIA.Nullpoint.Behavior.ExitConditions
{
    public class TargetEnteredRangeExitCondition : NpExitCondition
    {
        // ===== FIELDS =====
        private bool useWeaponRange;
        private float distance;

        // ===== CONSTRUCTORS =====
        public TargetEnteredRangeExitCondition(bool useWeaponRange, float distance, RENNOTIA.Behavior.Nodes.ExitConditionBehaviorNode owner) : base(owner)
        {
            this.useWeaponRange = useWeaponRange;
            this.distance = distance;
        }

        public override RENNOTIA.Behavior.EvaluationType EvaluationType { get { return RENNOTIA.Behavior.EvaluationType.Update; } }

        // ===== METHODS =====
        public override bool Evaluate(RENNOTIA.Behavior.BehaviorAction action)
        {
            // A missing target or a missing weapon module yields false, so the condition just
            // keeps waiting.
            if (ai.TargetEntity == null)
                return false;

            if (ai.Entity.weaponMod == null)
                return false;

            // The flag selects the one-argument IsInMaxRange overload, and distance is ignored in
            // that case.
            if (useWeaponRange)
                return ai.Entity.weaponMod.IsInMaxRange(ai.TargetEntity.Position);

            return ai.Entity.weaponMod.IsInMaxRange(ai.TargetEntity.Position, distance);
        }

        public override void Subscribe(RENNOTIA.Behavior.BehaviorAction action)
        {
            base.Subscribe(action);
        }

        public override void Unsubscribe(RENNOTIA.Behavior.BehaviorAction action)
        {
        }
    }
}
