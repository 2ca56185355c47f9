using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Environment.Spawning;

namespace RENNOTIA.Nullpoint.Environment
{
	/// <summary>
	/// Pickup IEO for transferring MedKitItem to Inventory as
	/// ConsumableItemState
	/// </summary>
	/// <seealso cref="RENNOTIA.Nullpoint.Environment.ConsumablePickupIEO{RENNOTIA.Nullpoint.Items.MedKitItem}" />
	public class MedKitPickup : ConsumablePickupIEO<MedKitItem>, IRandomizable, IRandomizable<int>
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
