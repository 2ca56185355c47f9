using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;

namespace RENNOTIA.Nullpoint.Behavior.ExitConditions
{
    /// <summary>
    /// Base Exit condition class for Nullpoint branch.
    /// </summary>
    public abstract class NpExitCondition : BehaviorExitCondition
    {
        /// <summary>
        /// Flag as abstract as a sanity check.
        /// </summary>
        /// <param name="owner">The node that is responsible for this exit condition instance.</param>
        public NpExitCondition(ExitConditionBehaviorNode owner) : base(owner)
        {
        }

        public string RichTextName
        {
            get { return ActionDebugger.GetExitConditionRichTextName(this); }
        }

        /// <summary>
        /// Subclasses must call this base first, since it sets ai, which their own handlers use.
        /// </summary>
        public override void Subscribe(BehaviorAction action)
        {
            // A non-AI actor leaves ai null and the trace call below throws.
            ai = action.Actor as AIBehaviors;

            ActionDebugger.LogTrace(ai, ai, "'{0}' action '{1}' is subscribing to exit condition '{2}'[{3}]", 
                ai.RichTextName, ActionDebugger.GetAIBehaviorActionRichTextName(action), RichTextName, Owner.NodeID);
        }

        protected AIBehaviors ai;
    }
}
