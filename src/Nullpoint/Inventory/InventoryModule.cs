/*
 * Holds an entity's items in an array of slots: the first slots are active-weapon slots built
 * around the entity's weapon module, and the rest are plain inventory slots. Awake sizes the array
 * and subscribes to each slot's change event, so a change in any slot raises InventoryUpdated.
 * InventorySlotsUpdated fires only when slots are created or removed. Start then places the
 * configured starting items by index. AddItem is the main placement routine, and Trade goes
 * through it. Serialize keeps the valid item states in slot order, and Deserialize reassigns them
 * from slot 0 onward.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Serialization;
using RENNOTIA.Core;

namespace RENNOTIA.Nullpoint.Inventory
{
    [RequireComponent(typeof(CompoundEntity))]
    public class InventoryModule : BaseModule<CompoundEntity>, ISaveModule<InventoryModuleSave>
    {
        /// <summary>
        /// Raised by InventoryUpdate whenever a subscribed slot reports a change; it carries no
        /// argument, so listeners re-read the slots themselves.
        /// </summary>
        public Action InventoryUpdated;
        /// <summary>
        /// Raised by SetupSlots only when it created or removed at least one slot, meaning the slot
        /// array changed and not just a slot's contents.
        /// </summary>
        public Action InventorySlotsUpdated;

        [SerializeField]
        protected InventorySlot[] Slots = null;

        [SerializeField]
        protected int BaseNumActiveWeaponSlots = 1;
        [SerializeField]
        protected int BaseNumInventorySlots = 3;

        /// <summary>
        /// Entry i is offered to slot i, and entries past the slot count are ignored; once
        /// Deserialize has set this to null, AssignInitialItems does nothing.
        /// </summary>
        [SerializeField]
        private Item[] _initialItems = null;

        #region Init Logic

        protected static readonly Notify Log = NotifyManager.GetInstance(typeof(InventoryModule));

        protected override void Awake()
        {
            base.Awake();
            // Slots are sized here, in Awake, and AssignInitialItems in Start indexes into them.
            SetupSlots(BaseNumActiveWeaponSlots, BaseNumInventorySlots);
        }

        /// <summary>
        /// Resizes Slots to the weapon count plus the inventory count and keeps existing slots that
        /// still fit. For example, with 4 slots and a request of 1 + 2, slot 3 is cleared,
        /// unsubscribed and dropped. With a request of 1 + 4, the array grows by one and the new
        /// index 4 gets a plain InventorySlot.
        /// </summary>
        protected void SetupSlots(int numActiveWeaponSlots, int numInventorySlots)
        {
            bool dirty = false;

            int totalSlots = numActiveWeaponSlots + numInventorySlots;
            if (Slots.Length > totalSlots)
            {
                dirty = true;
                // Extra slots are cleared and unsubscribed before Array.Resize truncates them, so
                // the module stops receiving their SlotChanged events.
                for (int i = Slots.Length - 1; i >= totalSlots; i--)
                {
                    Slots[i].Clear();
                    Slots[i].SlotChanged -= InventoryUpdate;
                    Slots[i] = null;
                }
            }

            // When the array grows, the new entries are null, and the loop below fills them.
            Array.Resize(ref Slots, totalSlots);

            for (int i = 0; i < Slots.Length; i++)
            {
                if (Slots[i] == null)
                {
                    dirty = true;
                    // The weapon/inventory split applies only to newly created slots; an existing
                    // slot keeps its type even if the counts changed.
                    if (i < numActiveWeaponSlots)
                        Slots[i] = new ActiveWeaponSlot(Entity.weaponMod);
                    else
                        Slots[i] = new InventorySlot();
                }

                // Removing before adding leaves exactly one subscription per slot, so a repeated
                // SetupSlots call does not make a slot raise InventoryUpdated twice.
                Slots[i].SlotChanged -= InventoryUpdate;
                Slots[i].SlotChanged += InventoryUpdate;
            }

            if (dirty && InventorySlotsUpdated != null)
                InventorySlotsUpdated();
        }

        private void Start()
        {
            AssignInitialItems();
        }

        /// <summary>
        /// Each starting item gets a fresh default state. The return value of Assign is ignored, so
        /// a slot that refuses the item is simply left as it was.
        /// </summary>
        private void AssignInitialItems()
        {
            if ((_initialItems == null) || (_initialItems.Length <= 0))
                return;

            for (int i = 0; i < _initialItems.Length; i++)
            {
                // Null entries are skipped without shifting later items, so every item still
                // targets its own index.
                if (_initialItems[i] && i < Slots.Length)
                {
                    bool _unused;
                    Slots[i].Assign(_initialItems[i].GenerateDefaultItemState(), out _unused);
                }
            }
        }

        #endregion

        #region Access

        public int Count
        {
            get { return Slots.Length; }
        }

        /// <summary>
        /// Indexes the array directly; a key outside 0..Count-1 throws.
        /// </summary>
        public InventorySlot this[int key]
        {
            get { return Slots[key]; }
        }

        /// <summary>
        /// Returns the first slot whose state compares equal to itemState with ==, or null when
        /// none matches.
        /// </summary>
        public InventorySlot GetSlotByItemState(ItemState itemState)
        {
            for (int i = 0; i < Slots.Length; i++)
            {
                if (Slots[i].ItemState == itemState)
                    return Slots[i];
            }
            return null;
        }

        #endregion

        #region Functions

        /// <summary>
        /// Forwards a slot's SlotChanged event to the argument-less InventoryUpdated event; the
        /// state passed in is not used.
        /// </summary>
        private void InventoryUpdate(ItemState itemState)
        {
            if (InventoryUpdated != null)
                InventoryUpdated();
        }

        /// <summary>
        /// Places an item in up to three passes and returns true if any slot accepted it.
        /// tookOwnershipOfItemState reports whether a slot took the state object itself; while it
        /// stays false, the caller still holds the state. For example, a stack offered with
        /// preference 2 goes first to slot 2, then to slots already holding that item (smallest
        /// amount first), then to empty slots starting at 2 and wrapping around. The first
        /// accepting slot decides auto-use, and the equip sound plays only when no weapon slot
        /// accepted the item.
        /// </summary>
        public bool AddItem(ItemState itemState, int? slotPreference, bool isTrade, out bool tookOwnershipOfItemState)
        {
            bool equipped = false;
            tookOwnershipOfItemState = false;
            InventorySlot acceptInSlot = null;

            //If the current slot preference is just empty, don't bother assigning it anything
            if (slotPreference != null)
            {
                // A preference outside the slot range throws here, so callers pass a valid index
                // or null.
                InventorySlot slot = Slots[slotPreference.Value];
                if (slot.Assign(itemState, out tookOwnershipOfItemState))
                {
                    acceptInSlot = slot;
                    if (slot is ActiveWeaponSlot)
                        equipped = true;
                }
            }

            // Skipped once a slot has taken the state or the state is no longer Valid. The loops
            // also re-check both after each Assign, since an Assign can change them.
            if (!tookOwnershipOfItemState && itemState.Valid)
            {
                //Try to stack it.
                List<InventorySlot> slotsContainingItem = GetSlotsContainingItem(itemState.Item);
                for (int i = 0; i < slotsContainingItem.Count; i++)
                {
                    if (slotsContainingItem[i].Assign(itemState, out tookOwnershipOfItemState))
                    {
                        // Only the first accepting slot is remembered, and it is the one checked
                        // for auto-use below.
                        if (acceptInSlot == null)
                            acceptInSlot = slotsContainingItem[i];
                        
                        if (slotsContainingItem[i] is ActiveWeaponSlot)
                            equipped = true;
                    }

                    if (tookOwnershipOfItemState || !itemState.Valid)
                        break;
                }
            }

            if (!tookOwnershipOfItemState && itemState.Valid)
            {
                //If neither of those worked, try to put it in an empty slot.
                int index = (slotPreference != null) ? slotPreference.Value : 0;
                // Visits Slots.Length positions from the start index, wrapping with modulo, so
                // each slot is tried once; with 4 slots and preference 2, the order is 2, 3, 0, 1.
                for (int i=index; i<Slots.Length+index; i++)
                {
                    InventorySlot slot = Slots[i%Slots.Length];
                    // Only empty slots are tried here, because occupied matching slots were
                    // handled by the stacking pass.
                    if ((slot.Item == null) && slot.Assign(itemState, out tookOwnershipOfItemState))
                    {
                        if (acceptInSlot == null)
                            acceptInSlot = slot;
                        
                        if (slot is ActiveWeaponSlot)
                            equipped = true;
                    }

                    if (tookOwnershipOfItemState || !itemState.Valid)
                        break;
                }
            }

            // No slot accepted anything, so there is no auto-use and no sound.
            if (acceptInSlot == null)
                return false;

            // An item implementing IAutoUseOnPickup can hand back a command action to run for the
            // pickup.
            IAutoUseOnPickup autoUse = acceptInSlot.Item as IAutoUseOnPickup;
            if (autoUse != null)
            {
                CommandAction pickupCompleteCA = autoUse.OnPickup(Entity, acceptInSlot);
                if (pickupCompleteCA != null)
                {
                    // During a trade, the action is inserted into the current command action;
                    // otherwise it becomes that action's exit action.
                    if (isTrade)
                        Entity.behavior.CurrentCommandAction.Insert(pickupCompleteCA);
                    else
                        Entity.behavior.CurrentCommandAction.SetExitAction(pickupCompleteCA);
                }
            }

            // A placement into a weapon slot plays no sound here.
            if (!equipped)  //I don't plan to code separate equip sounds.
                TriggerEquipSFX(itemState.Item);

            return true;
        }

        /// <summary>
        /// Drops each slot's contents at this entity's current position.
        /// </summary>
        public void DropAll()
        {
            for (int i = 0; i < Slots.Length; i++)
                Slots[i].Drop(transform.position);
        }

        /// <summary>
        /// Compares each slot's item with == and returns on the first match.
        /// </summary>
        public bool Contains(Item item)
        {
            for (int i = 0; i < Slots.Length; i++)
                if (Slots[i].Item == item)
                    return true;
            return false;
        }

        private InventorySlot GetEmptySlot()
        {
            for (int i = 0; i < Slots.Length; i++)
                if (Slots[i].Item == null)
                    return Slots[i];
            return null;
        }

        /// <summary>
        /// Walks the whole array on every read and counts the slots whose Item is null.
        /// </summary>
        public int EmptySlots
        {
            get
            {
                int total = 0;
                for (int i = 0; i < Slots.Length; i++)
                    if (Slots[i].Item == null)
                        total++;
                return total;
            }
        }

        /// <summary>
        /// Depletes any consumable of a given type off the inventory.
        /// </summary>
        /// <returns>The amount depleted.</returns>
        public int Deplete(Item item, int amountRequested)
        {
            // Removes up to amountRequested, draining the largest stacks first because the
            // ascending list is walked from its end. For example, with stacks of 2 and 5 and a
            // request of 6, the 5-stack is below the 6 still needed, so it is emptied. The 2-stack
            // then covers the remaining 1, and the method returns 6. If the stacks total less than
            // the request, every stack is emptied and that smaller total is returned.
            List<InventorySlot> slotsContainingItem = GetSlotsContainingItem(item);
            if (slotsContainingItem.Count > 0)
            {
                int amountDepleted = 0;
                for (int i = slotsContainingItem.Count - 1; i >= 0; i--)
                {
                    // Strictly less: a stack exactly equal to what is still needed goes to the
                    // else branch and completes the request.
                    if (slotsContainingItem[i].Amount < (amountRequested - amountDepleted))
                    {
                        amountDepleted += slotsContainingItem[i].Amount;
                        slotsContainingItem[i].Deplete(slotsContainingItem[i].Amount);
                    }
                    else
                    {
                        slotsContainingItem[i].Deplete(amountRequested - amountDepleted);
                        return amountRequested;
                    }
                }
                return amountDepleted;
            }

            return 0;
        }

        /// <summary>
        /// Clamps the amount to what the slot holds; a request of 10 on a slot of 4 depletes and
        /// returns 4.
        /// </summary>
        public int Deplete(InventorySlot slot, int amountRequested)
        {
            int depletedAmount = Math.Min(slot.Amount, amountRequested);
            slot.Deplete(depletedAmount);
            return depletedAmount;
        }

        public void Drop(InventorySlot slot, Vector3 position)
        {
            slot.Drop(position);
        }

        /// <summary>
        /// Places items from a slot in this inventory to a slot in another inventory.
        /// </summary>
        /// <param name="fromSlot">The slot we are taking items out of.</param>
        /// <param name="recipient">The inventory module that is getting the items.</param>
        /// <param name="slotPreference">The first slot to try in the recipient.</param>
        public void Trade(InventorySlot fromSlot, InventoryModule recipient, int? slotPreference)
        {
            // An invalid source slot offers nothing. The recipient adds the state as a trade, and
            // the source slot is cleared only if the recipient took the state object itself;
            // otherwise the source keeps its state object.
            if (!fromSlot.Valid)
                return;
            bool tookOwnership;
            if (recipient.AddItem(fromSlot.ItemState, slotPreference, true, out tookOwnership))
            {
                if (tookOwnership)
                    fromSlot.Clear();
            }
        }

        /// <summary>
        /// Collects matching slots and sorts them by ascending Amount. AddItem relies on this order
        /// to fill small stacks first, and Deplete walks it backwards to drain large stacks first.
        /// </summary>
        public List<InventorySlot> GetSlotsContainingItem( Item item )
        {
            List<InventorySlot> slots = new List<InventorySlot>();

            for (int i = 0; i < Slots.Length; i++)
                if (Slots[i].Item == item)
                    slots.Add(Slots[i]);
				
            if( slots.Count > 1 )
            {
                slots.Sort(
                    (InventorySlot a, InventorySlot b )
                        => { return a.Amount.CompareTo( b.Amount ); } );
            }


            return slots;
        }

        /// <summary>
        /// Sums the slot Amount over slots holding this consumable; unlike CountItem, it has no
        /// early exit.
        /// </summary>
        public int GetTotalCountOfType(ConsumableItem item)
        {
            int amount = 0;
            for (int i = 0; i < Slots.Length; i++)
                if (Slots[i].Item == item)
                    amount += Slots[i].Amount;

            return amount;
        }

        #region Sound

        /// <summary>
        /// Plays only when the item has an equip clip and the entity has a sound listener; if
        /// either is missing, nothing happens.
        /// </summary>
        public void TriggerEquipSFX(Item item)
        {
            if ((item.EquipSFX != null) && (Entity.soundListener != null))
                Entity.soundListener.PlaySound(item.EquipSFX);
        }

        public void TriggerUseSFX(Item item)
        {
            if ((item.UseSFX != null) && (Entity.soundListener != null))
                Entity.soundListener.PlaySound(item.UseSFX);
        }

        #endregion

        /// <summary>
        /// A weapon found outside slot 0 has its contents swapped with slot 0; the method returns
        /// false if no slot holds the weapon.
        /// </summary>
        public bool EquipWeaponByWeaponItem(WeaponItem weaponItem)
        {
            for (int i = 0; i < Slots.Length; i++)
            {
                if (Slots[i].Item == weaponItem)
                {
                    if (i == 0)
                        return true;
                    Slots[i].SwapContents(Slots[0]);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only slot 0 counts as equipped. Rejecting null first keeps an empty slot 0 from matching
        /// a null weapon.
        /// </summary>
        public bool IsWeaponEquipped(WeaponItem weaponItem)
        {
            if (weaponItem == null)
                return false;

            return Slots[0].Item == weaponItem;
        }
        
        /// <summary>
        /// Returns how many of a given item this inventory possesses.
        /// </summary>
        /// <param name="maxCount">Optional early exit if count surpasses a provided threshold. Useful if you want to perform operations meaningful only when there is at least 1.</param>
        public int CountItem( Item item, int maxCount = Int32.MaxValue )
        {
            // Sums state amounts and returns maxCount as soon as the running total reaches it; for
            // example, slots of 3 and 4 with maxCount 5 return 5 at the second slot. The cap is
            // checked after every slot that has a state, even a non-matching one.
            int count = 0;
            for( int i=0; i<Slots.Length; i++ )
            {
                ItemState state = Slots[i].ItemState;
                if( state == null )
                    continue;
                if( state.Item == item )
                    count += state.Amount;
                if( count >= maxCount )
                    return maxCount;
            }
            return count;
        }
        
        #endregion

        #region Save / Load

        /// <summary>
        /// Upper bound on how many saved states Deserialize accepts; by default it is the current
        /// slot count, and subclasses may override it.
        /// </summary>
        public virtual int MaxDeserializableSlots
        {
            get { return Slots.Length; }
        }

        public bool SaveOptional
        {
            get { return true; }
        }

        /// <summary>
        /// Only valid states are saved, in slot order and without gaps, so slot positions are not
        /// kept. Returns null when no slot holds a valid state. An existing save of this type is
        /// reused and overwritten; otherwise a new instance is created.
        /// </summary>
        public ModuleSave Serialize(ModuleSave existingSave, Dictionary<UnityEngine.Object, int> referenceLookup)
        {
            List<ItemState> itemStates = new List<ItemState>(Slots.Length);
            bool hasItems = false;
            for (int i = 0; i < Slots.Length; i++)
            {
                if ((Slots[i].ItemState != null) && Slots[i].ItemState.Valid)
                {
                    hasItems = true;
                    itemStates.Add(Slots[i].ItemState);
                }
            }

            if (!hasItems)
                return null;

            InventoryModuleSave save = existingSave as InventoryModuleSave ?? ScriptableObject.CreateInstance<InventoryModuleSave>();
            save.name = name + " [Inventory]";
            save.ItemStates = itemStates.ToArray();
            return save;
        }

        /// <summary>
        /// Places saved states from slot 0 onward. Each state goes to the next slot that accepts
        /// it, and the cursor advances after every attempt, so a refusing slot is not retried for
        /// later states. Null states are skipped without using a slot. Throws if the save holds
        /// more states than MaxDeserializableSlots.
        /// </summary>
        public void Deserialize(SerializationManager manager, InventoryModuleSave save)
        {
            // Nulling the starting items makes a later AssignInitialItems call return early.
            _initialItems = null;

            if (save.ItemStates == null)
                return;

            int numSlots = save.ItemStates.Length;
            if (numSlots > MaxDeserializableSlots)
                throw new NullpointSerializationException(this, "InventoryModuleSave contains {0} slots but only {1} are supported", numSlots, MaxDeserializableSlots);

            // Entries still null when the cursor reaches them are created as plain InventorySlot
            // in the loop below.
            SgArray.EnsureArrayMinSize(ref Slots, numSlots);

            int direct = 0;
            for (int i = 0; i < save.ItemStates.Length; i++)
            {
                ItemState itemState = save.ItemStates[i];
                if (itemState == null)
                    continue;

                bool assigned;
                // The cursor is not reset between states, so this cap bounds the total number of
                // attempts across the whole load.
                int INFINITE_LOOP_PROTECTION = 1000;
                do
                {
                    if (Slots[direct] == null)
                        Slots[direct] = new InventorySlot();

                    bool tookOwnershipOfItemState;
                    assigned = Slots[direct].Assign(itemState, out tookOwnershipOfItemState);

                    direct++;

                } while (!assigned && direct < INFINITE_LOOP_PROTECTION);
            }
        }

        #endregion
    }
}
