/*
 * Ends the action when the line-of-sight manager reports losing sight of the current target,
 * passing movement context built from the lost entity. Evaluate never exits. Only OnLOSExit does,
 * through the LostSight handler that Subscribe attaches and Unsubscribe removes.
 */
namespace RENNOTIA.Nullpoint.Behavior.ExitConditions
{
    public class TargetExitedLOSExitCondition : NpExitCondition
    {
        // ===== CONSTRUCTORS =====
        public TargetExitedLOSExitCondition(RENNOTIA.Behavior.Nodes.ExitConditionBehaviorNode owner) : base(owner) { }
        public override RENNOTIA.Behavior.EvaluationType EvaluationType { get { return RENNOTIA.Behavior.EvaluationType.Event; } }

        // ===== METHODS =====
        public override bool Evaluate(RENNOTIA.Behavior.BehaviorAction action)
        {
            return false;
        }

        private void OnLOSExit(VisibleEntity entity)
        {
            // A compound entity supplies its own movement data. Any other entity falls back to its
            // transform position with a zero vector.
            CompoundEntity compound = entity as CompoundEntity;
            if (compound != null)
            {
                context = new ContextData.MovementContextData(compound);
            }
            else
            {
                context = new ContextData.MovementContextData(entity.transform.position, UnityEngine.Vector3.zero);
            }

            // The context is rebuilt for every entity that leaves sight, but only the current
            // target triggers the exit.
            if (entity == ai.TargetEntity)
            {
                ai.ExitAction(this, context);
            }
        }

        public override void Subscribe(RENNOTIA.Behavior.BehaviorAction action)
        {
            base.Subscribe(action);
            ai.Entity.los_Manager.LostSight += OnLOSExit;
        }

        public override void Unsubscribe(RENNOTIA.Behavior.BehaviorAction action)
        {
            ai.Entity.los_Manager.LostSight -= OnLOSExit;
        }
    }
}
