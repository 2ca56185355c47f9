/*
 * Pairs a consumable with its user over the same item type. Use receives the user and a requested
 * amount, and the user receives the consumable and an integer value.
 */
#region INCLUDES
using UnityEngine;
#endregion

#region NAMESPACE
namespace RENNOTIA.Nullpoint.Inventory
{
    public interface IConsumableUser<T>
        where T : RENNOTIA.Nullpoint.Items.ConsumableItem
    {
        void UseConsumable(T consumable, int val);
    }

    public interface IConsumable<T>
        where T : RENNOTIA.Nullpoint.Items.ConsumableItem
    {
        void Use(IConsumableUser<T> consumableUser, int requestAmount);
    }
}
#endregion
