/*
 * Detonates a placed C4 charge from an inventory slot in one step: Start completes immediately,
 * and Complete uses the item through the slot's ComplexItemState handle and then removes one unit
 * from the owner's inventory.
 */
namespace RENNOTIA.Nullpoint.Actions
{
    using Items;
    using Inventory;
    using Behavior;

    public class DetonateC4Action : CommandAction<CrewAgentBehaviors>
    {
        InventorySlot slot;
        C4Item item;
        ComplexItemState itemState;
        
        public DetonateC4Action(CrewAgentBehaviors owner, InventorySlot slot) : base(owner) {
            this.slot = slot;
            this.item = slot.Item as C4Item;
            this.itemState = slot.ItemState as ComplexItemState;
        }
        
        public override bool IsChainable {
            get { return false; }
        }
        
        public override void Start() {
            base.Start();

            // No frame-by-frame work is needed, so the action finishes inside Start.
            Complete();
        }
        
        public override void Update() {}
        
        protected override void Complete() {
            // The item is used before the slot is depleted, while its state is still reachable
            // from the slot.
            itemState.Handle.UseItem();

            owner.Entity.inventory.Deplete(slot, 1);
            
            base.Complete();
        }
    }
}
