using UnityEngine;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Inventory;

namespace RENNOTIA.Nullpoint.Environment
{
    /// <summary>
    /// Abstract class for dealing with pickup IEOs which transfers a single Consumable item
    /// with an amount.
    /// </summary>
    /// <seealso cref="RENNOTIA.Nullpoint.Environment.PickupIEO" />
    public abstract class ConsumablePickupIEO : PickupIEO<ConsumableItem>
    {
        /// <summary>
        /// The amount
        /// </summary>
        [Tooltip("Amount contained in this pickup")]
        [SerializeField]
        protected int _amount;

        /// <summary>
        /// Gets the amount of the ConsumableItem.
        /// </summary>
        /// <value>
        /// The amount.
        /// </value>
        public int Amount
        {
            get { return _amount; }
        }

        /// <summary>
        /// Rebuilds the pickup from an inventory state, for example when an item is dropped or
        /// restored.
        /// </summary>
        public void SetFromItemState(ConsumableItemState itemState, bool fromDeserialization)
        {
            item = itemState.ConsumableItem;
            _amount = itemState.Amount;
            // The equip sound is skipped when restoring from a save so loading a level plays no
            // pickup sounds.
            if (!fromDeserialization)
            {
                if (audioSource != null)
                {
                    if (item.EquipSFX != null)
                    {
                        audioSource.PlayOneShot(item.EquipSFX);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Abstract base class for implementing a pickup IEO for a consumable item.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <seealso cref="RENNOTIA.Nullpoint.Environment.ConsumablePickupIEO" />
    public abstract class ConsumablePickupIEO<T> : ConsumablePickupIEO where T : ConsumableItem
    {
        /// <summary>
        /// Initiate interaction with this Consumable Item to the provided UserEntity.
        /// </summary>
        /// <param name="entity">UserEntity interacting with this IEO.</param>
        /// <returns>True if interaction is successful.</returns>
        public override bool Interact(CompoundEntity entity)
        {
            if (!base.Interact(entity))
            {
                return false;
            }

            InventoryModule inventory = entity.inventory;
            // An entity without an inventory releases the claim taken by the base call before
            // refusing.
            if (entity.inventory == null)
            {
                User = null;
                return false;
            }

            ItemState itemState = GenerateItemState();
            bool inventoryIsFull;
            // AddItem may take only part of the stack and reduce the state's amount to what is
            // left.
            if (inventory.AddItem(itemState, null, false, out inventoryIsFull))
            {
                // The pickup disappears once everything was taken or the remaining state is empty;
                // otherwise it keeps the remainder, for example 30 rounds with room for 20 leaves
                // 10.
                if (inventoryIsFull || !itemState.Valid)
                {
                    // Removed from view and line of sight before going non-interactive, which also
                    // untracks it from the level director.
                    root.SetActive(false);
                    RemoveFromAllLOS();
                    Interactive = false;
                }
                else
                {
                    _amount = itemState.Amount;
                }
                User = null;
                // Assumes an audio source is present; unlike SetFromItemState this does not check
                // for null.
                audioSource.PlayOneShot(OnCompleteSFX);
                return true;
            }
            User = null;
            return false;
        }

        /// <summary>
        /// End interaction with the provided UserEntity.
        /// </summary>
        /// <param name="entity">UserEntity to break interaction with.</param>
        public override void BreakInteraction(CompoundEntity entity)
        {
            base.BreakInteraction(entity);
        }

        /// <summary>
        /// Cancel interaction with a the provided UserEntity.
        /// </summary>
        /// <param name="entity"></param>
        public override void Cancel(CompoundEntity entity)
        {
            base.Cancel(entity);
        }

        /// <summary>
        /// Drop the item that this IEO represents.
        /// </summary>
        public override void Drop()
        {
            guiModule.Drop();
        }

        /// <summary>
        /// Mark this IEO as equipped.
        /// </summary>
        public override void Equip()
        {
            guiModule.Equip();
        }

        /// <summary>
        /// Overwrites the amount regardless of stack size; no bounds are applied.
        /// </summary>
        public void Randomize(int value)
        {
            _amount = value;
        }

        /// <summary>
        /// Generates the item state.
        /// </summary>
        /// <returns></returns>
        public override ItemState GenerateItemState()
        {
            // A fresh state each call, so inventory changes to it do not alter this pickup until
            // copied back.
            return new ConsumableItemState(item, _amount);
        }
    }
}
