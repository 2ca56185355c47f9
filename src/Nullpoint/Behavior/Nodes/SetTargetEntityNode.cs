/*
 * Modifier node that sets the actor's target entity from the incoming context. That context is
 * expected to expose a source entity through ISourceEntityContextData.
 */
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Behavior.ContextData;

namespace RENNOTIA.Nullpoint.Behavior.Nodes
{
    [BehaviorNodeMenu("Modifier/Set Target Entity")]
    public class SetTargetEntityNode : ModifierBehaviorNode
    {
        private static readonly Notify Log = NotifyManager.GetInstance<SetTargetEntityNode>();

        public override BehaviorAction Enter(IBehaviorActor actor, object context)
        {
            AIBehaviors ai = actor as AIBehaviors;
            ISourceEntityContextData source = context as ISourceEntityContextData;

            // With any other context type, the current target stays unchanged and only an error
            // naming the context's type is logged; the node continues through the base entry in
            // both cases.
            if (source != null)
            {
                ai.TargetEntity = source.GetSource<DestructableEntity>();
            }
            else
            {
                Log
                    .Error(this, $"[Node {NodeID}] received context of type '{context.GetType().ToString()}' but it does not implement the expected interface of type '{typeof(ISourceEntityContextData).ToString()}'");
            }
            
            return base.Enter(actor, context);
        }
    }
}
