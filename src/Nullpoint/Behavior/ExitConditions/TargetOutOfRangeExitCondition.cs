/*
 * Mirror of the entered-range condition: a polled check that exits once the target is beyond the
 * weapon module's maximum range or beyond a fixed distance.
 */
namespace RENNOTIA.Nullpoint.Behavior.ExitConditions
{
    public class TargetOutOfRangeExitCondition : NpExitCondition
    {
        // ===== FIELDS =====
        private bool useWeaponRange;
        private float distance;

        // ===== CONSTRUCTORS =====
        public TargetOutOfRangeExitCondition(bool useWeaponRange, float distance, RENNOTIA.Behavior.Nodes.ExitConditionBehaviorNode owner) : base(owner)
        {
            this.useWeaponRange = useWeaponRange;
            this.distance = distance;
        }

        public override RENNOTIA.Behavior.EvaluationType EvaluationType { get { return RENNOTIA.Behavior.EvaluationType.Update; } }

        // ===== METHODS =====
        public override bool Evaluate(RENNOTIA.Behavior.BehaviorAction action)
        {
            // A missing target or weapon module returns false. Losing the target is therefore not
            // treated as out of range and never fires this exit.
            if (ai.TargetEntity == null)
                return false;

            if (ai.Entity.weaponMod == null)
                return false;

            // Negates the same range test used by the entered-range condition, so with identical
            // settings only one of the two holds for a given target position.
            if (useWeaponRange)
                return !ai.Entity.weaponMod.IsInMaxRange(ai.TargetEntity.Position);

            return !ai.Entity.weaponMod.IsInMaxRange(ai.TargetEntity.Position, distance);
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
