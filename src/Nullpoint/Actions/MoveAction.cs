/*
 * A chainable command action that moves the owner's movable agent to its current target. Start
 * snaps the target onto the nearest graph point, hooks the agent's arrival event to Complete and
 * its path-failure event to Cancel(true), then starts the move. OnExit idles the agent on success
 * or cancels its pathfinding move otherwise.
 */
using UnityEngine;

using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Modules;

using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;

namespace RENNOTIA.Nullpoint.Actions
{
	public class MoveAction : CommandAction<AnimateBehaviors>, IExitDeploy
	{
        protected MovableAgent _agentMotor;
        protected LoSManager _los;

		public MoveAction(AnimateBehaviors owner) : base(owner)
        {
            _agentMotor = owner.Entity.agent;
            _los = owner.Entity.los_Manager;
        }

		public override bool IsChainable
		{
			get { return true; }
		}

		public CommandAction ExitDeploy(CommandAction currentAction)
		{
			return new ExitDeployAction(owner as CrewAgentBehaviors, false);
		}

		public override void Start()
		{		
			base.Start();

            _agentMotor.target.position = _agentMotor.GetNearestPointOnGraph(_agentMotor.target);
			_agentMotor.PathFailed += PathFailed;
            _agentMotor.ReachedTarget += Complete;
            _agentMotor.StartNewMove();
        }

		void PathFailed()
		{
			Cancel(true);
		}

		protected override void OnExit(bool success)
		{
			if (success)
            { _agentMotor.IdleMoveState(); }
			else
			{ Owner.Entity.agent.CancelAStarMove(); }
			// Both handlers are removed on success and on failure alike, so a later move on the
			// same agent does not call back into this finished action.
			_agentMotor.PathFailed -= PathFailed;
            _agentMotor.ReachedTarget -= Complete;
            base.OnExit(success);
		}

        public override void Update()
        {
            
        }

        protected override void VerifyLegalTransition(CommandAction action)
        {
            ValidateTransition<MoveAction>(action);
        }
    }
}
