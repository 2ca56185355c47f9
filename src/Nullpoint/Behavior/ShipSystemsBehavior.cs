/*
 * Trade and bulk-use commands for an inanimate inventory holder. Trades with an animate partner
 * are handed to that partner to carry out from its side, while other trades move items directly
 * between the inventories. The bulk-use command builds one use action per item unit and replaces
 * the current command with a chain of them.
 */
namespace RENNOTIA.Nullpoint.Behavior
{
    using RENNOTIA.Nullpoint.Actions;
    using RENNOTIA.Nullpoint.Items;

    public class ShipSystemsBehavior : InanimateBehaviors, IHasTradeBehavior
    {
        public void CommandTradeInventoryItem(Inventory.InventorySlot sourceSlot, Inventory.InventoryModule partnerInventory, int? destinationSlotPreference, TradeAction.TradeDirection direction)
        {
            // When the partner's behavior does not implement IHasTradeBehavior this is null, the
            // `is` test below fails, and the trade falls through to the direct inventory move.
            IHasTradeBehavior tradePartnerBehavior = partnerInventory.Entity.behavior as IHasTradeBehavior;
            if (tradePartnerBehavior is AnimateBehaviors)
            {
                // The partner gets this entity's inventory as its partner and the reversed
                // direction, so the trade is described from the partner's point of view.
                tradePartnerBehavior.CommandTradeInventoryItem(sourceSlot, this.Entity.inventory, destinationSlotPreference, TradeAction.Reverse(direction));
            }
            else
            {
                this.Entity.inventory.Trade(sourceSlot, partnerInventory, destinationSlotPreference);
            }
        }

        public void CommandUseAllItemsOnAgent(CompoundEntity recipient, Inventory.InventoryModule inventory)
        {
            if (recipient == null)
            {
                ActionDebugger.LogTrace(this, this, "'{0}' received UseAllItemsOn command with (null)", this.RichTextName);
                return;
            }
            if (recipient.healthMod && recipient.healthMod.IsDead())
            {
                ActionDebugger.LogTrace(this, this, "'{0}' is dead", recipient.RichTextName);
                return;
            }

            var actionsToCreate = new System.Collections.Generic.List<CommandAction>();
            for (int i = 0; i < inventory.Count; ++i)
            {
                var slot = inventory[i];

                var usableOnOthers = slot.Item as IUsableOnOthers;
                if (usableOnOthers == null)
                {
                    continue;
                }

                // One action is built per slot and then reused for every unit in that slot: a slot
                // with Amount 3 adds the same action object three times.
                var action = usableOnOthers.UseOn(Entity, slot, recipient);
                if (action == null)
                {
                    continue;
                }

                for (int j = 0; j < slot.Amount; ++j)
                {
                    actionsToCreate.Add(action);
                }
            }

            if (actionsToCreate.Count <= 0)
            {
                ActionDebugger.LogWarning(this, this, 
                    "'{0}' received UseAllItemsOn command with no usable items in inventory.",
                    this.RichTextName);
                return;
            }

            // The chain runs the collected actions in slot order, one entry per unit, and is
            // passed to the current command's Override.
            CurrentCommandAction.Override(CommandAction.CreateChain(actionsToCreate.ToArray()));
        }
    }
}
