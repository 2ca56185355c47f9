/*
 * An action for basic behaviors that does nothing each frame, cannot be chained and checks
 * transitions with its own type.
 */
using RENNOTIA.Nullpoint.Behavior;

namespace RENNOTIA.Nullpoint.Actions {
public class IdleAction : CommandAction<BasicBehaviors> {

    public IdleAction(BasicBehaviors owner) : base(owner) {
    }
	
    public override bool IsChainable {
        get { return false; }
    }

    public override void Update() {
    }

    protected override void VerifyLegalTransition(CommandAction action) {
        ValidateTransition<IdleAction>(action);
    }
}
}
