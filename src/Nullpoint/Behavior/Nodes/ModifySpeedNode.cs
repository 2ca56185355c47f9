/*
 * Behavior-graph modifier node that, on entry, gives the actor's movement agent a speed modifier
 * heading toward either the agent's default speed or a fixed target speed at the configured rate,
 * then continues through the base modifier entry.
 */
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;

namespace RENNOTIA.Nullpoint.Behavior.Nodes
{
    [BehaviorNodeMenu("Modifier/Modify Agent Speed")]
    public class ModifySpeedNode : ModifierBehaviorNode
    {
        public bool targetSpeedIsDefaultSpeed;
        public float targetSpeed;
        public float ratePerSecond;

        public override BehaviorAction Enter(IBehaviorActor actor, object context)
        {
            AIBehaviors ai = actor as AIBehaviors;
            float target = targetSpeedIsDefaultSpeed ? ai.Entity.agent.DefaultSpeed : targetSpeed;

            ai.ApplyModifier(new AgentSpeedModifier(target, ratePerSecond, ai.Entity.agent));

            return base.Enter(actor, context);
        }
    }
}
