/*
 * Attacks the owner's TargetEntity while the crew member stays deployed in place, never moving
 * toward it. Start cancels without a target, completes at once if the target has no health module
 * or is dead, and otherwise only logs why an attack may not yet be possible. Update fires each
 * frame the target is inside the weapon's deployed angle and max range and, for ranged weapons,
 * passes a line-of-sight raycast. Completion clears the target and hands control to a
 * DeployedIdleAction facing the owner's current forward.
 */
namespace RENNOTIA.Nullpoint.Actions
{
    using UnityEngine;
    using System;
    using Environment;
    using Items;
    using Modules;
    using Behavior;
    using Data;
    
    
    public class DeployedAttackAction : CommandAction<CrewAgentBehaviors>
    {
        private MovableAgent _agentMotor;
        private WeaponModule _weapon;
        
        public DeployedAttackAction(CrewAgentBehaviors owner) : base (owner)
        {
            _weapon = owner.Entity.weaponMod;
            _agentMotor = owner.Entity.agent;
        }
        
        /// <summary>
        /// This action is Non-Chainable. No IExitDefault actions should be sent to this action.
        /// </summary>
        /// <value><c>true</c> if is chainable; otherwise, <c>false</c>.</value>
        public override bool IsChainable 
        { 
            get { return false; } 
        }
        
        public override void Start()
        {
            base.Start();

            if(owner.TargetEntity == null)
            {
                // With no target to attack, the action falls back to the owner's default.
                Cancel(true);
                return;
            }
            
            // A target without health cannot be damaged, so the attack counts as done rather than
            // failed.
            if(owner.TargetEntity.healthMod == null || owner.TargetEntity.healthMod.IsDead())
            {
                Complete();
                return;
            }
            
            // An out-of-angle or out-of-range target does not end the action here; Update keeps
            // checking each frame and attacks once the target comes into reach.
            if(_weapon.Weapon != null)
            {
                if(!_weapon.IsTargetWithinAngle(owner.TargetEntity.Position, true))
                {
                    ActionDebugger.LogTrace(owner, owner, "'{0}' is not within '{1}'s attack angle of {2}.", owner.TargetEntity.RichTextName, owner.RichTextName, _weapon.Weapon.Item.DeployedAttackAngle);
                }
                else if(!_weapon.IsTargetWithinMaxRange(owner.TargetEntity.Position))
                {
                    ActionDebugger.LogTrace(owner, owner, "'{0}' is not in within a radius of {1} from {2}.", owner.RichTextName, _weapon.Weapon.Item.MaxRange, owner.TargetEntity.RichTextName);
                }
            }
        }
        
        /// <summary>Override the current action with another action. Also may slip in another action before full override.</summary>
        /// <param name="action">Action.</param>
        public override void Override (CommandAction action)
        {
            // A next action that implements IExitDeploy gets its own ExitDeploy step chained in
            // front of it, so the crew member leaves deploy mode before running it; other actions
            // replace this one directly.
            var exitAction = action as IExitDeploy;
            
            //Either one of these can be null, so be careful in using them.
            if(exitAction != null) 
                base.Override(CommandAction.CreateChain(exitAction.ExitDeploy(this), action));
            else
                base.Override(action);
        }
        
        protected override void Complete()
        {
            // Both target fields are cleared so the idle action that follows does not inherit this
            // target.
            owner.Target = null;
            owner.TargetEntity = null;

            // The next action keeps the crew member deployed, facing where it faces now.
            ExitAction = new DeployedIdleAction(Owner, owner.transform.forward);
            
            base.Complete();
        }
        
        public override void Update()
        {
            // The target can be cleared by other code while the action runs, so it is checked
            // again every frame.
            if(owner.TargetEntity == null)
            {
                Complete ();
                return;
            }

            if(owner.TargetEntity.healthMod == null || owner.TargetEntity.healthMod.IsDead())
            {
                Complete();
                return;
            }
            
            if(_weapon.IsTargetWithinAngle(owner.TargetEntity.Position, true) && _weapon.IsTargetWithinMaxRange(owner.TargetEntity.Position))
            {
                // Melee weapons need no line of sight; ranged weapons raycast to the target's
                // TargetingPosition first.
                if(_weapon.Weapon.IsMelee || _weapon.DoLineOfSightRaycast(owner.TargetEntity.TargetingPosition.position))
                {
                    _weapon.SimpleAttack(owner.TargetEntity.TargetingPosition);
                }
            }
        }

        protected override void VerifyLegalTransition(CommandAction action)
        {
            ValidateTransition<DeployedAttackAction>(action);
        }
    }
}
