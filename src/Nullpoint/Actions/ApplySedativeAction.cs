/*
 * Uses a sedative item from an inventory slot on a target's sanity module. Start checks the
 * target, stops pathing when cancelAStarMove is set, then OnStart begins the sedative process on
 * the target and hooks its HealComplete event to Complete. While that runs, Update feeds the
 * target's progress to the owner's GUI and cancels if the target dies or moves out of the
 * sedative's use radius. OnExit closes the GUI interaction, cancels an unfinished heal on failure
 * and unhooks the event.
 */
namespace RENNOTIA.Nullpoint.Actions
{
    using Data;
    using Managers;
    using Modules;
    using Behavior;
    using Inventory;
    using UnityEngine;
    using Environment;
    using RENNOTIA.Nullpoint.Items;

    public class ApplySedativeAction : ItemUseAction 
    {
        public const float HEAL_RANGE_SQR = 1f;

        protected InventorySlot sedativeSlot;
        protected SedativeItem sedative;
        protected SanityModule target;
        protected GUIModule entityGUI;
        protected CompoundEntity targetEntity;
        
        /// <summary>Initializes a new instance of the <see cref="ApplySedativeAction"/> class.</summary>
        /// <param name="owner">Owner.</param>
        /// <param name="sedativeSlot">Sedative slot.</param>
        /// <param name="target">Target.</param>
        public ApplySedativeAction(BasicBehaviors owner, InventorySlot sedativeSlot, SanityModule target) : base(owner) {
            this.sedativeSlot = sedativeSlot;
            this.sedative = (SedativeItem) sedativeSlot.Item;
            this.target = target;

            // The GUI module is optional; entityGUI stays null without one, so every GUI call
            // below is guarded.
            if (owner.Entity.gui)
                this.entityGUI = owner.Entity.gui;

            this.targetEntity = target.Entity;
        }

        public override void Start()
        {
            base.Start();

            // A failed validation has already called Cancel, so Start only has to return.
            if (!ValidateActionStart())
                return;

            /*
             * Agent should need to stop for this action.
             * */ 
            if (cancelAStarMove && Owner.Entity.agent)
                Owner.Entity.agent.CancelAStarMove();

            /*
             * Call OnStart
             * */
            OnStart();
        }

        protected virtual void OnStart()
        {
            if (entityGUI)
                entityGUI.StartNewInteraction();

            /*
             * Start the process by using SanityModule.ApplySedative. Wire corresponding events.
             * */
            target.HealComplete += Complete;

            target.ApplySedative(sedativeSlot, owner.Entity.inventory);
        }

        protected override bool ValidateActionStart()
        {
            /*
             * If a CompundEntity could not be found, cancel.
             * */
            if (targetEntity == null) {
                CommandAction.Log.Error(owner, "No target CompoundEntity!");
                // Cancelling with true falls back to the owner's default action.
                Cancel(true);

                return false;
            }

            /*
             * If the target doesn't need healing, cancel.
             * */
            if (Mathf.Approximately(target.CurrentSanityPercent(), 1.0f)) {
                Cancel(true);

                return false;
            }

            return true;
        }

        protected override void OnExit(bool success)
        {
            if (entityGUI)
                entityGUI.CompleteInteraction(success);

            // Only a failed exit stops the heal on the target; on success the heal has already
            // finished.
            if (!success) 
                target.CancelHeal();

            // Unhooked on every exit so a later heal on the same target cannot complete this
            // finished action.
            target.HealComplete -= Complete;
            
            base.OnExit(success);
        }

        public override void Update ()
        {
            if (entityGUI)
                entityGUI.SetInteractionProgress(target.Progress);

            if (target.Entity.healthMod.IsDead())
                Cancel(true);
            else if (targetEntity != owner.Entity) {
                // Squared distances avoid a square root: with UseOnRadius 2 the limit is 4, so
                // feet 3 units apart give 9 > 4 and the action cancels.
                if ((owner.Entity.agent.GetFeetPosition() - targetEntity.agent.GetFeetPosition()).sqrMagnitude > sedative.UseOnRadius * sedative.UseOnRadius){
                    Cancel(true);
                }
            }
        }

        /// <summary>Could this action be transitioned to by the supplied action?</summary>
        /// <param name="action">Action.</param>
        protected override void VerifyLegalTransition(CommandAction action)
        {
            ValidateTransition<ApplySedativeAction>(action);
        }
    }
}
