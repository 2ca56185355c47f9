/*
 * Base for special items, whose default per-instance state is a SpecialItemState bound to the
 * item.
 */
using RENNOTIA.Nullpoint.Inventory;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Items
{
    public abstract class SpecialItem : Item
    {
        public override ItemState GenerateDefaultItemState()
        {
            return new SpecialItemState(this);
        }
    }
}
