using UnityEngine;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Combat;
using RENNOTIA.Nullpoint.Inventory;

namespace RENNOTIA.Nullpoint.Items
{
	/// <summary>
	/// ConsumableItem implementation representing ammo for weapons.
	/// </summary>
	public class AmmoItem : ConsumableItem, IUsable, IAutoUseOnPickup
	{
		/// <summary>
		/// The amount of time that this item takes to use on a weapon.
		/// </summary>
		[Tooltip("Amount of time to use this item.")]
		[SerializeField]
		private float useTime;
		public Sprite AmmoTypeIcon;

		/// <summary>
		/// Gets the amount of time that this item takes to use on a weapon.
		/// </summary>
		/// <value>
		/// The use time.
		/// </value>
		public float UseTime
		{
			get { return useTime; }
		}

		/// <summary>
		/// Generates a CommandAction for using this item.
		/// </summary>
		/// <param name="user">Entity using this item.</param>
		/// <param name="owner">Inventory Slot which owns this item.</param>
		/// <returns>CommandAction Instance for using this item.</returns>
		public CommandAction Use(CompoundEntity user, InventorySlot owner)
		{
			// Reload is offered only with a weapon equipped and when the weapon agrees to reload.
			if (user.weaponMod.Weapon == null)
			{
				return null;
			}
			if (user.weaponMod.Weapon.RequestReload())
			{
				return user.agent.GetReloadCommandAction(user.behavior as CrewAgentBehaviors, owner);
			}
			return null;
		}

		public CommandAction OnPickup(CompoundEntity user, InventorySlot owner)
		{
			// Crew without a weapon module never reload automatically.
			if (!user.weaponMod)
				return null;

			WeaponController weaponController = user.weaponMod.Weapon;
			// An automatic reload happens only when the weapon is empty and this ammo matches its
			// type, so picking up other ammo never interrupts.
			if (weaponController != null && weaponController.Ammo == 0
                && weaponController.Item.Ammo == this && weaponController.RequestReload())
            {
                return new ReloadAction(user.behavior as CrewAgentBehaviors, owner);
            }

			return null;
		}
	}
}
