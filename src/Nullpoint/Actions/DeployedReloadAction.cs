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
    /// Reload while deployed; a DeployedAttackAction is queued after the reload instead of cutting
    /// it short.
    /// </summary>
    public class DeployedReloadAction : ReloadAction
    {
        /// <summary>Initializes a new instance of the <see cref="DeployedReloadAction"/> class.</summary>
        /// <param name="owner">Owner.</param>
        public DeployedReloadAction(CrewAgentBehaviors owner, InventorySlot slot) : base(owner, slot){
            this.cancelAStarMove = false;
        }
        
        /// <summary>Override the current action with another action. Also may slip in another action before full override.</summary>
        /// <param name="action">Action.</param>
        public override void Override (CommandAction action)
        {
            var passiveAttackAction = action as DeployedAttackAction;
            if(passiveAttackAction != null) {
                // Returning here leaves the reload running; the attack starts once it finishes.
                ExitAction = passiveAttackAction;
                return;
            }

            var exitAction = action as IExitDeploy;
            
            //Either one of these can be null, so be careful in using them.
            if(exitAction != null) 
                base.Override(CommandAction.CreateChain(exitAction.ExitDeploy(this), action));
            else
                base.Override(action);
        }
        
        protected override void VerifyLegalTransition(CommandAction action)
        {
            ValidateTransition<DeployedReloadAction>(action);
        }
    }
}
