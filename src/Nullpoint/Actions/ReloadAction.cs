/*
 * Reloads the equipped weapon, optionally from a given inventory slot. Start cancels when the clip
 * is already full. Otherwise it opens GUI progress, sets the Reloading flag, subscribes to the
 * weapon module's complete and failed events and starts the reload; a refused reload cancels.
 * Update shows weaponModule.Progress. OnExit cleans up on every exit: after a failure it cancels
 * the unfinished reload, then closes the GUI with the result, unsubscribes and clears the flag.
 */
using System;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Modules.IEO;
using RENNOTIA.Nullpoint.Items;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Actions {
public class ReloadAction : ItemUseAction, IDeployAction {

    protected WeaponModule weaponModule;
    protected GUIModule    entityGUI;
    protected InventorySlot slot = null;

    public ReloadAction(CrewAgentBehaviors owner, InventorySlot slot) : base(owner) {
        weaponModule = owner.Entity.weaponMod;
        this.slot    = slot;

        if(owner.Entity.gui != null) {
            entityGUI = owner.Entity.gui;
        }
    }

    public override void Start() {
        base.Start();

        // Start needs an equipped weapon. Ammo equal to ClipSize means there is nothing to reload,
        // for example 30 of 30.
        if(weaponModule.Weapon.Ammo == weaponModule.Weapon.Item.ClipSize) {
            Cancel(true);
            return;
        }

        if(entityGUI != null) {
            entityGUI.StartNewInteraction();
        }

        owner.Entity.animationMod.AgentAnimator.SetBool("Reloading", true);
        weaponModule.ReloadComplete += Complete;
        weaponModule.ReloadFailed   += ReloadFailed;

        // With a null slot a failed Reload(null) cancels; otherwise Reload(slot) runs. When slot
        // is null and Reload(null) succeeds, no second reload is started.
        if (slot == null && !weaponModule.Reload(null)) {
            Cancel(true);
        } else if(slot != null && !weaponModule.Reload(slot)) {
            Cancel(true);
        } else if(cancelAStarMove) {
            Owner.Entity.agent.CancelAStarMove();
        }
    }

    private void ReloadFailed() {
        Cancel(true);
    }

    /// <summary>
    /// An AttackTargetAction does not interrupt the reload; it is stored as ExitAction and the
    /// reload goes on. Any other action replaces this one at once.
    /// </summary>
    public override void Override(CommandAction action) {
        AttackTargetAction ata = action as AttackTargetAction;
        if (ata != null) {
            this.ExitAction = ata;
        } else {
            base.Override(action);
        }
    }

    public override void Update() {
        if(entityGUI != null) {
            entityGUI.SetInteractionProgress(weaponModule.Progress);
        }
    }

    protected override void OnExit(bool success) {
        if(!success) {
            weaponModule.CancelReload();
        }

        if(entityGUI != null) {
            entityGUI.CompleteInteraction(success);
        }

        weaponModule.ReloadComplete -= Complete;
        weaponModule.ReloadFailed   -= ReloadFailed;
        owner.Entity.animationMod.AgentAnimator.SetBool("Reloading", false);
        base.OnExit(success);
    }

    protected override void VerifyLegalTransition(CommandAction action) {
        ValidateTransition<ReloadAction>(action);
    }
}
}
