/*
 * Item built from sub-items whose icon, name and flavor are picked by an integer state used as an
 * index into items; a state outside the array throws. Its default state is a ComplexItemState.
 */
using RENNOTIA.Nullpoint.Inventory;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Items
{
	public abstract class ComplexItem : SpecialItem
	{

		public SpecialItem[] items;

		public virtual Sprite GetIcon(int state)
		{
			return items[state].Icon;
		}

		public virtual Sprite GetLargeIcon(int state)
		{
			return items[state].LargeIcon;
		}

		public virtual string GetName(int state)
		{
			return items[state].Name;
		}

		public virtual string GetFlavor(int state)
		{
			return items[state].Flavor;
		}

		public override ItemState GenerateDefaultItemState()
		{
			return new ComplexItemState(this);
		}

	}
}
