/*
 * Modifier node that copies a position from the incoming context onto the position of the actor's
 * agent target transform.
 */
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Behavior.ContextData;

namespace RENNOTIA.Nullpoint.Behavior.Nodes
{
    [BehaviorNodeMenu("Modifier/Set Target Position")]
    public class SetTargetPositionNode : ModifierBehaviorNode
    {
        private static readonly Notify Log = NotifyManager.GetInstance<SetTargetPositionNode>();

        public override BehaviorAction Enter(IBehaviorActor actor, object context)
        {
            AIBehaviors ai = (AIBehaviors)actor;
            IPositionalContextData ctx = context as IPositionalContextData;

            // If the context does not implement IPositionalContextData, the target stays where it
            // was and an error with the node ID is logged, but flow still continues through the
            // base entry.
            if (ctx != null)
            {
                ai.Entity.agent.target.position = ctx.GetPosition();
            }
            else
            {
                Log
                    .Error(this, $"[Node {NodeID}] received context of type '{context.GetType().ToString()}' but it does not implement the expected interface of type '{typeof(IPositionalContextData).ToString()}'");
            }

            return base.Enter(actor, context);
        }
    }
}
