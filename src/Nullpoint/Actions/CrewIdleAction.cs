namespace RENNOTIA.Nullpoint.Actions
{
    using Modules;
    using Behavior;
    using Data;

    /// <summary>
    /// Default crew action: stops moving, switches to the weapon's passive attack whenever fire is
    /// allowed, and strikes back at a visible AI attacker in range.
    /// </summary>
    public class CrewIdleAction : CommandAction<CrewAgentBehaviors>
	{
        private CrewLoSManager agentLOS;
        private MovableAgent motor;
        private CommandActionPropertyMonitor<bool> holdFire;
        private WeaponModule weapon;
        private HealthModule health;

  		public CrewIdleAction(CrewAgentBehaviors owner) : base(owner)
        {
            motor = owner.Entity.agent;
            weapon = owner.Entity.weaponMod;
            agentLOS = owner.Entity.los_Manager as CrewLoSManager;
            holdFire = owner.HoldFire;
            health = owner.Entity.healthMod;
        }

        /// <summary>
        /// This action is Non-Chainable. No IExitDefault actions should be sent to this action.
        /// </summary>
        /// <value><c>true</c> if is chainable; otherwise, <c>false</c>.</value>
        public override bool IsChainable 
        { 
            get { return false; } 
        }

		public override void Start ()
        {
            // Stopping movement and dropping focus before base.Start leaves the agent standing
            // still once idle starts.
            motor.CancelAStarMove ();
            motor.LoseFocus ();

            base.Start();
		
            // Every exit path (Override, Cancel, Complete) unsubscribes this handler so a later
            // hit cannot override an action that is no longer running.
            health.DamagedEvent += OnDamaged;
        }

        private void OnDamaged(DamageData dd)
        {
            // These details aren't useful.
            if(dd.fromBleedOut) return;

            ActionDebugger.LogTrace(owner, owner, "'{0}' received damage while Idle", owner.RichTextName);

            // Make guns blaze
            if(dd.source != null && dd.source.Entity.EvaluateMask(Visibility.AI))
            {
                ActionDebugger.LogTrace(owner, owner, "'{0}' received damage while Idle from '{1}'", owner.RichTextName, dd.source.RichTextName);

                // Disallow attacking when the attacker is not within view of the crew member
                if(!agentLOS.VisibleEntities.Contains(dd.source.Entity))
                {
                    ActionDebugger.LogTrace(owner, owner, "'{0}' received damage from '{1}' from outside of the Agent's LOS", owner.RichTextName, dd.source.RichTextName);
                    return;
                }

                // Are we even armed?
                if(weapon.Weapon == null)
                {
                    ActionDebugger.LogTrace(owner, owner, "'{0}' has no weapon", owner.RichTextName);
                    return;
                }

                // Can we do damage to this guy ?
                if(!weapon.IsInMaxRange(dd.source.Entity.Position))
                {
                    ActionDebugger.LogTrace(owner, owner, "'{0}' is not in range of '{1}'", owner.name, dd.source.RichTextName);
                    return;
                }

                ActionDebugger.LogTrace(owner, owner, "'{0}' is now targeting '{1}' and beginning an Attack Action.", owner.RichTextName, dd.source.RichTextName);

                // Both position and entity are set before the override so AttackTargetAction
                // starts with a target.
                owner.Target = dd.source.Entity.Position;
                owner.TargetEntity = dd.source.Entity;

                Override(new AttackTargetAction(owner));
            }
        }

        public override void Override(CommandAction action)
        {
            health.DamagedEvent -= OnDamaged;
            base.Override(action);
        }

        public override void Cancel(bool revertToDefault)
        {
            health.DamagedEvent -= OnDamaged;
            base.Cancel(revertToDefault);
        }

        protected override void Complete()
        {
            health.DamagedEvent -= OnDamaged;
            base.Complete();
        }

		public override void Update()
		{
            /* The Agent enters attack state IF:
             * The player has explicitly setting a target.
             * A target has been seen and the Agent auto acquires it.
             * */

            if(weapon.Weapon != null && !holdFire.Value)
                Override(weapon.Weapon.GetPassiveAttackAction(owner));
        }

        protected override void VerifyLegalTransition(CommandAction action)
        {
            ValidateTransition<CrewIdleAction>(action);
        }
	}

}
