/*
 * Chases the AI's target entity by pathing to its last known position. The constructor points the
 * AI's Target at the entity's transform and records its position. Start re-issues the move on
 * every arrival and cancels the action on path failure. OnUpdate tracks the position every frame
 * and, at interval checks, re-paths when the target has moved, lies outside the weapon's attack
 * angle and no move request is pending.
 */
using UnityEngine;

using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Core;

namespace RENNOTIA.Nullpoint.Behavior.Actions
{
    public class ChaseTargetAction : BaseMovementAction
    {
        MovableAgent motor;
        //Last position of target
        Vector3 prevTargetPosition;

        //Last known position of target
        Vector3 targetLastKnownPosition;

        float nextTime;
        float interval = 1.5f;

        public ChaseTargetAction(AIBehaviors actor, BehaviorExitCondition[] exitConditions, ActionBehaviorNode node) : base(actor, exitConditions, node)
        {
            motor = aiActor.Entity.agent;
            
            aiActor.Target = aiActor.TargetEntity.Position;
            targetLastKnownPosition = aiActor.TargetEntity.Position.position;
            prevTargetPosition = targetLastKnownPosition;
        }

        public override void Start()
        {
            base.Start();

            if (ActionDebugger.IsTracked(aiActor))
            {
                Debug.DrawLine(aiActor.transform.position, targetLastKnownPosition, Color.yellow, 3f);
            }

            motor.ReachedTarget += ContinueToChase;
            motor.PathFailed += Cancel;

            // This is called directly so the chase begins at once instead of waiting for the first
            // arrival event.
            ContinueToChase();
        }

        protected virtual void ContinueToChase()
        {
            if (!motor.MoveRequestPending)
            {
                motor.StartNewMove(targetLastKnownPosition);
            }
        }

        protected override void OnExit()
        {
            base.OnExit();
            motor.ReachedTarget -= ContinueToChase;
            motor.PathFailed -= Cancel;
        }

        public override void Complete()
        {
            base.Complete();
        }

        public override void Override(BehaviorAction action)
        {
            base.Override(action);
        }

        public override void Cancel()
        {
            base.Cancel();
            

            motor.CancelAStarMove();
        }

        #region Update
        protected override void OnUpdate()
        {
            //If the target isnt null
            if (aiActor.Target != null)
            {
              
                prevTargetPosition = targetLastKnownPosition;
                targetLastKnownPosition = aiActor.Target.position;

                if (Time.time >= nextTime)
                {
                    // nextTime starts at zero and advances by interval instead of being set from
                    // Time.time. At Time.time 6, for example, consecutive updates pass the check
                    // with nextTime 0, 1.5, 3 and 4.5 before it catches up.
                    nextTime += interval;
                    
                    //If the target is outside of the attack angle, and a move isnt being requested, do new move
                    if (!motor.WithinAngle(aiActor.Target,  aiActor.Entity.weaponMod.Weapon.Item.AttackAngle) && !motor.MoveRequestPending)
                    {
                        // prevTargetPosition holds the previous update's position, so a re-path
                        // happens only if the target moved between the last two updates.
                        if (targetLastKnownPosition != prevTargetPosition)
                        {
                            motor.StartNewMove(targetLastKnownPosition);
                        }
                    }
                }     
                
            }
        }   
        #endregion
    }
}
