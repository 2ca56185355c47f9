/*
 * An AI action that cancels any pathfinding move when it starts. On each update it turns the agent
 * to face the target entity, and it fires a simple attack at the target whenever the target lies
 * within the equipped weapon's attack angle.
 */
using UnityEngine;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;

namespace RENNOTIA.Nullpoint.Behavior.Actions
{
    public class AttackTargetAction : NpAction
    {
        protected WeaponModule _weaponModule;
        protected MovableAgent _agentMotor;

        
        AIBehaviors ai;

        public AttackTargetAction(AIBehaviors actor, BehaviorExitCondition[] exitConditions, ActionBehaviorNode node) : base(actor, exitConditions, node)
        {
            //Bind modules
            ai = actor;
            _weaponModule = ai.Entity.weaponMod;
            _agentMotor = ai.Entity.agent;

            
        }

        public override void Start()
        {
            base.Start();
            // Cancelling the path move on start keeps the agent in place while it attacks.
            _agentMotor.CancelAStarMove();
        }

        protected override void OnUpdate()
        {
            _agentMotor.OrientMode = MovableAgent.OrientModeType.Focus;
            _agentMotor.Focus(ai.TargetEntity);
           
            //If target is less than attack angle, attack
            if (_agentMotor.WithinAngle(ai.Target,  _weaponModule.Weapon.Item.AttackAngle))
            {
                _weaponModule.SimpleAttack(ai.Target);
            }
        }
    }
}
