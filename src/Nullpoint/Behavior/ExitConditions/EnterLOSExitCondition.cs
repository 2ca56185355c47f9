using System;

using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;

namespace RENNOTIA.Nullpoint.Behavior.ExitConditions
{
    /// <summary>
    /// Exit condition for when another entity enters the line of sight of this entity
    /// </summary>
    public class EnterLOSExitCondition : NpExitCondition
    {
        [EnumFlags]
        Visibility aggroMask;
		
        /// <summary>
        /// Constructor with reference to exit condition owner
        /// </summary>
        /// <param name="owner">Node that hosts this condition</param>
        /// <param name="aggroMask">Only nodes with this level mask can trigger this exit condition</param>
        public EnterLOSExitCondition(Visibility aggroMask, ExitConditionBehaviorNode owner) : base(owner)
        {
            this.aggroMask = aggroMask;
        }
        
        public override EvaluationType EvaluationType
        {
            get
            {
                return EvaluationType.Event;
            }
        }

        public override bool Evaluate(BehaviorAction action)
        {
            return false;
        }	
		
		void OnLOSEnter(VisibleEntity entity)
		{			
            //Null check - instead of evaluating aggro as part of entity mask, doing it here to cast for locomotion
            DestructableEntity de = entity.EvaluateMask(aggroMask) ? entity as DestructableEntity : null;


            // Context is overwritten even when the entity is filtered out or dead and no exit
            // follows.
            context = new Data.EntityData(de);  

            if (de != null && de.healthMod != null && !de.healthMod.IsDead())
            {
                ai.ExitAction(this, context);
            }
		}

		/// <summary>
        /// Subscribe this object to line of sight events for blocking action completion
        /// </summary>
        public override void Subscribe(BehaviorAction action)
        {
			base.Subscribe(action);
            ai.Entity.los_Manager.GainedSight += OnLOSEnter;    
        }

        /// <summary>
        /// Unsubscribe this object to line of sight events for blocking action completion
        /// </summary>
        public override void Unsubscribe(BehaviorAction action)
        {
			ai.Entity.los_Manager.GainedSight -= OnLOSEnter;
        }
    }
}
