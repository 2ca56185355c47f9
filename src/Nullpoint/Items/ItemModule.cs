/*
 * Declares item usage contracts. A usable item returns a command action for a user and slot, and
 * exposes a use time. Items usable on others add a recipient check and a radius, and auto-use
 * items return an action on pickup.
 */
#region INCLUDES
using UnityEngine;

using ItemActions = RENNOTIA.Nullpoint.Actions;
#endregion

#region NAMESPACE
namespace RENNOTIA.Nullpoint.Items 
{
	public interface IUsable 
	{
		ItemActions.CommandAction Use(CompoundEntity user, Inventory.InventorySlot owner);
		float UseTime { get; }
	}

	public interface IUsableOnOthers : IUsable 
	{
		ItemActions.CommandAction UseOn(CompoundEntity user, Inventory.InventorySlot owner, CompoundEntity recipient);
		bool CanUseOn(CompoundEntity recipient);
		float UseOnRadius { get; }
	}

	public interface IAutoUseOnPickup : IUsable 
	{
        ItemActions.CommandAction OnPickup(CompoundEntity entity, Inventory.InventorySlot owner);
	}
}
#endregion
