using UnityEngine;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Items;

namespace RENNOTIA.Nullpoint.Environment
{
    /// <summary>
    /// Base abstract class for IEOs which transition special items to and from the inventory.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <seealso cref="RENNOTIA.Nullpoint.Environment.PickupIEO" />
    public abstract class SpecialItemPickupIEO<T> : SpecialItemPickupIEO where T : SpecialItem
    {
        /// <summary>
        /// Determines whether this instance can be interacted with by the provided UserEntity.
        /// </summary>
        /// <param name="entity">UserEntity interacting with this IEO.</param>
        /// <returns>
        /// True if interaction is successful.
        /// </returns>
        public override bool Interact(CompoundEntity entity)
        {
            if (!base.Interact(entity))
            {
                return false;
            }

            InventoryModule inventory = entity.inventory;
            if (entity.inventory == null)
            {
                User = null;
                return false;
            }

            ItemState itemState = GenerateItemState();
            bool inventoryIsFull;

            // Special items have no partial amount, so a success with space left keeps the pickup
            // as it is.
            if (inventory.AddItem(itemState, null, false, out inventoryIsFull))
            {
                if (inventoryIsFull || !itemState.Valid)
                {
                    // Removed from view and line of sight before going non-interactive, which also
                    // untracks it from the level director.
                    root.SetActive(false);
                    RemoveFromAllLOS();
                    Interactive = false;
                }
                User = null;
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
        /// Creates the item state.
        /// </summary>
        /// <returns></returns>
        public override ItemState GenerateItemState()
        {
            // A stored state is returned as is, so the same instance moves into the inventory
            // rather than a copy.
            if (_specialItemState != null)
                return _specialItemState;
            // Without a stored state, a fresh default state is built from the item asset.
            ItemState itemState = item.GenerateDefaultItemState();
            Debug.Log("Generating ItemState " + itemState.GetType() + " for '" + item.Name + "'");
            return itemState;
        }
    }
}
