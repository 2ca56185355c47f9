using RENNOTIA.Nullpoint.Inventory;
using UnityEngine;
using UnityEngine.Serialization;

namespace RENNOTIA.Nullpoint.Items
{
	/// <summary>
	/// Base ScriptableObject class for making subclasses implementing consumable item behavior.
	/// </summary>
	public abstract class ConsumableItem : Item
	{

		/// <summary>
		/// The default maximum capacity of an inventory slot containing this ConsumableItem.
		/// </summary>
		[SerializeField]
		[FormerlySerializedAs("slotCapacity")]
		private int _stackSize;

		public override int StackSize
		{
			get { return _stackSize; }
		}

		public override ItemState GenerateDefaultItemState()
		{
			// A default state is a full stack, for example a stack size of 30 gives 30.
			return new ConsumableItemState(this, _stackSize);
		}
	}
}
