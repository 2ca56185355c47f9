/*
 * Moves one item between the owner's inventory and a partner's in a single step at Start. It
 * cancels if the partner is too far away or dead. Otherwise it stops pathing, calls Trade on the
 * giving inventory with the source slot, the receiving inventory and the optional destination
 * slot, then completes. Reverse swaps a direction.
 */
using System;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Modules.IEO;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Actions {
public class TradeAction : CommandAction<CrewAgentBehaviors> {
    /// <summary>
    /// Compared with a squared distance, so the actual limit is about 1.41 units; a partner 1.5
    /// away gives 2.25, which is over 2, and the trade cancels.
    /// </summary>
    public const float TRADE_RANGE_SQR = 2f;
    private InventorySlot _sourceSlot;
    private CompoundEntity _partner;
    private InventoryModule _partnerInventory;
    /// <summary>
    /// Passed to Trade unchanged, including null.
    /// </summary>
    private int? _destinationSlotPreference;
    private TradeDirection _direction;

    public TradeAction(CrewAgentBehaviors owner, InventorySlot sourceSlot, InventoryModule partnerInventory, int? destinationSlotPreference, TradeDirection direction) : base(owner) {
        _sourceSlot = sourceSlot;
        _partnerInventory = partnerInventory;
        _partner = _partnerInventory.Entity;
        _destinationSlotPreference = destinationSlotPreference;
        _direction = direction;
    }

    public override bool IsChainable {
        get { return true; }
    }

    public override void Start() {
        base.Start();

        // A partner with no health module counts as alive; only a present module that reports dead
        // cancels.
        if((owner.transform.position - _partner.transform.position).sqrMagnitude > TRADE_RANGE_SQR || (_partner.healthMod && _partner.healthMod.IsDead())) {
            Cancel(true);
            return;
        }

        owner.Entity.agent.CancelAStarMove();

        switch(_direction) {
            case TradeDirection.ActorToPartner:
                owner.Entity.inventory.Trade(_sourceSlot, _partnerInventory, _destinationSlotPreference);
                break;
            case TradeDirection.PartnerToActor:
                _partnerInventory.Trade(_sourceSlot, owner.Entity.inventory, _destinationSlotPreference);
                break;
            default:
                // Any value outside the two known directions throws rather than completing without
                // a trade.
                throw new ArgumentOutOfRangeException();
        }
        
        Complete();
    }

    public override void Update() {
    }

    protected override void VerifyLegalTransition(CommandAction action) {
        ValidateTransition<TradeAction>(action);
    }

    public enum TradeDirection {
        ActorToPartner,
        PartnerToActor,
    }

    public static TradeDirection Reverse(TradeDirection direction) {
        switch(direction) {
            case TradeDirection.ActorToPartner:
                return TradeDirection.PartnerToActor;
            case TradeDirection.PartnerToActor:
                return TradeDirection.ActorToPartner;
            default:
                throw new ArgumentOutOfRangeException("direction", direction, null);
        }
    }
}
}
