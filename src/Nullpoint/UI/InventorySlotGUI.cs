/*
 * Draws one inventory slot, chosen by its SlotId index, and handles items dropped onto it. When
 * the owning InventoryGUI raises InventorySlotsUpdated, the widget looks up its slot again and
 * subscribes to that slot's SlotChanged, which updates the icon and count. A drop within the same
 * inventory onto a real slot swaps contents directly. Other drops go through the source entity's
 * trade behaviour when it has one, and otherwise through a direct inventory trade. SharedOnDrop is
 * static so other drop targets can reuse it with their own inventory, slot and preferred index.
 */
using System;
using RENNOTIA.Core;
using RENNOTIA.Messenger;
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Inventory;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace RENNOTIA.Nullpoint.UI
{
    // A presentation class for display an InventorySlot
    public class InventorySlotGUI : MonoBehaviour, IDropHandler
    {
        private static readonly Notify Log = NotifyManager.GetInstance<InventorySlotGUI>();

        [SerializeField]
        private InventoryGUI _inventoryGUI;

        [SerializeField]
        [FormerlySerializedAs("itemGUI")]
        private InventoryItemGUI _itemGUI;

        [SerializeField]
        [FormerlySerializedAs("IconRoot")]
        private GameObject _iconRoot;

        [SerializeField]
        [FormerlySerializedAs("ItemIcon")]
        private Image _itemIcon;

        [SerializeField]
        [FormerlySerializedAs("ItemCount")]
        private Text _itemCount;

        /// <summary>
        /// Defaults to -1. InventoryGUI sets this for cloned dynamic widgets, while fixed widgets
        /// keep the value serialized on them.
        /// </summary>
        [SerializeField]
        private int _slotId = -1;
        private InventorySlot _linkedSlot;

        public InventoryModule Inventory { get { return _inventoryGUI.Inventory; } }

        public int SlotId { get { return _slotId; } set { _slotId = value; } }

        public InventorySlot LinkedSlot { get { return _linkedSlot; } }

        private void Awake()
        {
            // Links the item graphic back to this widget, which lets SharedOnDrop find the source
            // slot from whatever object is being dragged.
            if(_itemGUI)
            {
                _itemGUI.Slot = this;
            }
        }

        public void OnInventorySlotsUpdated()
        {
            // Reads the slot from the inventory at this widget's index each time the layout
            // changes.
            SetLinkedSlot(_inventoryGUI.Inventory[_slotId]);
        }

        public void RequestItemMenuOpen()
        {
            _inventoryGUI.OpenItemMenu(_linkedSlot, transform.position);
        }

        private void SetLinkedSlot(InventorySlot slot)
        {
            // Detaches from the previous slot first, so changes in that slot no longer redraw this
            // widget.
            if (_linkedSlot != null)
            {
                UnregisterEvents();
            }

            _linkedSlot = slot;
            // Redraws at once instead of waiting for the next SlotChanged. A null slot clears the
            // display.
            OnSlotChanged(_linkedSlot == null ? null : _linkedSlot.ItemState);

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
            if (_inventoryGUI)
            {
                _inventoryGUI.InventorySlotsUpdated.AddListener(OnInventorySlotsUpdated);
            }

            if (_linkedSlot != null)
            {
                _linkedSlot.SlotChanged += OnSlotChanged;
            }
        }

        private void UnregisterEvents()
        {
            if (_inventoryGUI)
            {
                _inventoryGUI.InventorySlotsUpdated.RemoveListener(OnInventorySlotsUpdated);
            }

            if (_linkedSlot != null)
            {
                _linkedSlot.SlotChanged -= OnSlotChanged;
            }
        }

        private void OnSlotChanged(ItemState itemState)
        {
            if (itemState == null || itemState.Item == null)
            {
                // An empty slot, or one whose state has no item, hides the icon root and blanks
                // the count.
                _iconRoot.SetActive(false);
                _itemIcon.sprite = null;
                if (_itemCount)
                {
                    _itemCount.text = string.Empty;
                }
                return;
            }
            Sprite icon = itemState.GetIcon();

            // The icon root is shown only when the item state supplies an icon.
            _iconRoot.SetActive(icon != null);

            _itemIcon.sprite = icon;
            if (_itemCount)
            {
                // Weapons show no count. Every other item shows its Amount, and the count text is
                // optional.
                _itemCount.text = itemState is WeaponItemState ? string.Empty : itemState.Amount.ToString();
            }
        }

        // Used by external Drop events.
        public void OnDrop(PointerEventData eventData)
        {
            // Passes this widget's own index as the preferred destination index.
            SharedOnDrop(this, eventData, _inventoryGUI.Inventory, LinkedSlot, _slotId);
        }

        // Functionality shared with other methods of handling an on drop event with an out-of-context assortment of
        // parameters.
        public static void SharedOnDrop
            (
            UnityEngine.Object originalHandler,
            PointerEventData eventData,
            InventoryModule destinationInventory,
            InventorySlot destinationSlot,
            int? destinationSlotPreference
            )
        {
            // if the provided destination inventory is null, do nothing. Can sometimes happen during scene
            // transition.
            if (!destinationInventory) return;

            // Are we actually dragging an item?
            if (!Draggable.ObjectBeingDragged || eventData.button != PointerEventData.InputButton.Left)
                return;

            // Is the item we're dragging an inventory item?
            var targetItem = Draggable.ObjectBeingDragged.GetComponent<InventoryItemGUI>();
            // Only drags of InventoryItemGUI objects are handled; any other draggable is ignored.
            if (!targetItem) return;

            // Is the item in an inventory?
            var sourceInventory = targetItem.Slot._inventoryGUI.Inventory;
            var sourceSlot = targetItem.Slot.LinkedSlot;

            // simple move operation - handled locally
            if (sourceInventory == destinationInventory && destinationSlot != null)
            {
                // A same-inventory drop onto an existing slot is a plain swap of the two slots'
                // contents.
                sourceSlot.SwapContents(destinationSlot);
            }
            // complex move operation - handled remotely
            else
            {
                // A drop into another inventory, or one with no destination slot, is sent as a
                // trade. An entity with trade behaviour receives it as a command in the
                // ActorToPartner direction, and otherwise the source inventory trades directly.
                var hasTradeBehavior = sourceInventory.Entity.behavior as IHasTradeBehavior;
                if (hasTradeBehavior != null)
                {
                    hasTradeBehavior.CommandTradeInventoryItem(sourceSlot, destinationInventory, destinationSlotPreference,
                        TradeAction.TradeDirection.ActorToPartner);
                }
                else
                {
                    sourceInventory.Trade(sourceSlot, destinationInventory, destinationSlotPreference);
                }
            }

            // Ends the drag explicitly once the drop has been handled. The early returns above
            // leave the drag untouched.
            Draggable.ObjectBeingDragged.OnEndDrag(eventData);
        }

    }
}
