/*
 * Drops the item in an inventory slot next to the crew member and finishes within Start. It stops
 * pathing first when cancelAStarMove is set; the deployed variants clear that flag so the crew
 * member stays in place.
 */
namespace RENNOTIA.Nullpoint.Actions
{
    using Data;
    using Managers;
    using Modules;
    using Behavior;
    using Inventory;
    using UnityEngine;
    using Environment;

    public class DropItemAction : ItemUseAction
    {
        InventorySlot _slot;

        /// <summary>Initializes a new instance of the <see cref="DropItemAction"/> class.</summary>
        /// <param name="owner">Owner.</param>
        /// <param name="slot">Slot.</param>
        public DropItemAction(CrewAgentBehaviors owner, InventorySlot slot) : base(owner) {
            // Defaults to stopping movement.
            cancelAStarMove = true;
            _slot = slot;
        }
        
        
        /// <summary>
        /// Start this action.
        /// </summary>
        public override void Start ()
        {
            base.Start();
            
            if (cancelAStarMove) 
                Owner.Entity.agent.CancelAStarMove();
            
            // A random horizontal direction scaled to 1.5 times the controller radius, so the item
            // lands outside the body: with a radius of 0.5 the offset is 0.75 units.
            Vector3 direction = new Vector3(Random.Range(-1.0f,1.0f), 0, Random.Range(-1.0f,1.0f)).normalized * (owner.Entity.controller.radius * 1.5f);

            // The drop point is raised by half the controller height, about the crew member's
            // waist.
            _slot.Drop (Owner.transform.position + Vector3.up * (owner.Entity.controller.height/2) + direction);
            
            Complete();
        }
        
        /// <summary>
        /// Update this action frame-by-frame.
        /// </summary>
        public override void Update()
        {}

        protected override void VerifyLegalTransition(CommandAction action)
        {
            ValidateTransition<DropItemAction>(action);
        }
    }
}
