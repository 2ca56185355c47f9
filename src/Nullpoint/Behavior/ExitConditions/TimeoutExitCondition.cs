/*
 * Polled condition that exits after a set number of seconds, counting time only on frames where
 * Evaluate is called.
 */
namespace RENNOTIA.Nullpoint.Behavior.ExitConditions
{
    public class TimeoutExitCondition : NpExitCondition
    {
        // ===== FIELDS =====
        private float exitTime;
        /// <summary>
        /// Seconds accumulated so far. It starts at 0 on construction and is never reset in this
        /// class.
        /// </summary>
        private float t;

        // ===== CONSTRUCTORS =====
        public TimeoutExitCondition(float exitTime, RENNOTIA.Behavior.Nodes.ExitConditionBehaviorNode owner) : base(owner)
        {
            this.exitTime = exitTime;
            t = 0f;
        }

        public override RENNOTIA.Behavior.EvaluationType EvaluationType { get { return RENNOTIA.Behavior.EvaluationType.Update; } }

        // ===== METHODS =====
        public override bool Evaluate(RENNOTIA.Behavior.BehaviorAction action)
        {
            t += UnityEngine.Time.deltaTime;
            // With exitTime 3.2 and 0.02 s frames, this turns true around the 160th call. An
            // exitTime of 0 or less exits on the first call.
            return t >= exitTime;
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
