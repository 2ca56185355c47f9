/*
 * Per-frame auto-targeting for armed crew members. Start falls back to CrewIdleAction when no
 * weapon is equipped. Otherwise it resets motion while keeping targets, caches the weapon, and
 * subscribes to sight gained, sight lost and equipment changes. Cancel, Override and Complete all
 * unsubscribe through OnExitAction. Each Update picks the closest visible AI enemy and, if it is a
 * valid living target, focuses it and calls PassiveAttack, which subclasses fill in. prevTarget
 * holds the last frame's attacked target, so subclasses can tell a kept target from a new one.
 */
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Combat;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Modules;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Actions {
public abstract class PassiveAttackAction : CommandAction<CrewAgentBehaviors>, 
                                            IIllegalTransition<DeployedIdleAction>, IIllegalTransition<DeployedApplyMedkitAction>, 
                                            IIllegalTransition<DeployedReloadAction>, IIllegalTransition<DeployedDropItemAction>, 
                                            IIllegalTransition<DeployedAttackAction>, IIllegalTransition<EnterDeployAction> {

    public const Visibility AGGRO_MASK = Visibility.AI;

    protected CommandActionPropertyMonitor<bool> holdFire;
    protected WeaponModule _weaponModule;
    protected WeaponController _weaponController;
    protected MovableAgent _agentMotor;
    protected LoSManager _los;
    protected DestructableEntity closestEntity;
    protected DestructableEntity prevTarget;
    /// <summary>
    /// A debug label that ToString appends in brackets. Update resets it to "No Target" each frame,
    /// and PassiveAttack overrides may replace it.
    /// </summary>
    protected string internalState = string.Empty;

    public PassiveAttackAction(CrewAgentBehaviors owner) : base(owner) {
        _weaponModule = owner.Entity.weaponMod;
        _agentMotor = owner.Entity.agent;
        holdFire = owner.HoldFire;
        _los = owner.Entity.los_Manager;
    }

    public override bool IsChainable {
        get { return true; }
    }

    /// <summary>
    /// A weapon swap replaces this action with the new weapon's own passive attack action, or with
    /// idle when the weapon was removed. Override calls OnExitAction first, so this action's
    /// subscriptions are gone before the replacement starts.
    /// </summary>
    protected virtual void WeaponChanged(WeaponController weaponController) {
        if(weaponController == null) {
            Override(new CrewIdleAction(owner));
        } else {
            Override(weaponController.GetPassiveAttackAction(owner));
        }
    }

    public override void Start() {
        base.Start();

        if(_weaponModule.Weapon == null) {
            Override(new CrewIdleAction(owner));
            return;
        }

        // Passing true keeps any target already set on the owner; only the motion state is reset.
        ClearToIdleMoveState(true);
        _weaponController = _weaponModule.Weapon;
        _los.GainedSight  += OnGainedSightOfEntity;
        _los.LostSight    += OnLostSightOfEntity;
        owner.Entity.weaponMod.EquipmentChanged += WeaponChanged;
    }

    protected virtual void OnExitAction() {
        owner.Entity.weaponMod.EquipmentChanged -= WeaponChanged;
        _los.GainedSight                        -= OnGainedSightOfEntity;
        _los.LostSight                          -= OnLostSightOfEntity;
    }

    public override void Cancel(bool revertToDefault) {
        OnExitAction();
        base.Cancel(revertToDefault);
    }

    public override void Override(CommandAction action) {
        OnExitAction();
        base.Override(action);
    }

    protected override void Complete() {
        OnExitAction();
        base.Complete();
    }

    protected virtual void OnGainedSightOfEntity(VisibleEntity entity) {
    }

    protected virtual void OnLostSightOfEntity(VisibleEntity entity) {
    }

    /// <summary>
    /// Drops focus, returns to simple orientation and idle movement. With preserveTargets false it
    /// also clears Target, TargetEntity and prevTarget.
    /// </summary>
    protected void ClearToIdleMoveState(bool preserveTargets) {
        _agentMotor.LoseFocus();
        _agentMotor.OrientMode = MovableAgent.OrientModeType.Simple;
        _agentMotor.IdleMoveState();

        if(!preserveTargets) {
            Owner.Target       = null;
            Owner.TargetEntity = null;
            prevTarget         = null;
        }
    }

    /// <summary>
    /// Asks the LoS manager for the nearest DestructableEntity with AI visibility from the owner's
    /// position. float.MaxValue as range means distance never excludes a candidate.
    /// </summary>
    protected void GetClosest() {
        DestructableEntity newClosestEntity = _los.GetClosest<DestructableEntity>(Visibility.AI, Owner.Entity.Position.position, float.MaxValue);

        // closestEntity is not cleared here; the target is reassigned whenever it differs from the
        // closest enemy, so an enemy that reappears after losing sight is engaged again.
        if(newClosestEntity == null) {
            Owner.Target       = null;
            Owner.TargetEntity = null;
        } else if (newClosestEntity != closestEntity || Owner.TargetEntity != newClosestEntity) {
		closestEntity      = newClosestEntity;
            Owner.Target       = closestEntity.Position;
            Owner.TargetEntity = closestEntity;
        }
    }

    protected void FocusTarget() {
        _agentMotor.Focus(Owner.TargetEntity);
        _agentMotor.OrientMode = MovableAgent.OrientModeType.Focus;
    }

    public override string ToString() {
        return base.ToString() + "[" + internalState + "]";
    }

    public override void Update() {
        internalState = "No Target";

        // && binds tighter than ||, so this reads as holdFire, or a present weapon module holding
        // no weapon. Either way the action idles.
        if(holdFire.Value || _weaponModule && _weaponModule.Weapon == null) {
            ClearToIdleMoveState(false);
            Override(new CrewIdleAction(owner));
            return;
        }

        GetClosest();

        // Example: if the closest enemy's health reports dead this frame, motion is reset, targets
        // are cleared and no attack happens, though the action stays running.
        if(Owner.Target == null || Owner.TargetEntity == null || !Owner.TargetEntity.EvaluateMask(Visibility.AI) || Owner.TargetEntity.healthMod.IsDead()) {
            ClearToIdleMoveState(false);
            prevTarget = null;
            return;
        }

        FocusTarget();
        PassiveAttack();
        // prevTarget is set only after PassiveAttack, so during the attack it still holds the
        // previous frame's target.
        prevTarget = Owner.TargetEntity;
    }

    protected virtual void PassiveAttack() {
    }

    protected override void VerifyLegalTransition(CommandAction action) {
        ValidateTransition<PassiveAttackAction>(action);
    }
}
}
