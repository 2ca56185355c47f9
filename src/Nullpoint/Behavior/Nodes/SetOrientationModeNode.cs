/*
 * Modifier node that sets the actor's movable agent to the configured orientation mode on entry
 * and then continues through the base modifier entry.
 */
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;

namespace RENNOTIA.Nullpoint.Behavior.Nodes
{
    [BehaviorNodeMenu("Modifier/Set Orientation Mode")]
    public class SetOrientationModeNode : ModifierBehaviorNode
    {
        public Modules.MovableAgent.OrientModeType orientation;

        public override BehaviorAction Enter(IBehaviorActor actor, object context)
        {
            AIBehaviors ai = actor as AIBehaviors;
            ai.Entity.agent.OrientMode = orientation;

            return base.Enter(actor, context);
        }
    }
}
