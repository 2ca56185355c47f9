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
    /// Sedative use while deployed, keeping position and chaining an exit-deploy step in front of
    /// any IExitDeploy command.
    /// </summary>
    public class DeployedApplySedativeAction : ApplySedativeAction
    {
        /// <summary>Initializes a new instance of the <see cref="DeployedApplySedativeAction"/> class.</summary>
        /// <param name="owner">Owner.</param>
        /// <param name="sedativeSlot">Sedative slot.</param>
        /// <param name="target">Target.</param>
        public DeployedApplySedativeAction(BasicBehaviors owner, InventorySlot sedativeSlot, SanityModule target) : base(owner, sedativeSlot, target) {
            // A deployed agent has no path to cancel.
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

        /// <summary>Could this action be transitioned to by the supplied action?</summary>
        /// <param name="action">Action.</param>
        protected override void VerifyLegalTransition(CommandAction action)
        {
            ValidateTransition<DeployedApplySedativeAction>(action);
        }
    }
}
