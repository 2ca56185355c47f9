/*
 * Grows this inventory's slot count from items held in the ship inventory. Setup waits for the
 * shared InventoryHelper to finish initializing. The module then checks the ship inventory once
 * and again on every later ship change. Each time, it sums the Slots of every expansion whose
 * required item is present or unset, and passes the base slots plus that sum to SetupSlots. If the
 * helper found no ship inventory, a warning is logged and no expansion is applied.
 */
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Behavior;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Inventory
{
    [RequireComponent(typeof(CompoundEntity))] // Used to have an owner, shouldn't have these purpose.
    public class ExpandableInventoryModule : InventoryModule
    {
        /// <summary>
        /// Helper that finds the ship inventory and raises change callbacks; it must be assigned
        /// before Awake runs, because Awake subscribes to it.
        /// </summary>
        [SerializeField]
        private InventoryHelper _inventoryHelper;

        [SerializeField]
        private Expansion[] _expansions;

        protected override void Awake()
        {
            base.Awake();
            // Setup waits for the helper's PostInitalize event, which is raised after the helper
            // has gathered the crew and ship inventories.
            _inventoryHelper.PostInitalize += OnInventoryHelperInitialized;
        }

        private void OnInventoryHelperInitialized()
        {
            _inventoryHelper.PostInitalize -= OnInventoryHelperInitialized;

            if (!_inventoryHelper.HasShipInventory)
            {
                InventoryModule.Log.Warning(this, "{0}: Can't locate Ship Inventory, no expansion possible.", this.gameObject.GetNodePath());
                return;
            }
            // Applies expansions for the current ship contents before watching for later changes.
            EvaluateExpansion();
            _inventoryHelper.SetWatch(true, InventoryHelper.InventoryCategories.Ship, EvaluateExpansion);
        }

        private void OnDestroy()
        {
            // Removes the callback added in OnInventoryHelperInitialized; removing a delegate that
            // was never added leaves the watch list unchanged.
            _inventoryHelper.SetWatch(false, InventoryHelper.InventoryCategories.Ship, EvaluateExpansion);
        }

        private void EvaluateExpansion()
        {
            // With no expansions configured, the base slot counts are restored.
            if (!_expansions.IsIndexInBounds(0))
            {
                SetupSlots(BaseNumActiveWeaponSlots, BaseNumInventorySlots);
                return;
            }
            var numSlots = 0;
            for (int i = 0; i < _expansions.Length; ++i)
            {
                // An expansion with no RequiredItem always counts. For example, expansions {none,
                // 4} and {A, 6} give 4 extra slots while A is absent from the ship inventory and
                // 10 once it is present.
                if (!_expansions[i].RequiredItem || _inventoryHelper.HasAny(_expansions[i].RequiredItem, InventoryHelper.InventoryCategories.Ship))
                    numSlots += _expansions[i].Slots;
            }
            SetupSlots(BaseNumActiveWeaponSlots, BaseNumInventorySlots + numSlots);
        }

        public override int MaxDeserializableSlots
        {
            // Reports int.MaxValue as the deserialization limit in place of the InventoryModule
            // value.
            get { return int.MaxValue; }
        }

        [System.Serializable]
        private struct Expansion
        {
            /// <summary>
            /// Item whose presence in the ship inventory unlocks Slots; if left empty, the slots
            /// are always granted.
            /// </summary>
            public Item RequiredItem;
            public int Slots;
        }
    }
}
