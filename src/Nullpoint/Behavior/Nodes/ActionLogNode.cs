/*
 * Graph node that writes a trace message with its arguments and then passes straight through to
 * its first child, so it never stays as the running action. Exit falls back to the graph's entry
 * node when there are no children or the first child slot is empty.
 */
namespace RENNOTIA.Nullpoint.Behavior.Nodes
{
    [RENNOTIA.Behavior.BehaviorNodeMenu("Log Action")]
    public class ActionLogNode : RENNOTIA.Behavior.BehaviorNode
    {
        // ===== FIELDS =====
        public string message;
        public UnityEngine.Object[] args;

        // ===== CONSTRUCTORS =====
        public ActionLogNode() { }

        // ===== PROPERTIES =====
        public override LanleVan.Vignette.Graph.OutputRule OutputRule {
            // Declares one output slot, and only BehaviorNodeChildren[0] is ever followed.
            get { return LanleVan.Vignette.Graph.OutputRule.Static(1); }
        }

        // ===== METHODS =====
        public override RENNOTIA.Behavior.BehaviorAction Enter(RENNOTIA.Behavior.IBehaviorActor actor, object context)
        {
            // Null when the actor is not a BasicBehaviors, and it is passed to LogTrace as is.
            var ai = actor as BasicBehaviors;
            RENNOTIA.Nullpoint.Actions.ActionDebugger.LogTrace(ai, ai, message, args);
            // Returns whatever the next node's Enter produces, so consecutive log nodes chain
            // within a single call.
            return Exit(actor, null, context).Enter(actor, context);
        }

        public override RENNOTIA.Behavior.BehaviorNode Exit(RENNOTIA.Behavior.IBehaviorActor actor, RENNOTIA.Behavior.BehaviorExitCondition exitCondition, object context)
        {
            if (BehaviorNodeChildren == null || BehaviorNodeChildren.Length == 0)
            {
                return Graph.GetEntry();
            }
            else
            {
                return BehaviorNodeChildren[0] != null ? BehaviorNodeChildren[0] : Graph.GetEntry();
            }
        }
    }
}
