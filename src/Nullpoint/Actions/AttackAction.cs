/*
 * Declares hooks for actions that take over an overridden action or exit a deploy, plus a
 * per-frame attack command. Each Update either finishes the action, moves toward the target, or
 * stops and fires. All exits stop pathing and drop focus.
 */
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Modules;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Actions
{
    /// <summary>
    /// Implemented by something that receives an overridden action of type T and returns a
    /// CommandAction in its place.
    /// </summary>
    public interface IBypassOverride<T>
        where T : CommandAction
    {
        CommandAction BypassOverride(T overriddenAction);
    }

    /// <summary>
    /// Receives the current action when leaving a deploy and returns a CommandAction.
    /// </summary>
    public interface IExitDeploy
    {
        CommandAction ExitDeploy(CommandAction currentAction);
    }

    /// <summary>
    /// Attack command on owner.TargetEntity: closes in while the target is out of the weapon's max
    /// range, faces it and fires whenever owner.Target lies inside the attack angle (ranged fire
    /// also needs a clear line of sight); completes once the target is gone or dead.
    /// </summary>
    public class AttackTargetAction : CommandAction<PlayerBehaviors>
    {
        /// <summary>
        /// Seconds between new paths toward a target out of range.
        /// </summary>
        private const float REPATH_INTERVAL = 1.5f;

        protected WeaponModule _weaponModule;
        protected MovableAgent _agentMotor;
        private float _nextRepathTime;

        /// <summary>
        /// Caches the owner entity's weapon module and agent once, so a later reassignment of those
        /// entity fields is not seen here.
        /// </summary>
        public AttackTargetAction(PlayerBehaviors owner) : base(owner)
        {
            _weaponModule = owner.Entity.weaponMod;
            _agentMotor = owner.Entity.agent;
        }

        public override bool IsChainable
        {
            get { return true; }
        }

        public override void Start()
        {
            base.Start();

            // With no target entity or no weapon there is nothing to attack, so the action cancels
            // before any per-frame work.
            if (owner.TargetEntity == null || _weaponModule.Weapon == null)
            {
                Cancel(true);
                return;
            }

            // Zero lets the first out-of-range Update request a path at once, since Time.time is
            // never below zero.
            _nextRepathTime = 0f;
        }

        public override void Update()
        {
            // Each null test guards the dereference after it. A missing or dead target ends the
            // action through Complete rather than Cancel.
            if (owner.Target == null || owner.TargetEntity == null || owner.TargetEntity.healthMod == null || owner.TargetEntity.healthMod.IsDead())
            {
                Complete();
                return;
            }

            // Start checks the weapon only once, so it is checked again every frame; losing it
            // cancels the action.
            if (_weaponModule.Weapon == null)
            {
                Cancel(true);
                return;
            }

            // Focus and orient mode are reapplied every frame, keeping the agent facing the
            // target; OnExit undoes the focus.
            _agentMotor.Focus(owner.TargetEntity);
            _agentMotor.OrientMode = MovableAgent.OrientModeType.Focus;

            if (!_weaponModule.IsInMaxRange(owner.TargetEntity.Position))
            {
                // Repaths happen at most once per REPATH_INTERVAL and never while a request is
                // pending. For example, a request at time 10.0 blocks the next one until 11.5.
                if (Time.time >= _nextRepathTime && !_agentMotor.MoveRequestPending)
                {
                    _nextRepathTime = Time.time + REPATH_INTERVAL;
                    _agentMotor.StartNewMove(owner.TargetEntity.Position.position);
                }
                // While the target is out of range the action only moves, and no attack is tried
                // this frame.
                return;
            }

            // In range, any running move is cancelled so the agent stops instead of walking on to
            // the old path end.
            if (_agentMotor.MoveState == MovableAgent.MoveStateType.Moving)
            {
                _agentMotor.CancelAStarMove();
            }

            // Melee weapons skip the raycast. SimpleAttack is called on every qualifying frame, so
            // any fire-rate limit is left to the weapon module.
            if (_agentMotor.WithinAngle(owner.Target, _weaponModule.Weapon.Item.AttackAngle)
                && (_weaponModule.Weapon.IsMelee || _weaponModule.DoLineOfSightRaycast(owner.Target.position)))
            {
                _weaponModule.SimpleAttack(owner.Target);
            }
        }

        /// <summary>
        /// Runs on both success and failure, stopping an in-progress move and releasing focus
        /// before the base cleanup.
        /// </summary>
        protected override void OnExit(bool success)
        {
            if (_agentMotor.MoveState == MovableAgent.MoveStateType.Moving)
            {
                _agentMotor.CancelAStarMove();
            }
            _agentMotor.LoseFocus();
            base.OnExit(success);
        }

        protected override void VerifyLegalTransition(CommandAction action)
        {
            ValidateTransition<AttackTargetAction>(action);
        }
    }
}
