using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;


namespace RENNOTIA.Nullpoint.Behavior.Actions
{
    /// <summary>
    /// Base class for all actions in a cortex module
    /// </summary>
    public class NpAction : BehaviorAction
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public NpAction(AIBehaviors actor, BehaviorExitCondition[] exitConditions, ActionBehaviorNode node) : base(actor, exitConditions, node)
        {
            // Keeps the actor typed as AIBehaviors so subclasses need not cast.
            aiActor = actor;
        }

        public string RichTextName
        {
            get { return ActionDebugger.GetAIBehaviorActionRichTextName(this); }
        }

        protected AIBehaviors aiActor;
    }
}
