namespace RENNOTIA.Nullpoint.Actions
{
	using UnityEngine;
	using Managers;
	using Data;
	using Behavior;
	using Modules;
    using Environment;

	/// <summary>
	/// Cower action.
	/// </summary>
    public class CowerAction : CommandAction<CrewAgentBehaviors>
	{
		private CrewAcquisitionModule crewAcquisition;
		private LoSManager los;
		private CrewMemberIEO ieo;
		private Visibility cachedMask;
		public CowerAction(CrewAgentBehaviors owner) : base(owner)
		{
			crewAcquisition = owner.Entity.acquisition as CrewAcquisitionModule;
			los = owner.Entity.los_Manager;
		}

        public override bool IsChainable {
            get { return false; }
        }

		/// <summary>
		/// Start this action.
		/// </summary>
		public override void Start ()
		{
			base.Start();

			// At 5 or more members there is no room, so the member vanishes instead of waiting to
			// be picked up.
			if(CrewManager.current.CrewSize >= CrewManager.MAX_SIZE)
			{
				base.Override(new DisappearAction(owner));
				return;
			}

			CrewManager.current.CrewSizeChanged += EvaluateCrew;

			// The mask is saved so Complete can put it back after the member is limited to seeing
			// only crew.
			cachedMask = los.visibilityMask;
			los.visibilityMask = Visibility.Crew;
			owner.Entity.agent.DisableTurning();

			//Cause the Animator to enter it's state of Cowering.
            owner.Entity.animationMod.AgentAnimator.SetBool("Huddled", true);

            los.GainedSight += OnGainedSight;
            los.LostSight += OnLostSight;

			crewAcquisition.Acquired += Complete;
			// Complete runs on either acquisition or the end of the interaction, and it
			// unsubscribes both.
			ieo = crewAcquisition.SetAcquirable();
			ieo.InteractionComplete += Complete;
        }

		private void EvaluateCrew()
		{
			if(CrewManager.current.CrewSize >= CrewManager.MAX_SIZE)
				Override(new DisappearAction(owner));
		}
		private void OnGainedSight(VisibleEntity entity)
		{
		}

		private void OnLostSight(VisibleEntity entity)
		{
		}

		/// <summary>
		/// Complete this action.
		/// </summary>
        protected override void Complete ()
		{
			CrewManager.current.CrewSizeChanged -= EvaluateCrew;

			los.GainedSight -= OnGainedSight;
			los.LostSight -= OnLostSight;

			ieo.InteractionComplete -= Complete;
			crewAcquisition.Acquired -= Complete;

			//Cause the Animator to exit it's state of Cowering.
            owner.Entity.animationMod.AgentAnimator.SetBool("Huddled", false);

			// Standup only runs while the crew has at least one member.
			if(CrewManager.current.CrewSize > 0)
				CrewManager.current.CrewMemberStandup(owner.Entity);

			los.visibilityMask = cachedMask;
			crewAcquisition.AcquireInProgress();

            //Safe to use: Complete is called in place of Cancel or from the IMotor.
            //As such, recursive calls to this method would be impossible. It's the
            //nature of these methods.
            base.Complete();
		}
		
        /// <summary>Cancel this action and revert to the default.</summary>
        /// <param name="revertToDefault">If set to <c>true</c> fetch the next action from DefaultAction.</param>
        public override void Cancel (bool revertToDefault) {
            // Cowering ends only by Complete or Override, so requests to cancel are logged and
            // ignored.
            CommandAction.Log.Error(owner, "This action is not cancelable.");
        }
        
		public override void Override (CommandAction action)
		{
			CrewManager.current.CrewSizeChanged -= EvaluateCrew;

			los.GainedSight -= OnGainedSight;
			los.LostSight -= OnLostSight;

			ieo.InteractionComplete -= Complete;
			crewAcquisition.Acquired -= Complete;
			// Override also clears the acquirable interaction object, which Complete leaves to
			// AcquireInProgress.
			crewAcquisition.CleanUpIEO();
			base.Override (action);
		}

		/// <summary>
		/// Update this action frame-by-frame.
		/// </summary>
		public override void Update ()
		{
			/* I do not include code for Cancel and IndividualUpdate in this example because there are no use
			 * cases where the action could be canceled or updated frame-by-frame. Instead the action must mito
			 * to another action.
			 * 
			 * The current model does not allow for Actions to be prematurely canceled via Override. It is expected that they
			 * and their child actions run their course as-is. This will likely change in the future. Making an action 
			 * cancelable, or updateable is just another design decision at the designer's discretion. Follow the SRP :)
			 * */
		}

        protected override void VerifyLegalTransition(CommandAction action) {
            CommandAction.ValidateTransition<CowerAction>(action);
        }
    }
}
