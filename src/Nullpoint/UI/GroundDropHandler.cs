using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Behavior;
using UnityEngine;
using UnityEngine.EventSystems;

namespace RENNOTIA.Nullpoint.UI {
    public class GroundDropHandler : MonoBehaviour, IDropHandler {
        private static readonly Notify Log = NotifyManager.GetInstance<GroundDropHandler>();

        /// <summary>
        ///     When the item is dropped onto an empty space in the UI,
        ///     organize a command to move the item to the floor near the owner of the inventory.
        /// </summary>
        public void OnDrop(PointerEventData eventData) {
            // Is an item currently being dragged?
            // OR is the button event not left click?
            if (!Draggable.ObjectBeingDragged || eventData.button != PointerEventData.InputButton.Left) return;

            // ensure it is an inventory item...
            var dropItem = Draggable.ObjectBeingDragged.GetComponent<InventoryItemGUI>();
            if (dropItem == null) return;

            // Non-crew owners get no drop command, but the drag is still ended below.
            var behave = dropItem.Slot.Inventory.Entity.behavior as CrewAgentBehaviors;
            if (behave != null) behave.CommandDropInventoryItem(dropItem.Slot.LinkedSlot);
            // Ends the drag explicitly so the dragged item is released.
            Draggable.ObjectBeingDragged.OnEndDrag(eventData);
        }
    }
}
