/*
 * Takes a crew member out of deploy mode over a timed penalty. Start raises the owner's
 * isExitingDeployMode flag, suppresses fire, opens a GUI interaction and returns line of sight to
 * standard straight away. Update advances a timer against the penalty; on completion the motor
 * leaves deploy mode with Simple orientation, fire resumes and the flag is cleared. Override does
 * not interrupt the exit but stores the requested action to run after it.
 */
namespace RENNOTIA.Nullpoint.Actions
{
    using Modules;
    using Behavior;
    using Data;
    using UnityEngine;

    public class ExitDeployAction : CommandAction<CrewAgentBehaviors>, IIllegalTransition<ExitDeployAction>, IIllegalTransition<EnterDeployAction>
	{
        private LoSManager _losManager;
        private MovableAgent _agentMotor;
        public Vector3 orientation;
        GUIModule gui;
        WeaponModule _weapon;
        float penalty;
        float t;
        private bool bypassPenalty;

        public ExitDeployAction(CrewAgentBehaviors owner, bool bypassPenalty = false) : base(owner)
        {
            this.bypassPenalty = bypassPenalty;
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

            // Stays true for the whole transition; both Cancel and Complete reset it.
            owner.isExitingDeployMode = true;

            penalty = owner.Entity.stats.DeploymentTime;
            t = 0f;
            
            gui.StartNewInteraction();
            
            if(_weapon.Weapon != null)
                _weapon.Weapon.SuppressFire(true);

            // An equipped weapon's UndeploymentPenalty replaces the stats DeploymentTime.
            if(_weapon.Weapon != null)
                penalty = _weapon.Weapon.Item.UndeploymentPenalty;
            
            _losManager.SetToStandard();
        }

        public override void Cancel (bool revertToDefault)
        {
            owner.isExitingDeployMode = false;
            
            if(_weapon.Weapon != null)
                _weapon.Weapon.SuppressFire(false);
            
            gui.CompleteInteraction(false);
            _losManager.SetToStandard();
            base.Cancel (revertToDefault);
        }

        public override void Override (CommandAction action)
        {
            // The exit always runs its course; the new action is kept as ExitAction and follows
            // once this one completes.
            ExitAction = action;
        }

        protected override void Complete() {
            owner.isExitingDeployMode = false;

            // The motor stays deployed until the timer finishes, so the crew member keeps its
            // fixed facing during the exit.
            _agentMotor.OrientMode = MovableAgent.OrientModeType.Simple;
            _agentMotor.ExitDeploy();
            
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
			float ratio = Mathf.Clamp01(t / penalty);

			gui.SetInteractionProgress(ratio);

			if(ratio >= 1.0f) {
				Complete();
			}
		}

        protected override void VerifyLegalTransition(CommandAction action)
        {
            ValidateTransition<ExitDeployAction>(action);
        }
	}
}
