using UnityEngine;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Items;

namespace RENNOTIA.Nullpoint.Environment
{
	/// <summary>
	/// IEO for transfering a C-4 item from the environment to the inventory.
	/// </summary>
	/// <seealso cref="RENNOTIA.Nullpoint.Environment.SpecialItemPickupIEO{RENNOTIA.Nullpoint.Items.C4Item}" />
	public class C4Pickup : SpecialItemPickupIEO<C4Item> 
	{
		public override string GetItemName ()
		{
			// A C4 carries a state-dependent name, so the stored state's name is preferred over
			// the item asset's name.
			if (_specialItemState != null)
				return _specialItemState.GetName ();
			return base.GetItemName ();
		}
	}
}
