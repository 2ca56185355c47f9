namespace RENNOTIA.Nullpoint.Actions
{
    using UnityEngine;
    using System;
    using Environment;
    using Modules;
    using Behavior;
    using Data;
    
    /// <summary>
    /// Deployed resting state: each frame it picks the closest AI within the weapon's deployed
    /// angle and range and fires at it unless told to hold fire.
    /// </summary>
    public class DeployedIdleAction : CommandAction<CrewAgentBehaviors>
    {
        private LoSManager _losManager;
        private MovableAgent _agentMotor;
        private readonly Vector3 _orientation;
        private CommandActionPropertyMonitor<bool> holdFire;
        private WeaponModule _weapon;

        private CompoundEntity target;
        
        public DeployedIdleAction(CrewAgentBehaviors owner, Vector3 orientDirection) : base (owner)
        {
            _weapon = owner.Entity.weaponMod;
            _agentMotor = owner.Entity.agent;
            _losManager = owner.Entity.los_Manager;
            _orientation = orientDirection;
            // Deployed hold-fire is a separate setting from the standing HoldFire used by
            // CrewIdleAction.
            holdFire = owner.HoldFireDeployed;
        }
        
        /// <summary>
        /// This action is Non-Chainable. No IExitDefault actions should be sent to this action.
        /// </summary>
        /// <value><c>true</c> if is chainable; otherwise, <c>false</c>.</value>
        public override bool IsChainable 
        { 
            get { return false; } 
        }
        
        /// <summary>Override the current action with another action. Also may slip in another action before full override.</summary>
        /// <param name="action">Action.</param>
        public override void Override (CommandAction action)
        {
            var exitAction = action as IExitDeploy;
            
            //Either one of these can be null, so be careful in using them.
            base.Override(exitAction != null ?
                          CommandAction.CreateChain(exitAction.ExitDeploy(this), action) :
                          action);
        }

        private Visibility attackMask = Visibility.AI;
        public override void Update()
        {
            if(holdFire.Value || _weapon.Weapon == null) return;

            // This will not be working against the doors or any destructibles when in -Deploy- mode since LoSManager.Deployment will
            // filter out ManagedMasks.Destructible. The weapon range has no restrictions to the value of the direction of the crew member.
            target = CrewLoSManager.GetClosestValidShared<CompoundEntity>(attackMask, owner.Entity, _weapon.Weapon.Item.DeployedAttackAngle, _weapon.Weapon.Item.MaxRange);
            
            //The function continues only if the target isn't null. Will have to check for illegal targets in the else branch.
            if(target == null) return;

            // The target is published to the owner before the health check, so it may point at a
            // dead entity afterwards.
            owner.TargetEntity = target;

            if(target.healthMod != null && !target.healthMod.IsDead())
            {
                // If it's a melee weapon, just have classic simple attack without raycast or nothing.
                // If it's not : simple attack and do Line of Sight Checks.
                if(_weapon.Weapon.IsMelee)
                {
                    // Prevent attacking when the target is not in reach.
                    if(!_weapon.IsTargetWithinMaxRange(target.Position)) return;

                    _weapon.SimpleAttack(target.TargetingPosition);
                }
                else if (_weapon.DoLineOfSightRaycast(Owner.TargetEntity.TargetingPosition.position))
                {
                    _weapon.SimpleAttack(target.TargetingPosition); 
                }
            }
            else
            {
                target = null;
            }
        }
        
        protected override void VerifyLegalTransition(CommandAction action)
        {
            ValidateTransition<DeployedIdleAction>(action);
        }
    }
}
