/*
 * Points the AI's Target at the target entity's transform on construction, then issues one move to
 * that transform's position on start; it does not re-path if the target moves later.
 */
using UnityEngine;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;

namespace RENNOTIA.Nullpoint.Behavior.Actions
{
    public class MoveToTargetAction : BaseMovementAction
    {
        public MoveToTargetAction(AIBehaviors actor, BehaviorExitCondition[] exitConditions, ActionBehaviorNode node) : base(actor, exitConditions, node)
        {
            aiActor.Target = aiActor.TargetEntity.Position;
        }

        public override void Start()
        {
            base.Start();
            agent.StartNewMove(aiActor.Target.position);
        }  
    }
}
