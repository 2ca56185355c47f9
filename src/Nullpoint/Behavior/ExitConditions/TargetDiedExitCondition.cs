/*
 * Polled condition that reports an exit once the current target entity is dead. It has no event
 * source, so Subscribe only runs the base logic and Unsubscribe does nothing.
 */
namespace RENNOTIA.Nullpoint.Behavior.ExitConditions
{
    public class TargetDiedExitCondition : NpExitCondition
    {
        // ===== CONSTRUCTORS =====
        public TargetDiedExitCondition(RENNOTIA.Behavior.Nodes.ExitConditionBehaviorNode owner) : base(owner) { }
        public override RENNOTIA.Behavior.EvaluationType EvaluationType { get { return RENNOTIA.Behavior.EvaluationType.Update; } }

        // ===== METHODS =====
        public override bool Evaluate(RENNOTIA.Behavior.BehaviorAction action)
        {
            // Short-circuits so that a missing target, or a target without a health module, counts
            // as not dead instead of throwing.
            return ai.TargetEntity != null && ai.TargetEntity.healthMod != null && ai.TargetEntity.healthMod.IsDead();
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
