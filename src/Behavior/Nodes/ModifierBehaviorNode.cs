namespace RENNOTIA.Behavior.Nodes
{
    /// <summary>
    /// A node that changes the actor or its state and makes no action: subclasses do their work
    /// in Enter and then pass on to the next node in the same call.
    /// </summary>
    public abstract class ModifierBehaviorNode : BehaviorNode
    {
        /// <summary>
        /// Leaves through the first output and enters the node there.
        /// </summary>
        public override BehaviorAction Enter(IBehaviorActor actor, object context)
        {
            return Exit(actor, null, context).Enter(actor, context);
        }
    }
}
