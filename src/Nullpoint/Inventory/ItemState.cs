/*
 * Runtime state for inventory items. The base ItemState is a single unit that cannot merge.
 * ConsumableItemState adds a stack amount that Combine fills up to the item's stack size, and
 * WeaponItemState stores ammo and durability that the equipped weapon keeps in sync. Each state
 * saves through its Token; on load, the Token resolves the Item asset through
 * SerializationManager, so one must exist before deserializing.
 */
using System;
using System.ComponentModel;
using Newtonsoft.Json;
using RENNOTIA.Nullpoint.Combat;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Serialization;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Inventory
{
	[Serializable, JsonObject(MemberSerialization.OptIn)]
	public class ItemState
	{
		[SerializeField] private Item _item;

		/// <summary>
		/// Constructor used for json deserialization.
		/// </summary>
		[JsonConstructor]
		public ItemState(string token)
		{
			// Assigning Token runs the private setter, which resolves the asset and checks its
			// type.
			Token = token;
		}
		
		protected ItemState(Item item)
		{
			_item = item;
		}

		public Item Item
		{
			get { return _item; }
			protected set { _item = value; }
		}

		public virtual Sprite GetIcon()			{ return _item.Icon; }
		public virtual Sprite GetLargeIcon()	{ return _item.LargeIcon; }
		public virtual string GetName()			{ return _item.Name; }
		public virtual string GetFlavorText()	{ return _item.Flavor; }
		
		public virtual bool Valid
		{
			get { return _item != null; }
		}

		public virtual int StackSize
		{
			get { return Valid ? _item.StackSize : 0; }
		}

		public virtual int Amount
		{
			// A plain item counts as one unit while it is valid.
			get { return Valid ? 1 : 0; }
		}
		
		/// <summary>
		/// Adds as much of the incoming item as possible to this item state.
		/// </summary>
		/// <returns>Whether any of the incoming item state was added to this item state.</returns>
		public virtual bool Combine(ItemState itemStateToApply)
		{
			return false;
		}
		
		public virtual void Deplete(int amount)
		{
			// Only one unit can be taken; any amount of 1 or less clears the item and makes the
			// state invalid.
			if(!Valid || amount > 1)
			{
				throw new NullpointInventoryException(null, "Can't deplete more than 1 or from an invalid item.");
			}

			_item = null;
		}

		public virtual void Drop(Vector3 position, Quaternion rotation, bool fromDeserialization) { }

		/// <summary>
		/// ItemState Token to use when serializing and deserializing (JsonProperty only).
		/// </summary>
		[JsonProperty]
		public string Token
		{
			// Null for an empty state, and that null is what gets saved.
			get { return _item == null ? null : _item.Token; }
			
			private set
			{
				if(!SerializationManager.Instance)
				{
					throw new NullpointSerializationException(null, "Attempting to deserialize an ItemState without a SerializationManager");
				}
				
				// A missing asset and a non-Item asset both end in the exception below.
				UnityEngine.Object asset = SerializationManager.Instance.ObjectByToken(ResourceTypes.Item, value);
				_item = asset as Item;

				if(!_item)
				{
					throw new NullpointSerializationException(asset, "Item Token {0} deserialized to non-Item.", value);
				}
			}
		}
	}
	
	[Serializable, JsonObject(MemberSerialization.OptIn)]
	public class ConsumableItemState : ItemState, ISerializationCallbackReceiver
	{
		[SerializeField] private ConsumableItem _consumableItem;
		[SerializeField, JsonProperty, DefaultValue(1)] private int _amount;

		public ConsumableItemState(ConsumableItem item, int amount) : base(item)
		{
			_consumableItem = item;
			// The amount is clamped to the stack size: asking for 15 of an item with StackSize 10
			// gives 10.
			_amount = Mathf.Min(item.StackSize, amount);
		}

		/// <summary>
		/// Constructor used for json deserialization.
		/// </summary>
		[JsonConstructor]
		public ConsumableItemState(string token): base(token)
		{
			_consumableItem = Item as ConsumableItem;

			if(!_consumableItem)
			{
				throw new NullpointSerializationException(Item, "ConsumableItem Token {0} deserialized to non-ConsumableItem.", token);
			}
			
			// Starts at 1; when the JSON has an amount, Json.NET writes it to the field after
			// construction.
			_amount = 1;
		}

		/// <summary>
		/// Copies the other stack's item and amount, again clamped to the stack size.
		/// </summary>
		public ConsumableItemState(ConsumableItemState otherItemState): this(otherItemState._consumableItem, otherItemState._amount) { }
		public ConsumableItem ConsumableItem						{ get { return _consumableItem; } }
		public override int Amount 									{ get { return _amount; } }
		/// <summary>
		/// A stack at zero or below counts as empty.
		/// </summary>
		public override bool Valid									{ get { return base.Valid && _amount > 0; } }

		/// <summary>
		/// Adds as much of the incoming item as possible to this item state.
		/// </summary>
		/// <returns>Whether any of the incoming item state was added to this item state.</returns>
		public override bool Combine(ItemState itemStateToApply)
		{
			if(itemStateToApply.Item == Item)
			{
				// The cast assumes that any state with the same Item is a ConsumableItemState.
				var consumableItemState = (ConsumableItemState)itemStateToApply;
				int incomingAmount = consumableItemState._amount;
				int acceptableAmount =  StackSize - _amount;

				if(acceptableAmount > 0)
				{
					// Incoming amount won't stay positive if new stack fits within 
					// this stacks existing StackSize.
					consumableItemState._amount = Mathf.Max(0, incomingAmount - acceptableAmount);
					// Example with StackSize 10, 8 held and 5 incoming: acceptable is 2, so the
					// incoming state keeps 3 and this one becomes 10. A full stack returns false.
					_amount += Mathf.Min(incomingAmount, acceptableAmount);
					return true;
				}
			}

			return false;
		}

		public override void Deplete(int amount)
		{
			// Valid turns false once the amount reaches zero, and InventorySlot.Deplete then
			// clears the slot.
			_amount -= amount;
		}

		public override void Drop(Vector3 position, Quaternion rotation, bool fromDeserialization)
		{
			// Items marked CannotDrop are still spawned when restoring from a save.
			if(!fromDeserialization && _consumableItem.CannotDrop)
			{
				return;
			}
			
			GameObject consumableObj = UnityEngine.Object.Instantiate(_consumableItem.pickupPrefabAsset, position, Quaternion.identity);
			ConsumablePickupIEO consumableIEO = consumableObj.GetComponentInChildren<ConsumablePickupIEO>();
			consumableIEO.SetFromItemState(this, fromDeserialization);
		}

		public void OnBeforeSerialize()
		{
			// Keeps the base item field in step with the typed field before Unity serializes.
			Item = _consumableItem;
		}
		
		public void OnAfterDeserialize() { }
	}
	
	[Serializable, JsonObject(MemberSerialization.OptIn)]
	public class WeaponItemState : ItemState
	{
		[SerializeField] private WeaponItem _weaponItem;
		[SerializeField, JsonProperty, DefaultValue(0)] private int _ammo;
		[SerializeField, JsonProperty, DefaultValue(0)] private int _durability;

		public WeaponItemState(WeaponItem item, int ammo, int durability) : base(item)
		{
			_weaponItem = item;
			_ammo = ammo;
			_durability = durability;
		}

		/// <summary>
		/// Constructor used for json deserialization.
		/// </summary>
		[JsonConstructor]
		public WeaponItemState(string token) : base(token)
		{
			_weaponItem = Item as WeaponItem;

			if(!_weaponItem)
			{
				throw new NullpointSerializationException(Item, "WeaponItem Token {0} deserialized to non-WeaponItem.", token);
			}
		}
		
		public int Ammo 					{ get { return _ammo; } }
		public int Durability				{ get { return _durability; } }
		/// <summary>
		/// Durability counts only for weapons that use it: with UseDurability on and durability 0,
		/// the weapon is invalid even though its Item is set.
		/// </summary>
		public override bool Valid			{ get { return (!_weaponItem.UseDurability || _durability > 0) && base.Valid; } }

		public override void Drop(Vector3 position, Quaternion rotation, bool fromDeserialization)
		{
			if(!fromDeserialization && _weaponItem.CannotDrop)
			{
				return;
			}
			
			GameObject weaponModel = UnityEngine.Object.Instantiate(_weaponItem.pickupPrefabAsset, position, Quaternion.identity);
			WeaponController weapon = weaponModel.GetComponentInChildren<WeaponController>();
			// The spawned weapon receives this state.
			weapon.SetFromItemState(this);
		}

		/// <summary>
		/// Called from ActiveWeaponSlot's handlers so that this state matches the live weapon.
		/// </summary>
		public void SyncAmmo(int ammo)
		{
			_ammo = ammo;
		}

		public void SyncDurability(int durability)
		{
			_durability = durability;
		}
	}
}
