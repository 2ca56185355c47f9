/*
 * Menu that shows one storage inventory. Activate opens it for the given storage, and Dismiss
 * closes it only when passed the storage currently shown.
 */
using UnityEngine;
using RENNOTIA.Nullpoint.Inventory;

namespace RENNOTIA.Nullpoint.UI
{
    public class StorageGUI : MenuGUIController
    {
        [SerializeField] InventoryGUI _inventoryGUI;

        public void Activate( InventoryModule storage )
        {
            Activate();
            _inventoryGUI.SetInventory( storage );
        }

        public void Dismiss( InventoryModule storage )
        {
            if ( storage == _inventoryGUI.Inventory )
                Dismiss();
        }
    }
}
