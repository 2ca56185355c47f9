namespace RENNOTIA.Nullpoint.Actions
{
    using Data;
    using Managers;
    using Modules;
    using Behavior;
    using Inventory;
    using UnityEngine;
    using Environment;
    using RENNOTIA.Nullpoint.Items;

    /// <summary>
    /// Medkit use while deployed: the agent stays put, and a command that implements IExitDeploy
    /// first gets an exit-deploy step chained in front of it.
    /// </summary>
    public class DeployedApplyMedkitAction : ApplyMedkitAction
    {
        /// <summary>Initializes a new instance of the <see cref="DeployedApplyMedkitAction"/> class.</summary>
        /// <param name="owner">Owner.</param>
        public DeployedApplyMedkitAction(CrewAgentBehaviors owner, InventorySlot medkitSlot, HealthModule target) : base(owner, medkitSlot, target) {
            // Pathing is left alone because a deployed agent is not moving.
            this.cancelAStarMove = false;
        }

        /// <summary>Override the current action with another action. Also may slip in another action before full override.</summary>
        /// <param name="action">Action.</param>
        public override void Override (CommandAction action)
        {
            var exitAction = action as IExitDeploy;
            
            //Either one of these can be null, so be careful in using them.
            if(exitAction != null) 
                base.Override(CommandAction.CreateChain(exitAction.ExitDeploy(this), action));
            else
                base.Override(action);
        }

        protected override void VerifyLegalTransition(CommandAction action)
        {
            ValidateTransition<DeployedApplyMedkitAction>(action);
        }
    }
}
