using System;

using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Core;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Behavior.ExitConditions
{
    /// <summary>
    /// Exit condition for post attack
    /// Only really used in wander/patrol mode
    /// </summary>
	public class AttackCompleteExitCondition : NpExitCondition
	{
        private static readonly Notify Log = NotifyManager.GetInstance<AttackCompleteExitCondition>();

        /// <summary>
        /// Constructor with reference to exit condition owner
        /// </summary>
        /// <param name="owner">Node that hosts this condition</param>
        public AttackCompleteExitCondition(ExitConditionBehaviorNode owner) : base(owner)
		{

		}
	
        /// <summary>
        /// Evaluation type is by event - when entity attack completes
        /// </summary>
		public override EvaluationType EvaluationType
		{
			get
			{
				return EvaluationType.Event;
			}
		}

        /// <summary>
        /// Evalutation is not by update. This object will not update every frame.
        /// </summary>
        /// <param name="action">reference to the action this object is blocking from exiting</param>
		public override bool Evaluate(BehaviorAction action)
		{
			return false;
		}

        /// <summary>
        /// Called when the owner AI has completed an attack
        /// </summary>
		void OnAttackComplete()
		{
			// Prefers the full entity data; falls back to the bare position with zero velocity,
			// then to null context with an error logged.
			CompoundEntity ce = ai.TargetEntity as CompoundEntity; 
            if (ce != null)
            {
                context = new Behavior.ContextData.MovementContextData(ce);
            }
			else if (ai.Target != null)
			{
				context = new Behavior.ContextData.MovementContextData(ai.Target.position, Vector3.zero);
			}
            else
            {
                Log.Error(ai.Entity, string.Format("{0} completed its attack but entity has no target, this may create context issues.", ai.Entity.name));
                context = null;
            }

			// The action exits even when the context is null.
			ai.ExitAction(this, context);
		}

       /// <summary>
       /// Subscribe the action to the Attack Complete event
       /// </summary>
		public override void Subscribe(BehaviorAction action)
		{
			base.Subscribe(action);

            if (ai.Entity.weaponMod != null)
            {
                ai.Entity.weaponMod.AttackComplete += OnAttackComplete;
            }
            else
            { Log.Error(ai.Entity, string.Format("{0} can't subscribe to weapon module because it doesn't exist.", ai.Entity.name)); }
		}

        /// <summary>
        /// Unsubscribe this object to the Attack Complete event
        /// </summary>
		public override void Unsubscribe(BehaviorAction action)
		{
			if (ai.Entity.weaponMod != null)
            {
                ai.Entity.weaponMod.AttackComplete -= OnAttackComplete;
            }
            else
            { Log.Error(ai.Entity, string.Format("{0} can't subscribe to weapon module because it doesn't exist.", ai.Entity.name)); }
		}
	}
}
