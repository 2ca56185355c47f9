using UnityEngine;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Environment.Spawning;

namespace RENNOTIA.Nullpoint.Environment
{
	/// <summary>
	/// Pickup IEO for transferring SedativeItem to Inventory as
	/// ConsumableItemState
	/// </summary>
	/// <seealso cref="RENNOTIA.Nullpoint.Environment.ConsumablePickupIEO{RENNOTIA.Nullpoint.Items.SedativeItem}" />
	public class SedativePickup : ConsumablePickupIEO<SedativeItem>, IRandomizable, IRandomizable<int>
	{
        /// <summary>
        /// Explicit implementation routes the spawner's randomized value into the pickup's amount.
        /// </summary>
        void IRandomizable<int>.Randomize(int value)
        {
            Randomize(value);
        }
    }
}
