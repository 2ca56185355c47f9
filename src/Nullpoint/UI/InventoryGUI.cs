/*
 * Connects an inventory module to its on-screen slot widgets. A serialized set of fixed slot
 * widgets covers the first inventory indices, and a PopulatedList clones a prototype widget for
 * each index beyond them. SetInventory swaps the bound module, redraws, and subscribes to the
 * module's InventorySlotsUpdated. Each redraw then raises this component's own
 * InventorySlotsUpdated event so that slot widgets can rebind. Opening the item menu goes through
 * GameManager.current and plays a click sound.
 */
using System.Collections.Generic;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace RENNOTIA.Nullpoint.UI
{
    // The primary entry point for working with the item sub-system UI
    public class InventoryGUI : MonoBehaviour
    {
        [SerializeField]
        [FormerlySerializedAs("GUI_InventoryClick")]
        private AudioClip ClickSFX;

        [SerializeField]
        [FormerlySerializedAs("ItemSlots")]
        private InventorySlotGUI[] _fixedSlots;
        [SerializeField]
        private InventorySlotGUI _dynamicSlotPrototype;
        private PopulatedList<InventorySlot> _dynamicSlots;

        [SerializeField]
        private UnityEvent _inventorySlotsUpdated;

        public InventoryModule Inventory { get; private set; }

        public UnityEvent InventorySlotsUpdated { get { return _inventorySlotsUpdated; } }

        private void InventorySlotsUpdate()
        {
            // Collects only the slots past the fixed widgets. With 4 fixed widgets and
            // Inventory.Count of 10, indices 4 to 9 give 6 dynamic slots. A count of 4 or less
            // gives an empty list.
            var dynamicSlots = new List<InventorySlot>();
            for (var i = _fixedSlots.Length; i < Inventory.Count; ++i)
            {
                dynamicSlots.Add(Inventory[i]);
            }

            if (_dynamicSlotPrototype)
            {
                // The PopulatedList is built on the first redraw that has a prototype, and later
                // redraws only sync it with the new slot list.
                if (_dynamicSlots == null)
                {
                    _dynamicSlots = new PopulatedList<InventorySlot>(
                        _dynamicSlotPrototype.gameObject,
                        5,
                        dynamicSlots,
                        ConfigureDynamicSlot);
                }
                else
                {
                    _dynamicSlots.SyncWith(dynamicSlots, false);
                }
            }
            else if (dynamicSlots.Count > 0)
            {
                // Dynamic slots that exist with no prototype to clone them are an error, but an
                // empty dynamic list without a prototype is allowed.
                throw new NullpointInventoryException(this, "Unable to create dynamic InventorySlotGUI without a prototype.");
            }

            // Raised after the dynamic widgets exist, so listeners, including each
            // InventorySlotGUI, rebind against the current layout.
            _inventorySlotsUpdated.Invoke();
        }

        private void ConfigureDynamicSlot(InventorySlot slot, GameObject element, int index)
        {
            var slotGui = element.GetComponent<InventorySlotGUI>();
            // Maps the list position back to the inventory index. With 4 fixed widgets, dynamic
            // element 0 gets SlotId 4.
            slotGui.SlotId = index + _fixedSlots.Length;
        }

        public void SetInventory(InventoryModule newInventory)
        {
            // Detaches from the old module before the reference changes; otherwise the old module
            // would still drive this GUI.
            UnregisterEvents();

            Inventory = newInventory;

            InventorySlotsUpdate();

            RegisterEvents();
        }

        private void OnEnable()
        {
            RegisterEvents();
        }

        private void OnDisable()
        {
            UnregisterEvents();
        }

        private void RegisterEvents()
        {
            // With no module bound there is nothing to subscribe to.
            if (!Inventory) return;

            Inventory.InventorySlotsUpdated += InventorySlotsUpdate;
        }

        private void UnregisterEvents()
        {
            if (!Inventory) return;

            Inventory.InventorySlotsUpdated -= InventorySlotsUpdate;
        }

        public void OpenItemMenu(InventorySlot slot, Vector3 position)
        {
            // Clears any pending use-on mode before the menu opens for the slot and its owning
            // entity.
            GameManager.current.InputController.ClearUseOnMode();
            GameManager.current.MenuManager.ActivateItemMenu(position, Inventory.Entity, slot);
            PlayInventoryAudioClick();
        }

        private void PlayInventoryAudioClick()
        {
            // Plays nothing when no clip is set or no GUI audio manager exists.
            if (ClickSFX != null && GUIAudioManager.current != null)
            {
                GUIAudioManager.current.PlaySound(ClickSFX);
            }
        }
    }
}
