using UnityEngine;

namespace RENNOTIA.Nullpoint.UI
{
    // A utility class for associating an Item's UI representation with a slot.
    // This is important for onDrag functionality.
    public class InventoryItemGUI : MonoBehaviour
    {
        /// <summary>
        /// Set by the owning InventorySlotGUI in its Awake. Drop handling reads it to find the slot
        /// an item was dragged from.
        /// </summary>
        [HideInInspector]
        public InventorySlotGUI Slot;
    }
}
