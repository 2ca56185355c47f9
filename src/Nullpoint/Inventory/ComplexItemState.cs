/*
 * Special item state whose icon, name and flavor text depend on an internal counter. It can be
 * bound to a handle module, and it records that module entity's position and rotation when bound.
 */
using RENNOTIA.Nullpoint.Modules.IEO;
using RENNOTIA.Nullpoint.Items;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Inventory
{
	public class ComplexItemState : SpecialItemState
	{
		private ComplexItem complexItem;

		/// <summary>
		/// Starts at 0 and only grows: after two IncrementInternalState calls, the icon comes from
		/// complexItem.GetIcon(2).
		/// </summary>
		private int internalState = 0;

		public Vector3 handlePosition;
		public Quaternion handleRotation;
		
		public ComplexItemState(ComplexItem item) : base(item)
		{
			complexItem = item;
		}

		/// <summary>
		/// Constructor used for json deserialization.
		/// </summary>
		[Newtonsoft.Json.JsonConstructor]
		public ComplexItemState(string token) : base(token)
		{
			complexItem = Item as ComplexItem;
		}

		public int InternalState					{ get { return internalState; } }
		public ComplexItemHandleModule Handle		{ get; private set; }

		public override Sprite GetIcon()			{ return complexItem.GetIcon(internalState); }
		public override Sprite GetLargeIcon()		{ return complexItem.GetLargeIcon(internalState); }
		public override string GetName()			{ return complexItem.GetName(internalState); }
		public override string GetFlavorText()		{ return complexItem.GetFlavor(internalState); }
		
		public void AssignHandle(ComplexItemHandleModule handle, bool fromDeserialization)
		{
			Handle = handle;
			// A snapshot taken at assignment; later movement of the handle's entity does not
			// update these fields.
			handlePosition = handle.Entity.Position.position;
			handleRotation = handle.Entity.Position.rotation;
		}

		public override void IncrementInternalState()
		{
			// Runs the base hook first, then advances the counter.
			base.IncrementInternalState();

			internalState += 1;
		}
	}
}
