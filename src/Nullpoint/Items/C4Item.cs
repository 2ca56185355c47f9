using UnityEngine;
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Inventory;

namespace RENNOTIA.Nullpoint.Items
{
  /// <summary>
  /// Use behaves differently depending on the state's internal mode: planting a charge or
  /// detonating.
  /// </summary>
  public class C4Item : ComplexItem, IUsable
  {
    /// <summary>
    /// The amount of time that this item takes to use on a weapon.
    /// </summary>
    [Tooltip("Amount of time to use this item.")]
    [SerializeField]
    private float useTime;

    /// <summary>
    /// Max Distance from the planted item for a detonation to occur.
    /// </summary>
    [Tooltip("Max Distance from the planted item for a detonation to occur.")]
    public float maxDistance;

    public GameObject deployedItemPrefab;

    /// <summary>
    /// Gets the amount of time that this item takes to use on a weapon.
    /// </summary>
    /// <value>
    /// The use time.
    /// </value>
    public float UseTime
    {
      get { return useTime; }
    }

    /// <summary>
    /// Generates a CommandAction for using this item.
    /// </summary>
    /// <param name="user">Entity using this item.</param>
    /// <param name="owner">Inventory Slot which owns this item.</param>
    /// <returns>CommandAction Instance for using this item.</returns>
    public CommandAction Use(CompoundEntity user, InventorySlot owner)
    {
      Debug.Log("Using item.");
      // The cast yields null for a non-complex state; the log on the next lines dereferences state
      // before the null check.
      ComplexItemState state = owner.ItemState as ComplexItemState;
      CommandAction complexAction = null;
      Debug.Log(user.RichTextName + " Use C-4 Item internal state = " + state.InternalState);
      if(state != null)
      {
        switch(state.InternalState)
        {
          // Internal state 0 plants the charge, 1 detonates; any other value returns no action.
          case C4Item.EXPLOSIVES:
            complexAction = new SetC4ChargeAction(user.behavior as CrewAgentBehaviors, owner);
            break;
          case C4Item.DETONATOR:
            complexAction = new DetonateC4Action(user.behavior as CrewAgentBehaviors, owner);
            break;
        }
      }
      return complexAction;
    }

    const int EXPLOSIVES = 0;
    const int DETONATOR = 1;
  }
}
