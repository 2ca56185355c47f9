/*
 * On start, calls the agent's parameterless StartNewMove and cancels the action if pathing fails.
 * The failure handler is removed on exit, before the base movement exit idles the agent.
 */
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;

namespace RENNOTIA.Nullpoint.Behavior.Actions
{
    public class MoveToPositionAction : BaseMovementAction
    {
        public MoveToPositionAction(AIBehaviors actor, BehaviorExitCondition[] exitConditions, ActionBehaviorNode node) : base(actor, exitConditions, node)
        {

        }

        public override void Start()
        {
            base.Start();
            agent.PathFailed += Cancel;
            agent.StartNewMove();
        }

        protected override void OnExit()
        {
            agent.PathFailed -= Cancel;
            base.OnExit();
        }
    }
}
