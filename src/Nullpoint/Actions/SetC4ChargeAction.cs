/*
 * Places a C4 charge after a timed use. The constructor takes the slot's ComplexItemState and its
 * C4Item, and uses UseTime as the duration. Start opens GUI progress and stops pathing. Update
 * adds up time and completes once timer/actionTime reaches 1. Complete spawns the deployed prefab
 * half a unit in front of the owner, binds it to the item state's handle, advances the item state
 * and refreshes the slot.
 */
using RENNOTIA.Nullpoint.Modules.IEO;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Core;

using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Combat;

using UnityEngine;

namespace RENNOTIA.Nullpoint.Actions
{
	public class SetC4ChargeAction : ItemUseAction
	{
        
		protected InventorySlot slot;
		protected ComplexItemState itemState;
		protected C4Item item;
		protected GUIModule entityGUI;
		protected float actionTime;

		protected float timer = 0.0f;

		public SetC4ChargeAction(CrewAgentBehaviors owner, InventorySlot slot) : base(owner)
		{
            
			this.slot = slot;
			// Both casts use as, so a slot whose state is not a ComplexItemState holding a C4Item
			// gives null, and the next dereference throws.
			this.itemState = slot.ItemState as ComplexItemState;
			this.item = itemState.Item as C4Item;


			if(owner.Entity.gui != null)
			{
				entityGUI = owner.Entity.gui;
			}

			actionTime = item.UseTime;
           
		}

		public override bool IsChainable
		{
			get { return false; }
		}

		public override void Start()
		{
			base.Start();

			if(entityGUI != null) {
				entityGUI.StartNewInteraction();
			}

			if(cancelAStarMove)
			{
				Owner.Entity.agent.CancelAStarMove();
			}
		}

		protected override void OnExit(bool success) {
			if(entityGUI != null)
			{
				entityGUI.CompleteInteraction(success);
			}
			base.OnExit(success);
        }

		protected override void Complete()
		{
            VisibleEntity placedC4 = GameObject.Instantiate(item.deployedItemPrefab).GetComponent<VisibleEntity>();
            // Position.forward * .5f puts the charge half a unit ahead of where the owner is
            // facing.
            placedC4.transform.position = owner.Entity.Position.position + owner.Entity.Position.forward * .5f;
            itemState.AssignHandle(placedC4.GetComponent<ComplexItemHandleModule>(), false);
            itemState.IncrementInternalState();
            owner.Entity.inventory.GetSlotByItemState(itemState).RefreshSlot(); //Needs to happen to show right icon

			base.Complete();
		}

		public override void Update()
		{
			timer += Time.deltaTime;
			// Example: with UseTime 4, two seconds in the progress is 0.5. A UseTime of 0 makes
			// the first ratio infinite, so it completes on the first Update.
			float progress = timer / actionTime;

			if(entityGUI != null) {
				entityGUI.SetInteractionProgress(progress);
			}

			if(progress >= 1.0f)
			{
				Complete();
			}
		}
	}
}
