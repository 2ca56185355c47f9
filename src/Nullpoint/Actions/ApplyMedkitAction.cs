namespace RENNOTIA.Nullpoint.Actions
{
    using Modules;
    using Behavior;
    using Inventory;
    using UnityEngine;
    using RENNOTIA.Nullpoint.Items;

    /// <summary>
    /// Heals a target with the medkit in a slot, completing when the target's HealthModule raises
    /// HealComplete and cancelling if the target dies or moves out of reach.
    /// </summary>
    public class ApplyMedkitAction : ItemUseAction
    {
        protected InventorySlot medkitSlot;
        protected MedKitItem medkit;
        protected HealthModule target;
        protected GUIModule entityGUI;
        protected CompoundEntity targetEntity;

        /// <summary>Initializes a new instance of the <see cref="ApplyMedkitAction"/> class.</summary>
        /// <param name="owner">Owner.</param>
        /// <param name="medkitSlot">Medkit slot; it must hold a MedKitItem.</param>
        /// <param name="target">Target.</param>
        public ApplyMedkitAction(BasicBehaviors owner, InventorySlot medkitSlot, HealthModule target) : base(owner) {
            this.medkitSlot = medkitSlot;
            this.medkit = (MedKitItem) medkitSlot.Item;
            this.target = target;

            if (owner.Entity.gui)
                this.entityGUI = owner.Entity.gui;

            this.targetEntity = target.Entity as CompoundEntity;
        }

        public override void Start()
        {
            base.Start();

            if (!ValidateActionStart())
                return;

            if (cancelAStarMove && Owner.Entity.agent)
                Owner.Entity.agent.CancelAStarMove();

            OnStart();
        }

        protected virtual void OnStart()
        {
            if (entityGUI)
                entityGUI.StartNewInteraction();

            target.HealComplete += Complete;

            target.ApplyMedkit(medkitSlot, owner.Entity.inventory);
        }

        protected override bool ValidateActionStart()
        {
            if (targetEntity == null) {
                CommandAction.Log.Error(owner, "No target CompoundEntity!");
                Cancel(true);

                return false;
            }

            // A target already at full health has nothing to heal.
            if (Mathf.Approximately(target.CurrentHealthPercent(), 1.0f)) {
                Cancel(true);

                return false;
            }

            return true;
        }

        protected override void OnExit(bool success)
        {
            if (entityGUI)
                entityGUI.CompleteInteraction(success);

            // A successful exit means the heal has already finished.
            if (!success)
                target.CancelHeal();

            target.HealComplete -= Complete;

            base.OnExit(success);
        }

        public override void Update()
        {
            if (entityGUI)
                entityGUI.SetInteractionProgress(target.Progress);

            if (target.IsDead())
                Cancel(true);
            else if (targetEntity != owner.Entity) {
                if ((owner.Entity.agent.GetFeetPosition() - targetEntity.agent.GetFeetPosition()).sqrMagnitude > medkit.UseOnRadius * medkit.UseOnRadius) {
                    Cancel(true);
                }
            }
        }

        protected override void VerifyLegalTransition(CommandAction action)
        {
            ValidateTransition<ApplyMedkitAction>(action);
        }
    }
}
