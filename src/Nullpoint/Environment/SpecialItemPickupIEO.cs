using UnityEngine;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Items;

namespace RENNOTIA.Nullpoint.Environment
{
    /// <summary>
    /// Base abstract class for IEOs which transition special items to and from the inventory.
    /// </summary>
    /// <seealso cref="RENNOTIA.Nullpoint.Environment.PickupIEO" />
    public abstract class SpecialItemPickupIEO : PickupIEO<SpecialItem> {

        protected SpecialItemState _specialItemState;

        public void SetFromItemState(SpecialItemState itemState, bool fromDeserialization)
        {
            // Kept so the same state, with its internal data, goes back into the inventory on the
            // next pickup.
            _specialItemState = itemState;
            item = itemState.SpecialItem;
            // The equip sound is skipped when restoring from a save so loading a level plays no
            // pickup sounds.
            if (!fromDeserialization)
            {
                if (audioSource != null)
                {
                    if (item.EquipSFX != null)
                    {
                        audioSource.PlayOneShot(item.EquipSFX);
                    }
                }
            }
        }
    }
}
