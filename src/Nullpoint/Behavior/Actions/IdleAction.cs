/*
 * An AI action with no per-frame work of its own; when started, it cancels any pathfinding move so
 * the agent stands still.
 */
using UnityEngine;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;

namespace RENNOTIA.Nullpoint.Behavior.Actions
{
    public class IdleAction : NpAction
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public IdleAction(AIBehaviors actor, BehaviorExitCondition[] exitConditions, ActionBehaviorNode node) : base(actor, exitConditions, node)
        {

        }
        public override void Start()
        {
            base.Start();
            aiActor.Entity.agent.CancelAStarMove();  
        }

    }
}
