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
    /// Plants a C4 charge without breaking the deployed stance.
    /// </summary>
    public class DeployedSetC4ChargeAction : SetC4ChargeAction
    {
        public DeployedSetC4ChargeAction(CrewAgentBehaviors owner, InventorySlot slot) : base(owner, slot) {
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
    }
}
