using System;

using RENNOTIA.Nullpoint.Hearing;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Core;

namespace RENNOTIA.Nullpoint.Behavior.ExitConditions
{
    /// <summary>
    /// Exit condition for when another entity generates sound and this entity listens to it.
    /// </summary>
    public class HearNoiseExitCondition : NpExitCondition
    {
        private static readonly Notify Log = NotifyManager.GetInstance<HearNoiseExitCondition>();

        [EnumFlagsAttribute]
        Hearable aggroMask;

        /// <summary>
        /// Constructor with reference to exit condition owner
        /// </summary>
        /// <param name="owner">Node that hosts this condition</param>
        /// <param name="aggroMask">Only nodes with this level mask can trigger this exit condition</param>
        public HearNoiseExitCondition(Hearable aggroMask, ExitConditionBehaviorNode owner) : base(owner)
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

        /// <summary>
        /// Behavior to call when this entity hears a source
        /// </summary>
        /// <param name="hEvent">Hearable Event that occurred</param>
		void OnHearSound(HearableEvent hEvent)
        {
            // The context is set before the mask check, so events that do not match still replace
            // it.
            context = hEvent;
            
			if (hEvent.EvaluateMask(aggroMask))
            {
                ai.ExitAction(this, context);
            }
        }

        /// <summary>
        /// Subscribe this object to hearing events for blocking action completion
        /// </summary>
        public override void Subscribe(BehaviorAction action)
        {
            base.Subscribe(action);
            if (ai.Entity.hearingMod != null)
            {
				ai.Entity.hearingMod.RegisterForHearableEvents(OnHearSound);
            }
            else
            { Log.Error(ai.Entity, string.Format("{0} can't subscribe to hearing module because it doesn't exist.", ai.Entity.name)); }
        }

        /// <summary>
        /// Unsubscribe this object to hearing events for blocking action completion
        /// </summary>
        public override void Unsubscribe(BehaviorAction action)
        {
            if (ai.Entity.hearingMod != null)
            {
				ai.Entity.hearingMod.UnregisterForHearableEvents(OnHearSound);
            }
            else
            { Log.Error(ai.Entity, string.Format("{0} can't subscribe to hearing module because it doesn't exist.", ai.Entity.name)); }
        }
    }
}
