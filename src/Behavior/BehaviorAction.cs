using RENNOTIA.Behavior.Nodes;

namespace RENNOTIA.Behavior
{
    /// <summary>
    /// The work an actor does while it stands in an action node. It runs from Start until one of
    /// its exit conditions fires (the actor then exits it through the graph), or until it is
    /// cancelled, completed or overridden. Update-type exit conditions are polled each frame;
    /// event-type ones raise the exit themselves.
    /// </summary>
    public abstract class BehaviorAction
    {
        private readonly BehaviorExitCondition[] exitConditions;

        /// <summary>
        /// True from Start until the action exits.
        /// </summary>
        protected bool active;

        public IBehaviorActor Actor { get; private set; }

        /// <summary>
        /// The node that made this action; null for actions made outside the graph.
        /// </summary>
        public ActionBehaviorNode Node { get; private set; }

        protected BehaviorAction(IBehaviorActor actor, BehaviorExitCondition[] exitConditions, ActionBehaviorNode node)
        {
            Actor = actor;
            this.exitConditions = exitConditions ?? new BehaviorExitCondition[0];
            Node = node;
        }

        public virtual void Start()
        {
            active = true;
            for (int i = 0; i < exitConditions.Length; i++)
            {
                exitConditions[i].Subscribe(this);
            }
        }

        /// <summary>
        /// Polls the update-type exit conditions in order; the first that holds exits the action
        /// and OnUpdate is skipped.
        /// </summary>
        public void Update()
        {
            if (!active)
            {
                return;
            }

            for (int i = 0; i < exitConditions.Length; i++)
            {
                BehaviorExitCondition exitCondition = exitConditions[i];
                if (exitCondition.EvaluationType == EvaluationType.Update && exitCondition.Evaluate(this))
                {
                    Actor.ExitAction(exitCondition, exitCondition.Context);
                    return;
                }
            }

            OnUpdate();
        }

        protected virtual void OnUpdate()
        {
        }

        /// <summary>
        /// Exits this action, makes next the actor's current action and starts it.
        /// </summary>
        public virtual void Override(BehaviorAction next)
        {
            OnExit();
            Actor.CurrentAction = next;
            next.Start();
        }

        /// <summary>
        /// The action cannot go on: the actor goes back to its default action (the graph head).
        /// </summary>
        public virtual void Cancel()
        {
            if (active)
            {
                Override(Actor.GetDefaultAction());
            }
        }

        /// <summary>
        /// The action has done its work: the actor goes back to its default action (the graph head).
        /// </summary>
        public virtual void Complete()
        {
            if (active)
            {
                Override(Actor.GetDefaultAction());
            }
        }

        protected virtual void OnExit()
        {
            active = false;
            for (int i = 0; i < exitConditions.Length; i++)
            {
                exitConditions[i].Unsubscribe(this);
            }
        }
    }
}
