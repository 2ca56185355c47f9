/*
 * Picks up an item through a PickupIEO in one step at Start. Being out of interaction range, or a
 * refused Interact, cancels the action; otherwise pathing stops and it completes. OnExit hands the
 * IEO back to the owner's behaviors on every exit, whether it succeeded or not.
 */
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Modules.IEO;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Actions {
public class PickupAction : CommandAction<CrewAgentBehaviors> {

    private PickupIEO pickup;

    public PickupAction(CrewAgentBehaviors owner, PickupIEO ieo) : base(owner) {
        pickup = ieo;
    }

    public override bool IsChainable {
        get { return true; }
    }

    public override void Start() {
        base.Start();

        if(Vector3.Distance(owner.Entity.Position.position, pickup.InteractPosition) > pickup.interactionRange) {
            Cancel(true);
            return;
        }

        if(pickup.Interact(Owner.Entity)) {
            // active is checked again because code run by Interact can end this action; Complete
            // is called only if it is still running.
            if(active) {
                owner.Entity.agent.CancelAStarMove();
                Complete();
            }
        } else {
            Cancel(true);
        }
    }

    protected override void OnExit(bool success) {
        owner.ReleaseIEO(pickup);
        base.OnExit(success);
    }

    public override void Update() {
    }

    protected override void VerifyLegalTransition(CommandAction action) {
        ValidateTransition<PickupAction>(action);
    }
}
}
