/*
 * Moves a weapon from the world into an entity's inventory, carrying the controller's current ammo
 * and durability in the item state. Interact claims the pickup through the base class, adds the
 * generated state and releases the claim on every path. Equip and Drop switch the collider, layer
 * and GUI module in opposite directions.
 */
using UnityEngine;
using RENNOTIA.Nullpoint.Combat;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Inventory;

namespace RENNOTIA.Nullpoint.Environment
{
    /// <summary>
    /// Pickup IEO for WeaponControllers.
    /// </summary>
    /// <seealso cref="RENNOTIA.Nullpoint.Environment.PickupIEO{RENNOTIA.Nullpoint.Items.WeaponItem}" />
    public class WeaponPickup : PickupIEO<WeaponItem>
    {
        [SerializeField]
        WeaponController weaponController;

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
            if (inventory.AddItem(itemState, null, false, out inventoryIsFull))
            {
                // A successful add that reports a full flag or leaves the state invalid means the
                // weapon has left the world: hide it, remove it from line-of-sight lists and equip
                // it, which also turns interactivity off.
                if (inventoryIsFull || !itemState.Valid)
                {
                    root.SetActive(false);
                    RemoveFromAllLOS();
                    Equip();
                }
                User = null;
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
        /// Drop the item that this IEO represents.
        /// </summary>
        public override void Drop()
        {
            // Clears any claim before restoring the collider and active layer that Equip turned
            // off; Interactive is left as it is.
            User = null;
            guiModule.Drop();
            Collider.enabled = true;
            gameObject.layer = activeLayer;

        }

        /// <summary>
        /// Mark this IEO as equipped.
        /// </summary>
        public override void Equip()
        {
            Collider.enabled = false;
            gameObject.layer = inactiveLayer;
            Interactive = false;
            guiModule.Equip();
        }

        /// <summary>
        /// Generates the item state.
        /// </summary>
        /// <returns></returns>
        public override ItemState GenerateItemState()
        {
            // Snapshots ammo and durability from the serialized controller at pickup time, so a
            // partly used weapon keeps those values in the inventory.
            return new WeaponItemState(item, weaponController.Ammo, weaponController.Durability);
        }
    }
}
