/*
 * Inventory slot bound to one WeaponModule that turns a held weapon item state into an equipped
 * weapon. Equipping instantiates the item's pickup prefab, gives its WeaponController to the
 * module and subscribes to the module's ammo and durability events, which write back into the
 * WeaponItemState; unequipping undoes these steps. Putting matching ammo on the slot can start a
 * reload instead of storing the ammo.
 */
using System;
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Combat;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.UI;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Inventory
{
	[Serializable]
	public class ActiveWeaponSlot : InventorySlot
	{
		[SerializeField] private readonly WeaponModule _weaponModule;
		[SerializeField] private WeaponItemState _weaponItemState;
		[SerializeField] private WeaponController _weaponController;

		public ActiveWeaponSlot(WeaponModule weaponMod)                                                                                      
		{
			_weaponModule = weaponMod;
		}
		
		/// <summary>
		/// Tries three things in order: take a weapon into an empty or invalid slot, start a reload
		/// if matching ammo arrives while a weapon is equipped, then merge. A held WeaponItemState
		/// uses ItemState.Combine, which returns false, so the ammo case still returns false and
		/// the ammo stays with the caller.
		/// </summary>
		public override bool Assign(ItemState itemStateToAdd, out bool tookOwnershipOfItemState)
		{
			var weaponItemState = itemStateToAdd as WeaponItemState;

			if(weaponItemState != null)
			{
				// A valid weapon already in the slot is not replaced here; swapping goes through
				// ReplaceContentsWith.
				if(_itemState == null || !_itemState.Valid)
				{
					_itemState = itemStateToAdd;
					_weaponItemState = weaponItemState;
					
					EquipWeapon();

					// All of the ItemState passed to the WeaponController constructor 
					// is taken ownership.
					tookOwnershipOfItemState = true;
					
					SlotUpdate();
					return true;
				}
			}

			if(_weaponModule.Weapon != null && _weaponItemState != null && _weaponController != null)
			{
				var ammoItemState = itemStateToAdd as ConsumableItemState;

				if(ammoItemState != null && ammoItemState.Item == _weaponController.Item.Ammo)
				{
					if(_weaponController.RequestReload())
					{
						// The reload action is given the inventory slot that holds the incoming
						// ammo.
						var action = _weaponModule.Entity.agent.GetReloadCommandAction(_weaponModule.Entity.behavior as CrewAgentBehaviors, _weaponModule.Entity.inventory.GetSlotByItemState(ammoItemState));
						_weaponModule.Entity.behavior.CurrentCommandAction.Override(action);
					}
				}
			}
			
			if(_itemState != null && _itemState.Combine(itemStateToAdd))
			{
				tookOwnershipOfItemState = !itemStateToAdd.Valid;
				SlotUpdate();
				return true;
			}

			tookOwnershipOfItemState = false;
			return false;
		}

		/// <summary>
		/// Checks that the inventory holds the weapon's ammo item before asking the controller to
		/// reload; returns false if either check fails.
		/// </summary>
		public bool Reload()
		{
			InventoryModule inventory = _weaponModule.Entity.inventory;

			// Verify that we have the items needed to reload.
			if(!inventory.Contains(_weaponController.Item.Ammo))
			{
				return false;
			}

			if(_weaponController.RequestReload())
			{
				CompoundEntity entity = _weaponModule.Entity;
				CommandAction action = entity.agent.GetReloadCommandAction(entity.behavior as CrewAgentBehaviors);
				entity.behavior.CurrentCommandAction.Override(action);

				return true;
			}

			return false;
		}

		public override void Clear()
		{
			UnequipWeapon();

			base.Clear();
		}

		public override void Drop(Vector3 position)
		{
			// Unequips before dropping so the equipped model is deactivated; after that, the
			// second UnequipWeapon call returns early.
			if(_itemState != null && _itemState.Valid && !_itemState.Item.CannotDrop)
			{
				UnequipWeapon();
				
				_itemState.Drop(position, Quaternion.identity, false);
			}

			UnequipWeapon();

			base.Clear();
		}

		protected override bool ReplaceContentsWith(ItemState itemState)
		{
			var newWeaponItemState = itemState as WeaponItemState;

			if(newWeaponItemState == null)
			{
				return false;
			}

			// Clear unequips the current weapon first, because EquipWeapon throws while a
			// controller is still set.
			Clear();

			_itemState = itemState;
			_weaponItemState = newWeaponItemState;
			EquipWeapon(false);
			SlotUpdate();

			return true;
		}

		private void EquipWeapon(bool playSound = true)
		{
			if(_weaponController)
			{
				throw new Exception("Equipping a weapon when already equipped");
			}

			GameObject weaponModel = GameObject.Instantiate(_weaponItemState.Item.pickupPrefabAsset);
			_weaponController = weaponModel.GetComponentInChildren<WeaponController>();
			WeaponPickup pickup = weaponModel.GetComponentInChildren<WeaponPickup>();

			if(pickup)
			{
				pickup.Equip();
			}

			_weaponController.SetFromItemState(_weaponItemState);

			_weaponModule.EquipWeapon(_weaponController, playSound);
			_weaponModule.AmmoUpdated += OnAmmoUpdated;
			_weaponModule.DurabilityUpdated += OnDurabilityUpdated;
		}

		private void UnequipWeapon(bool playSound = true)
		{
			// Returns early when nothing is equipped, so calling this again does nothing.
			if(!_weaponController || _weaponItemState == null)
			{
				return;
			}

			// Removes the handlers added in EquipWeapon; without this, handlers from earlier
			// equips would keep running after the state is set to null.
			_weaponModule.AmmoUpdated -= OnAmmoUpdated;
			_weaponModule.DurabilityUpdated -= OnDurabilityUpdated;
			_weaponModule.UnequipWeapon(playSound);

			// The weapon object is deactivated, not destroyed.
			_weaponController.gameObject.SetActive(false);
			_weaponController = null;

			_weaponItemState = null;
		}

		//	WeaponModule.AmmoUpdated.
		private void OnAmmoUpdated(int ammo)
		{
			_weaponItemState.SyncAmmo(ammo);
		}

		//	WeaponModule.DurabilityUpdated.
		private void OnDurabilityUpdated(int durability)
		{
			_weaponItemState.SyncDurability(durability);

			// A weapon that uses durability becomes invalid at zero durability; the slot then
			// clears itself, which also unequips it.
			if(!_weaponItemState.Valid)
			{
				Clear();
			}
		}
	}
}
