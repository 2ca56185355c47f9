/*
 * Item state for special items. It holds the typed SpecialItem, offers an IncrementInternalState
 * hook that does nothing at this level, and drops by spawning the pickup prefab and handing this
 * state to its SpecialItemPickupIEO.
 */
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Items;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Inventory
{
	public class SpecialItemState : ItemState
	{
		protected SpecialItem specialItem;

		protected Vector3 worldPosition;
		
		public SpecialItemState(SpecialItem item) : base(item)
		{
			specialItem = item;
		}

		/// <summary>
		/// Constructor used for json deserialization.
		/// </summary>
		[Newtonsoft.Json.JsonConstructor]
		public SpecialItemState(string token) : base(token)
		{
			specialItem = Item as SpecialItem;
		}

		public SpecialItem SpecialItem { get { return specialItem; } }

		public virtual void IncrementInternalState() { }

		public override void Drop(Vector3 position, Quaternion rotation, bool fromDeserialization)
		{
			// CannotDrop is ignored when the drop comes from deserialization, so saved world items
			// still reappear.
			if(!fromDeserialization && Item.CannotDrop)
			{
				return;
			}
			
			GameObject specialObj = Object.Instantiate(Item.pickupPrefabAsset, position, Quaternion.identity);
			SpecialItemPickupIEO specialIEO = specialObj.GetComponentInChildren<SpecialItemPickupIEO>();
			specialIEO.SetFromItemState(this, fromDeserialization);
		}
	}
}
