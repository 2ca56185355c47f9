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
    /// Drops an item while deployed; a command that is not IExitDeploy is queued as the exit action
    /// and the drop completes at once.
    /// </summary>
    public class DeployedDropItemAction : DropItemAction
    {
        /// <summary>Initializes a new instance of the <see cref="DeployedDropItemAction"/> class.</summary>
        /// <param name="owner">Owner.</param>
        /// <param name="slot">Slot.</param>
        public DeployedDropItemAction(CrewAgentBehaviors owner, InventorySlot slot) : base(owner, slot){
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
            {
                // The drop is instant, so a plain command just follows it instead of interrupting
                // it.
                ExitAction = action;
                Complete();
            }
        }

        /// <summary>Could this action be transitioned to by the supplied action?</summary>
        /// <param name="action">Action.</param>
        protected override void VerifyLegalTransition(CommandAction action)
        {
            ValidateTransition<DeployedDropItemAction>(action);
        }
    }
}
