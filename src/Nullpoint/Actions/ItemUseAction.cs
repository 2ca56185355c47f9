/*
 * Base for item-use actions. They are chainable and do nothing per frame by default.
 * cancelAStarMove is a flag subclasses read before stopping pathing, and ValidateActionStart is a
 * hook that accepts by default.
 */
using RENNOTIA.Nullpoint.Behavior;

namespace RENNOTIA.Nullpoint.Actions {
public abstract class ItemUseAction : CommandAction<BasicBehaviors> {
    protected bool cancelAStarMove = true;

    public ItemUseAction(BasicBehaviors owner) : base(owner) {
    }

    public override bool IsChainable
    {
        get { return true; }
    }

    protected virtual bool ValidateActionStart()
	{
		return true;
	}

    public override void Update() {
    }
}
}
