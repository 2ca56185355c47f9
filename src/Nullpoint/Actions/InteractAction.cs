/*
 * Runs a player's interaction with an IEO. Start cancels if the entity is out of range. Otherwise
 * it subscribes to damage and to the IEO's completion and failure events, sets the Interacting
 * animator flag, stops pathing and focuses the agent on the IEO, saving the old orient mode. Only
 * then does it ask the IEO to begin, and a refusal cancels. Update shows IEO.Progress in the GUI.
 * Cancel, Override and Complete each remove the same three handlers and call DoExitCleanup. Cancel
 * also cancels the IEO, while Override breaks the interaction.
 */
using System;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Modules.IEO;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Actions {
public class InteractAction : CommandAction<PlayerBehaviors>, IIllegalTransition<DeployedIdleAction>, IIllegalTransition<DeployedApplyMedkitAction>, IIllegalTransition<DeployedReloadAction>, IIllegalTransition<DeployedDropItemAction>, IIllegalTransition<DeployedAttackAction>, IIllegalTransition<EnterDeployAction> {
    private IEO IEO;
    private GUIModule entityGUI;
    /// <summary>
    /// Set in Start before the orient mode is switched to Focus, and put back in DoExitCleanup.
    /// </summary>
    private MovableAgent.OrientModeType oldOrientMode;

    public InteractAction(PlayerBehaviors owner, IEO ieo) : base(owner) {
        IEO = ieo;

        if(owner.Entity.gui != null) {
            entityGUI = owner.Entity.gui;
        }
    }

    public override bool IsChainable {
        get { return true; }
    }

    public override void Start() {
        base.Start();

        // The range test comes before any subscription, so this early Cancel removes handlers that
        // were never added; removing an absent handler from a C# event has no effect.
        if(Vector3.Distance(owner.Entity.Position.position, IEO.InteractPosition) > IEO.interactionRange) {
            Cancel(true);
            return;
        }

        if(entityGUI != null) {
            entityGUI.StartNewInteraction();
        }

        owner.Entity.healthMod.DamagedEvent += OnDamaged;
        IEO.InteractionComplete             += Complete;
        IEO.InteractionFail                 += OnInteractionFail;
        owner.Entity.animationMod.AgentAnimator.SetBool("Interacting", true);
        owner.Entity.agent.CancelAStarMove();
        owner.Entity.agent.Focus(IEO);
        // The old orient mode has to be read before the next line overwrites it with Focus, or the
        // agent could not be restored on exit.
        oldOrientMode                      = owner.Entity.agent.OrientMode;
        owner.Entity.agent.OrientMode      = MovableAgent.OrientModeType.Focus;
        // Interact is called last, after all handlers are attached, so a completion or failure the
        // IEO raises inside Interact is still received.
        if(!IEO.Interact(Owner.Entity)) {
            Cancel(true);
        }
    }

    private void OnDamaged(DamageData dd) {
        // Bleed-out damage never interrupts. Damage interrupts only when its source's entity
        // matches the AI mask, and the action is then replaced by the owner's default action.
        // Damage with no source, or from a non-AI entity, lets the interaction go on.
        if(dd.fromBleedOut) {
            return;
        } else if(dd.source != null && dd.source.Entity.EvaluateMask(Visibility.AI)) {
            Override(owner.GetDefaultCommandAction());
        }
    }

    private void OnInteractionFail(CommandAction action) {
        ActionDebugger.LogTrace(owner,
                                IEO,
                                "'{0}' failed to interact with '{1}'. This action will exit.",
                                owner.RichTextName,
                                IEO.RichTextName);
        // A null action from the IEO means it offers no follow-up, so the action cancels back to
        // default. Otherwise the action the IEO supplies replaces this one.
        if(action == null) {
            Cancel(true);
        } else {
            Override(action);
        }
    }

    public override void Cancel(bool revertToDefault) {
        if(entityGUI != null) {
            entityGUI.CompleteInteraction(false);
        }

        IEO.InteractionComplete -= Complete;
        IEO.InteractionFail     -= OnInteractionFail;
        owner.Entity.healthMod.DamagedEvent -= OnDamaged;
        IEO.Cancel(owner.Entity);
        DoExitCleanup();
        base.Cancel(revertToDefault);
    }

    public override void Override(CommandAction action) {
        if(entityGUI != null) {
            entityGUI.CompleteInteraction(false);
        }

        IEO.InteractionComplete -= Complete;
        IEO.InteractionFail     -= OnInteractionFail;
        owner.Entity.healthMod.DamagedEvent -= OnDamaged;
        IEO.BreakInteraction(Owner.Entity);
        DoExitCleanup();
        base.Override(action);
    }

    protected override void Complete() {
        if(entityGUI != null) {
            entityGUI.CompleteInteraction(true);
        }

        owner.Entity.healthMod.DamagedEvent -= OnDamaged;
        IEO.InteractionComplete             -= Complete;
        IEO.InteractionFail                 -= OnInteractionFail;
        DoExitCleanup();
        base.Complete();
    }

    public override void Update() {
        if(entityGUI != null) {
            entityGUI.SetInteractionProgress(IEO.Progress);
        }
    }

    /// <summary>
    /// Shared by every exit path. It gives the IEO back to the owner's behaviors, restores the
    /// orient mode saved in Start and clears the Interacting flag.
    /// </summary>
    protected void DoExitCleanup() {
        owner.ReleaseIEO(IEO);
        owner.Entity.agent.OrientMode = oldOrientMode;
        owner.Entity.animationMod.AgentAnimator.SetBool("Interacting", false);
    }


    protected override void VerifyLegalTransition(CommandAction action) {
        ValidateTransition<InteractAction>(action);
    }
}
}
