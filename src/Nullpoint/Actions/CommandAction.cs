using System;
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Behavior;

namespace RENNOTIA.Nullpoint.Actions
{
    /// <summary>
    /// A command a behavior carries out, one at a time, as its CurrentCommandAction. An action runs
    /// from Start, is updated each frame, and leaves through Complete (on to its ExitAction, or to
    /// the owner's default action when it has none), Cancel (to the default action, or to nothing
    /// when the caller sets the next one itself) or Override (to the given action, if the
    /// transition is legal). Chains link actions through ExitAction.
    /// </summary>
    public abstract class CommandAction
    {
        protected static readonly Notify Log = NotifyManager.GetInstance<CommandAction>();

        private readonly BasicBehaviors behaviors;

        /// <summary>
        /// True from Start until the action exits. An action with an inserted action running in
        /// front of it stays active and resumes without a new Start.
        /// </summary>
        protected bool active;

        protected CommandAction(BasicBehaviors behaviors)
        {
            this.behaviors = behaviors;
        }

        /// <summary>
        /// Whether other actions may be chained after this one.
        /// </summary>
        public abstract bool IsChainable { get; }

        /// <summary>
        /// The action that runs when this one completes.
        /// </summary>
        public CommandAction ExitAction { get; protected set; }

        public string RichTextName
        {
            get { return string.Format("<b>{0}</b>", ToString()); }
        }

        /// <summary>
        /// Links the actions so each runs when the one before it completes and returns the first.
        /// Null entries are skipped.
        /// </summary>
        public static CommandAction CreateChain(params CommandAction[] actions)
        {
            CommandAction first = null;
            CommandAction last = null;
            for (int i = 0; i < actions.Length; i++)
            {
                if (actions[i] == null)
                {
                    continue;
                }

                if (last == null)
                {
                    first = actions[i];
                }
                else
                {
                    last.SetExitAction(actions[i]);
                }
                last = actions[i];
            }
            return first;
        }

        /// <summary>
        /// Throws when the next action may not follow an action of type T, which it marks by
        /// implementing IIllegalTransition&lt;T&gt;.
        /// </summary>
        protected static void ValidateTransition<T>(CommandAction next) where T : CommandAction
        {
            if (next is IIllegalTransition<T>)
            {
                throw new IllegalActionTransitionException(string.Format("{0} may not follow {1}.", next.GetType().Name, typeof(T).Name));
            }
        }

        public virtual void Start()
        {
            active = true;
            ActionDebugger.LogTrace(behaviors, behaviors, "'{0}' starts {1}.", behaviors.name, RichTextName);
        }

        public abstract void Update();

        /// <summary>
        /// Leaves this action for the given one, after checking that the transition is legal.
        /// </summary>
        public virtual void Override(CommandAction action)
        {
            if (!active)
            {
                return;
            }

            VerifyLegalTransition(action);
            OnExit(false);
            MoveOn(action);
        }

        /// <summary>
        /// Leaves this action unsuccessfully, dropping any chained actions.
        /// </summary>
        /// <param name="revertToDefault">True starts the owner's default action; false leaves the next action to the caller.</param>
        public virtual void Cancel(bool revertToDefault)
        {
            if (!active)
            {
                return;
            }

            OnExit(false);
            if (revertToDefault)
            {
                MoveOn(behaviors.GetDefaultCommandAction());
            }
        }

        /// <summary>
        /// Leaves this action successfully, on to ExitAction or the owner's default action.
        /// </summary>
        protected virtual void Complete()
        {
            if (!active)
            {
                return;
            }

            OnExit(true);
            MoveOn(ExitAction);
        }

        protected virtual void OnExit(bool success)
        {
            active = false;
            ActionDebugger.LogTrace(behaviors, behaviors, "'{0}' leaves {1} ({2}).", behaviors.name, RichTextName, success ? "success" : "failure");
        }

        /// <summary>
        /// Checks that the given action may follow this one; throws IllegalActionTransitionException
        /// when it may not. Any transition is legal here.
        /// </summary>
        protected virtual void VerifyLegalTransition(CommandAction action)
        {
        }

        /// <summary>
        /// Runs the given action now; this one stays active and resumes when it completes.
        /// </summary>
        public void Insert(CommandAction action)
        {
            VerifyLegalTransition(action);
            action.ExitAction = this;
            behaviors.CurrentCommandAction = action;
            action.Start();
        }

        /// <summary>
        /// Sets the action that runs when this one completes, replacing any chained after it.
        /// </summary>
        public void SetExitAction(CommandAction action)
        {
            if (!IsChainable)
            {
                Log.Error(behaviors, "{0} is not chainable; {1} cannot follow it.", this, action);
                return;
            }

            ExitAction = action;
        }

        /// <summary>
        /// Makes next (or, when null, the default action) the owner's current action and starts it,
        /// unless it is still active because it was resumed after an insert. When an action
        /// inserted in front of this one is running, that action goes on to next instead.
        /// </summary>
        private void MoveOn(CommandAction next)
        {
            if (next == null)
            {
                next = behaviors.GetDefaultCommandAction();
            }

            CommandAction current = behaviors.CurrentCommandAction;
            if (current != this && current != null && current.ExitAction == this)
            {
                current.ExitAction = next;
                return;
            }

            behaviors.CurrentCommandAction = next;
            if (next != null && !next.active)
            {
                next.Start();
            }
        }

        public override string ToString()
        {
            return GetType().Name;
        }
    }

    /// <summary>
    /// A command action of a behavior of type T.
    /// </summary>
    public abstract class CommandAction<T> : CommandAction where T : BasicBehaviors
    {
        protected T owner;

        protected CommandAction(T owner) : base(owner)
        {
            this.owner = owner;
        }

        public T Owner
        {
            get { return owner; }
        }
    }
}
