/*
 * Walks an agent to an IEO's interaction point and completes once there. Start sets the navigation
 * target to the graph point nearest InteractPosition and listens for the IEO being claimed; a
 * claim by any other entity cancels the walk. OnExit drops that listener. Update replaces the base
 * move's per-frame logic with a range check that stops pathing and completes.
 */
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Modules.IEO;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Actions {
public class MoveToInteractPositionAction : MoveAction {

    protected IEO targetIEO;

    public MoveToInteractPositionAction(AnimateBehaviors owner, IEO ieo) : base(owner) {
        targetIEO = ieo;
    }

    public override void Start() {
        // The target is snapped to the navigation graph so pathing gets a reachable point even
        // when InteractPosition lies off the graph.
        _agentMotor.target.position = _agentMotor.GetNearestPointOnGraph(targetIEO.InteractPosition);
        targetIEO.Claimed           += OnClaimed;
        base.Start();
    }

    private void OnClaimed(CompoundEntity user) {
        // The handler removes itself on the first claim either way, so a claim by the owner's own
        // entity leaves the walk running and later claims are ignored.
        targetIEO.Claimed -= OnClaimed;
        if(user != Owner.Entity) {
            Cancel(true);
        }
    }

    protected override void OnExit(bool success) {
        targetIEO.Claimed -= OnClaimed;
        base.OnExit(success);
    }

    /// <summary>
    /// The base Update is not called here, so the range check is the only per-frame work.
    /// </summary>
    public override void Update() {
		
        if(targetIEO.IsInRange(Owner.transform)) {
            Owner.Entity.agent.CancelAStarMove();
            Complete();
        }
    }

    protected override void VerifyLegalTransition(CommandAction action) {
        ValidateTransition<MoveToInteractPositionAction>(action);
    }
}
}
