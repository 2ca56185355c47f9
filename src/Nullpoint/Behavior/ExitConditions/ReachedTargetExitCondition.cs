/*
 * Ends the current behavior action when the entity's agent raises ReachedTarget, passing ai.Target
 * as the context. Evaluate never reports an exit, so the event handler is the only trigger.
 */
namespace RENNOTIA.Nullpoint.Behavior.ExitConditions
{
    public class ReachedTargetExitCondition : NpExitCondition
    {
        // ===== CONSTRUCTORS =====
        public ReachedTargetExitCondition(RENNOTIA.Behavior.Nodes.ExitConditionBehaviorNode owner) : base(owner) { }
        public override RENNOTIA.Behavior.EvaluationType EvaluationType { get { return RENNOTIA.Behavior.EvaluationType.Event; } }

        // ===== METHODS =====
        public override bool Evaluate(RENNOTIA.Behavior.BehaviorAction action)
        {
            return false;
        }

        private void OnTargetReached()
        {
            context = ai.Target;
            ai.ExitAction(this, context);
        }

        public override void Subscribe(RENNOTIA.Behavior.BehaviorAction action)
        {
            base.Subscribe(action);
            // Subscribe and Unsubscribe must be paired, because adding the handler twice makes it
            // run twice per event.
            ai.Entity.agent.ReachedTarget += OnTargetReached;
        }

        public override void Unsubscribe(RENNOTIA.Behavior.BehaviorAction action)
        {
            ai.Entity.agent.ReachedTarget -= OnTargetReached;
        }
    }
}
