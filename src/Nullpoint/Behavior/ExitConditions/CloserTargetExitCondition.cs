using System;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Nullpoint.Behavior.ContextData;
using RENNOTIA.Nullpoint.Modules;

namespace RENNOTIA.Nullpoint.Behavior.ExitConditions
{
    /// <summary>
    /// Exit condition to check for a new closer target in-game.
    /// </summary>
    public class CloserTargetExitCondition : NpExitCondition
    {
        private LoSManager los;
        private float checkInterval;

        /// <summary>
        /// Timer to rate check for new entity
        /// </summary>
        float t;

        Visibility aggroMask = Visibility.Crew;
                
        public CloserTargetExitCondition(Visibility aggroMask, float checkInterval, ExitConditionBehaviorNode owner) : base(owner)
        {
            this.aggroMask = aggroMask;
            this.checkInterval = checkInterval;
        }

        public override EvaluationType EvaluationType
        {
            get
            {
                return EvaluationType.Update;
            }
        }
        
        /// <summary>
        /// Checks by specific time interval to see if there exists a closer entity to this one matching the aggro mask
        /// </summary>
        /// <param name="action">action that this exit condition is needed to block the act of exiting</param>
        /// <returns>boolean of whether or not the action can exit</returns>
        public override bool Evaluate(BehaviorAction action)
        {
            // Only advances while Evaluate is polled; setting it back to 0 drops any time past the
            // interval.
            t += UnityEngine.Time.deltaTime;

            if (t >= checkInterval)
            {
                t = 0;
                // Single.MaxValue sets no distance limit.
                DestructableEntity closestEntity = los.GetClosest<DestructableEntity>(aggroMask, ai.Entity.agent.GetFeetPosition(), Single.MaxValue);

                //Update target
                if (closestEntity != null && closestEntity != ai.TargetEntity)
                {
                    context = new EntityData(closestEntity);
                    return true;
                }
            }

            return false;
        }

        public override void Subscribe(BehaviorAction action)
        {
            base.Subscribe(action);
            // los is only set here, so Evaluate depends on Subscribe having run first.
            los = ai.Entity.los_Manager;
        }

        public override void Unsubscribe(BehaviorAction action)
        {

        }
    }
}
