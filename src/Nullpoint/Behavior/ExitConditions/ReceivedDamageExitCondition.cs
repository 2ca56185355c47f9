/*
 * Ends the current action when the entity takes damage that passes the configured aggro mask, and
 * reports the damage data as the context. Evaluate always returns false. Exits come only from the
 * DamagedEvent handler, which Subscribe attaches and Unsubscribe removes.
 */
namespace RENNOTIA.Nullpoint.Behavior.ExitConditions
{
    public class ReceivedDamageExitCondition : NpExitCondition
    {
        // ===== FIELDS =====
        [EnumFlags()]
        private Visibility aggroMask;

        // ===== CONSTRUCTORS =====
        public ReceivedDamageExitCondition(Visibility aggroMask, RENNOTIA.Behavior.Nodes.ExitConditionBehaviorNode owner) : base(owner) 
        {
            this.aggroMask = aggroMask;
        }

        public override RENNOTIA.Behavior.EvaluationType EvaluationType { get { return RENNOTIA.Behavior.EvaluationType.Event; } }

        // ===== METHODS =====
        public override bool Evaluate(RENNOTIA.Behavior.BehaviorAction action)
        {
            return false;
        }

        private void OnDamageReceived(Data.DamageData data)
        {
            // The context is overwritten on every damage event, even one that fails the mask check
            // below and causes no exit.
            context = data;

            if (data.EvaluateAggroMask(aggroMask))
            {
                ai.ExitAction(this, context);
            }
        }

        public override void Subscribe(RENNOTIA.Behavior.BehaviorAction action)
        {
            base.Subscribe(action);
            ai.Entity.healthMod.DamagedEvent += OnDamageReceived;
        }

        public override void Unsubscribe(RENNOTIA.Behavior.BehaviorAction action)
        {
            ai.Entity.healthMod.DamagedEvent -= OnDamageReceived;
        }
    }
}
