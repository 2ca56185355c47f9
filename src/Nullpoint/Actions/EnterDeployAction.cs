/*
 * Moves a crew member into deploy mode over a timed penalty. Start fixes the motor's orientation
 * to the given direction, puts the motor and line-of-sight manager into deploy mode, suppresses
 * weapon fire and opens a GUI interaction. Update advances a timer and shows the ratio as
 * progress, completing when it reaches 1 or at once if bypassPenalty is set. Completion only
 * re-enables fire and closes the GUI interaction, leaving the crew member deployed. Cancel and
 * Override undo the deploy state, restoring Simple orientation and standard line of sight.
 */
namespace RENNOTIA.Nullpoint.Actions
{
    using Modules;
    using Behavior;
    using Data;
    using UnityEngine;

    /// <summary>
    /// Each IIllegalTransition entry names a deployed-mode action that may not follow this one.
    /// </summary>
    public class EnterDeployAction : CommandAction<CrewAgentBehaviors>, IIllegalTransition<ExitDeployAction>, IIllegalTransition<DeployedIdleAction>, IIllegalTransition<DeployedApplyMedkitAction>, IIllegalTransition<DeployedReloadAction>, IIllegalTransition<DeployedDropItemAction>, IIllegalTransition<DeployedAttackAction>, IIllegalTransition<DeployedSetC4ChargeAction>
	{
        private LoSManager _losManager;
        private MovableAgent _agentMotor;
        public Vector3 orientation;
        GUIModule gui;
        WeaponModule _weapon;
        float penalty;
        float t;
        bool bypassPenalty;

        public EnterDeployAction(CrewAgentBehaviors owner, Vector3 orientDirection, bool bypassPenalty = false) : base(owner)
        {
            this.bypassPenalty = bypassPenalty;

            orientation = orientDirection;
            _weapon = owner.Entity.weaponMod;
            _agentMotor = owner.Entity.agent;
            _losManager = owner.Entity.los_Manager;
            gui = owner.Entity.gui;
        }

        public override bool IsChainable 
        { 
            get { return true; } 
        }

        public override void Start ()
        {
            base.Start();

            // The stats DeploymentTime is the fallback penalty; an equipped weapon's
            // DeploymentPenalty replaces it below.
            penalty = owner.Entity.stats.DeploymentTime;
            t = 0f;

            gui.StartNewInteraction();

            // Fire stays suppressed until the transition ends in any way; Cancel, Override and
            // Complete all lift it.
            if(_weapon.Weapon != null)
                _weapon.Weapon.SuppressFire(true);
            
            _agentMotor.SetTargetOrientation(orientation);
            _agentMotor.OrientMode = MovableAgent.OrientModeType.Fixed;
            _agentMotor.EnterDeploy();
            _losManager.SetToDeploy();

            if(_weapon.Weapon != null)
                penalty = _weapon.Weapon.Item.DeploymentPenalty;
        }

        public override void Cancel (bool revertToDefault)
        {
            if(_weapon.Weapon != null)
                _weapon.Weapon.SuppressFire(false);
            
            gui.CompleteInteraction(false);

            _agentMotor.ExitDeploy();
            _agentMotor.OrientMode = MovableAgent.OrientModeType.Simple;

            _losManager.SetToStandard();
            base.Cancel (revertToDefault);
        }
        
        public override void Override (CommandAction action)
        {
            if(_weapon.Weapon != null)
                _weapon.Weapon.SuppressFire(false);
            
            _agentMotor.ExitDeploy();
            _agentMotor.OrientMode = MovableAgent.OrientModeType.Simple;

            _losManager.SetToStandard();
            
            gui.CompleteInteraction(false);
            base.Override(action);
        }

        protected override void Complete() {
            if(_weapon.Weapon != null)
                _weapon.Weapon.SuppressFire(false);
            
            gui.CompleteInteraction(true);
            
            base.Complete();
        }

        public override void Update()
        {
            if(bypassPenalty) {
                Complete();
                return;
            }

            t += Time.deltaTime;
            // With a penalty of 2 seconds, 0.5 seconds elapsed gives a ratio of 0.25; Clamp01
            // keeps the bar from passing 1.
            float ratio = Mathf.Clamp01(t / penalty);
            
            gui.SetInteractionProgress(ratio);
            
            if(ratio >= 1.0f) Complete();
        }

        protected override void VerifyLegalTransition(CommandAction action)
        {
            ValidateTransition<EnterDeployAction>(action);
        }
	}
}
