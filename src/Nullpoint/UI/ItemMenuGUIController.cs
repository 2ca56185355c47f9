/*
 * Runs the pop-up menu for one inventory slot. Activate stores the entity, the slot and the item
 * in it, and subscribes to the slot's SlotChanged so the menu closes if that item leaves the slot.
 * It then fills in the graphic and text, chooses the highlight and the Use, Reload and Drop
 * buttons, and places the menu at the given point. If the menu overflows the right screen edge,
 * the pivot is mirrored and the layout children are reordered. Each action sends a command to the
 * entity's crew behaviour and then dismisses, which removes the slot subscription.
 */
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Items;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DropMenuAction : MenuAction
{
    public override void Execute()
    {
    }
}

public class UseMenuAction : MenuAction
{
    public override void Execute()
    {
    }
}

namespace RENNOTIA.Nullpoint.UI
{
    public class ItemMenuGUIController : MenuGUIController
    {
        //Awake components
        private RectTransform _rectTransform;
        /// <summary>
        /// The pivot and child order captured in Awake are restored on every Activate before any
        /// flip, so flips never build up across openings.
        /// </summary>
        private Vector2 _originalPivot;
        private Transform[] _originalChildOrder;

        public Image ItemGraphic;
        public Text ItemName;
        public Text ItemFlavor;
        public Button UseButton;
        public Button ReloadButton;
        public Button DropButton;
        public RectTransform LayoutGroup;
        public RectTransform ItemSlotHighlight;
        public RectTransform WeaponSlotHighlight;

        private CompoundEntity _refEntity;
        private InventorySlot _refSlot;
        private Item _refItem;

        private void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
            _originalPivot = _rectTransform.pivot;
            if (LayoutGroup != null)
            {
                _originalChildOrder = new Transform[LayoutGroup.childCount];
                for (var i = 0; i < _originalChildOrder.Length; ++i)
                {
                    _originalChildOrder[i] = LayoutGroup.GetChild(i);
                }
            }
        }

        private void OnSlotChanged(ItemState itemState)
        {
            // Closes the menu when the slot empties or now holds a different item than the one
            // captured at activation.
            if (itemState == null || itemState.Item == null || itemState.Item != _refItem) Dismiss();
        }

        public override void Dismiss()
        {
            if (_refSlot != null)
            {
                // Unsubscribes before the base class hides the object, so a closed menu no longer
                // reacts to the old slot.
                _refSlot.SlotChanged -= OnSlotChanged;
                _refSlot = null;
            }

            base.Dismiss();
        }

        public bool IsSlotActivated(InventorySlot slot)
        {
            if (_refSlot == null) return false;
            return _refSlot == slot;
        }

        public void Activate(Vector3 rectPos, CompoundEntity entity, InventorySlot slot)
        {
            // Dismissing first detaches from any slot that was shown before.
            Dismiss();
            _refEntity = entity;
            _refSlot = slot;
            // The item is captured so OnSlotChanged can tell a replaced item from a change to the
            // same item. The lines below read slot.Item directly, so the slot must hold an item.
            _refItem = slot.Item;
            _refSlot.SlotChanged += OnSlotChanged;
            ApplySlotData();
            WeaponSlotHighlight.gameObject.SetActive(_refSlot is ActiveWeaponSlot);
            ItemSlotHighlight.gameObject.SetActive(!(_refSlot is ActiveWeaponSlot));
            var entityBehavior = _refEntity.behavior;
            var isCrewAgent = entityBehavior is CrewAgentBehaviors;
            // Buttons appear only for crew agents, and Reload only for a weapon sitting in the
            // active weapon slot.
            ReloadButton.gameObject.SetActive(isCrewAgent && _refSlot.Item is WeaponItem && _refSlot is ActiveWeaponSlot);
            UseButton.gameObject.SetActive(isCrewAgent && _refSlot.Item is IUsable);
            DropButton.gameObject.SetActive(isCrewAgent && !_refSlot.Item.CannotDrop);
            // The menu is placed and shown before the overlap check, because that check measures
            // the rect in its final position.
            Activate(rectPos);
            _rectTransform.pivot = _originalPivot;
            for (var i = 0; _originalChildOrder != null && i < _originalChildOrder.Length - 1; ++i)
            {
                _originalChildOrder[i].SetSiblingIndex(i);
            }
            var onScreenInfo = ScreenOverlapUtility.CheckOnScreenOverlaps(_rectTransform);

            // Overlaps is used as bit flags, and the menu keeps its original layout unless the
            // East bit is set.
            if ((onScreenInfo & ScreenOverlapUtility.Overlaps.East) <= 0)
                return;

            // Mirrors the horizontal pivot, so that a pivot x of 0 becomes 1 and the menu opens to
            // the left of the point.
            _rectTransform.pivot = new Vector2(1 - _originalPivot.x, _originalPivot.y);
            if (LayoutGroup == null)
                return;

            for (var i = 0; i < _originalChildOrder.Length - 1; ++i)
            {
                _originalChildOrder[i].SetSiblingIndex(_originalChildOrder.Length - 1 - i);
            }
        }

        public void ReloadAction()
        {
            var activeSlot = _refSlot as ActiveWeaponSlot;
            var didReload = false;
            if (activeSlot != null)
            {
                // The menu stays open when there is no active weapon slot or when Reload returns
                // false.
                didReload = activeSlot.Reload();
            }

            if (didReload)
            {
                Dismiss();
            }
        }

        public void UseAction()
        {
            // use the item, this requires context from the cached item slot
            var entityBehavior = _refEntity.behavior as CrewAgentBehaviors;
            if (entityBehavior != null)
            {
                // The use sound is triggered before the use command is issued. The menu closes
                // even for entities that are not crew agents.
                _refEntity.inventory.TriggerUseSFX(_refSlot.Item);
                entityBehavior.CommandUseInventoryItem(_refSlot);
            }
            Dismiss();
        }

        public void DropAction()
        {
            var entityBehavior = _refEntity.behavior as CrewAgentBehaviors;
            if (entityBehavior != null)
            {
                entityBehavior.CommandDropInventoryItem(_refSlot);
            }
            Dismiss();
        }

        private void ApplySlotData()
        {
            // Uses the large icon when the item state has one, and the regular icon otherwise.
            ItemGraphic.sprite = _refSlot.ItemState.GetLargeIcon() != null ? _refSlot.ItemState.GetLargeIcon() : _refSlot.ItemState.GetIcon();
            ItemName.text = _refSlot.ItemState.GetName();
            ItemFlavor.text = _refSlot.ItemState.GetFlavorText();
        }
    }
}
