/*
 * Modifier node that, on entry, pushes each configured animator parameter onto the actor's agent
 * animator in list order. It then continues through the base modifier entry. The cast on entry
 * throws if the actor is not an AIBehaviors.
 */
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Nullpoint.Behavior.Nodes.Data;
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Behavior.Nodes
{
    public class SetAnimationParameterNode : ModifierBehaviorNode
    {
        public List<AnimatorParameter> parameters;

        public override BehaviorAction Enter(IBehaviorActor actor, object context)
        {
            AIBehaviors ai = (AIBehaviors)actor;
            Animator animator = ai.Entity.animationMod.AgentAnimator;

            for (int i = 0; i < parameters.Count; i++)
            {
                parameters[i].PushParameter(animator);
            }

            return base.Enter(actor, context);
        }
    }
}
