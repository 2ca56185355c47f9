/*
 * Declares one command that trades an item between a source slot and a partner inventory, with an
 * optional destination slot index and a trade direction.
 */
using RENNOTIA.Behavior;
using RENNOTIA.AssetManagment;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Behavior
{
    public interface IHasTradeBehavior
    {
        void CommandTradeInventoryItem(RENNOTIA.Nullpoint.Inventory.InventorySlot sourceSlot,
                    RENNOTIA.Nullpoint.Inventory.InventoryModule partnerInventory,
                    int? destinationSlotPreference,
                    RENNOTIA.Nullpoint.Actions.TradeAction.TradeDirection direction);
    }
}
