/*
 * One inventory slot that holds a single ItemState and raises SlotChanged after every change.
 * Items enter through Assign, which reports whether the slot took ownership of the passed state.
 * SwapContents moves contents between slots by merging first and, when that fails, swapping
 * through ReplaceContentsWith.
 */
using System;
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Items;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Inventory
{
	[Serializable]
	public class InventorySlot
	{
		private static readonly Notify Log = NotifyManager.GetInstance<InventorySlot>();

		public Action<ItemState> SlotChanged;
		
		[SerializeField] protected ItemState _itemState;

		public ItemState ItemState { get { return _itemState; } }
		public bool Valid			{ get { return _itemState != null && _itemState.Valid; } }
		public Item Item			{ get { return _itemState == null ? null : _itemState.Item; } }
		/// <summary>
		/// StackSize and Amount both report -1 for an empty slot, whereas ItemState reports 0 when
		/// invalid.
		/// </summary>
		public int StackSize		{ get { return _itemState == null ? -1 : _itemState.StackSize; } }
		public int Amount			{ get { return _itemState == null ? -1 : _itemState.Amount; } }

		public void RefreshSlot()
		{
			SlotUpdate();
		}
		
		protected void SlotUpdate()
		{
			if(SlotChanged != null)
			{
				SlotChanged(_itemState);
			}
		}

		public virtual bool Assign(ItemState itemStateToAdd, out bool tookOwnershipOfItemState)
		{
			if(!Valid)
			{
				_itemState = itemStateToAdd;
				tookOwnershipOfItemState = true;
				SlotUpdate();
				return true;
			}
			else if(_itemState.Combine(itemStateToAdd))
			{
				// Ownership passes only when the whole incoming state was absorbed: merging 5 into
				// a 10-stack that holds 8 leaves 3 outside, so this stays false.
				tookOwnershipOfItemState = !itemStateToAdd.Valid;
				SlotUpdate();
				return true;
			}

			tookOwnershipOfItemState = false;
			return false;
		}

		public virtual void Clear()
		{
			_itemState = null;
			SlotUpdate();
		}
		
		public virtual void Deplete(int amount)
		{
			// Expects the slot to hold a state; for a plain ItemState, an amount above 1 throws.
			_itemState.Deplete(amount);
			
			if(!_itemState.Valid)
			{
				Clear();
			}
			else
			{
				SlotUpdate();
			}
		}

		public virtual void Drop(Vector3 position)
		{
			if(Valid && !_itemState.Item.CannotDrop)
			{
				_itemState.Drop(position, Quaternion.identity, false);
			}

			Clear();
		}

		protected virtual bool ReplaceContentsWith(ItemState itemState)
		{
			Clear();

			_itemState = itemState;

			SlotUpdate();

			return true;
		}

		public virtual void SwapContents(InventorySlot destinationSlot)
		{
			bool tookOwnershipOfItemState;

			// If a stack can be merged with the destination, do it.
			// If the source stack is depleted delete item state within this slot.
			if(destinationSlot.Assign(_itemState, out tookOwnershipOfItemState))
			{
				if(tookOwnershipOfItemState)
				{
					Clear();
				}
				
				// Refreshes this slot, because a partial merge changed its amount.
				SlotUpdate();
			}
			// Otherwise, replace the destination with this slot's ItemState.
			// If destination slot replace fails reset slots to original contents.
			else
			{
				ItemState original = destinationSlot._itemState;
				
				if(destinationSlot.ReplaceContentsWith(_itemState))
				{
					// If this slot rejects the destination's old contents, the destination gets
					// them back, so neither slot loses its item.
					if(!ReplaceContentsWith(original))
					{
						destinationSlot.ReplaceContentsWith(original);
						return;
					}
				}
			}
		}
	}
}
