/*
 * Modifier node that points the actor's target at the spawn location stored on its agent, then
 * continues through the base modifier entry.
 */
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;

namespace RENNOTIA.Nullpoint.Behavior.Nodes
{
    [BehaviorNodeMenu("Modifier/Set Target To Spawner")]
    public class SetTargetPositionToSpawnerNode : ModifierBehaviorNode
    {
        public override BehaviorAction Enter(IBehaviorActor actor, object context)
        {
            AIBehaviors ai = (AIBehaviors)actor;
            ai.Target = ai.Entity.agent.spawnLocation;

            return base.Enter(actor, context);
        }
    }
}
