/*
 * An exit condition that never ends an action. It is event-driven but adds no event handler beyond
 * the base subscription, Evaluate always returns false, and Unsubscribe does nothing.
 */
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;

namespace RENNOTIA.Nullpoint.Behavior.ExitConditions
{
    public class EmptyExitCondition : NpExitCondition
    {
        public EmptyExitCondition(ExitConditionBehaviorNode owner) : base(owner)
        {

        }

        public override EvaluationType EvaluationType
        {
            get
            {
                return EvaluationType.Event;
            }
        }

        public override bool Evaluate(BehaviorAction action)
        {
            return false;
        }

        public override void Unsubscribe(BehaviorAction action)
        {

        }
    }
}
