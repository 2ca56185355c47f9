using RENNOTIA.Behavior.Nodes;

namespace RENNOTIA.Behavior
{
    /// <summary>
    /// A way out of an action, made by an exit condition node for one action. Event-type
    /// conditions call the actor's ExitAction themselves; update-type ones are polled by the action
    /// through Evaluate. The context is handed to the node entered next.
    /// </summary>
    public abstract class BehaviorExitCondition
    {
        protected object context;

        protected BehaviorExitCondition(ExitConditionBehaviorNode owner)
        {
            Owner = owner;
        }

        /// <summary>
        /// The node that made this condition; the graph goes on through its child.
        /// </summary>
        public ExitConditionBehaviorNode Owner { get; private set; }

        public object Context
        {
            get { return context; }
        }

        public abstract EvaluationType EvaluationType { get; }

        public abstract bool Evaluate(BehaviorAction action);

        public virtual void Subscribe(BehaviorAction action)
        {
        }

        public abstract void Unsubscribe(BehaviorAction action);
    }
}
