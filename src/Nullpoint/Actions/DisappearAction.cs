namespace RENNOTIA.Nullpoint.Actions
{
    using UnityEngine;
    using System;
    using Managers;
    using Data;
    using Behavior;
    using Modules;
    
    /// <summary>
    /// Hides a crew member that cannot fit in a full crew and goes back to cowering once the crew
    /// drops under 5 and no one can see the tracker.
    /// </summary>
    public class DisappearAction : CommandAction<CrewAgentBehaviors>
    {
        private VisibleTracker _tracker;
        private DependentRendererModule _dependentRendererModule;

        public DisappearAction(CrewAgentBehaviors owner) : base(owner)
        {
        }


        public override bool IsChainable 
        { 
            get { return false; } 
        }
        
        /// <summary>
        /// Start this action.
        /// </summary>
        public override void Start ()
        {
            base.Start();

            // If there is room again by the time this starts, it goes straight back to cowering.
            if(CrewManager.current.CrewSize < CrewManager.MAX_SIZE)
            {
                base.Override(new CowerAction(owner));
                return;
            }
            
            _dependentRendererModule = owner.Entity.GetModule<DependentRendererModule>();
            _dependentRendererModule.Shown = false;
            CrewManager.current.CrewSizeChanged += EvaluateCrew;

            // The tracker stands in the member's place so the return can wait until nobody is
            // looking at that spot.
            var gobj = UnityEngine.Object.Instantiate(CrewManager.current.CrewLostDisappearTracker, owner.transform.position, owner.transform.rotation);
            _tracker = gobj.GetComponent<VisibleTracker>();

            _tracker.VisibilityUpdated += OnTrackerVisibilityUpdated;
        }

        private void EvaluateCrew()
        {
            // Both conditions must hold, so the member never reappears while being watched.
            if(CrewManager.current.CrewSize < CrewManager.MAX_SIZE && _tracker.VisibilityCount <= 0)
                Override(new CowerAction(Owner));
        }

        private void OnTrackerVisibilityUpdated (int seenBy)
        {
            if(seenBy <= 0 && CrewManager.current.CrewSize < CrewManager.MAX_SIZE)
                Override(new CowerAction(Owner));
        }

        /// <summary>
        /// Update this action frame-by-frame.
        /// </summary>
        public override void Update()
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

        /// <summary>Override the specified action.</summary>
        /// <param name="action">Action.</param>
        public override void Override (CommandAction action)
        {
            // CowerAction is the only way out; any other override is logged and dropped.
            if(!(action is CowerAction))
            {
                Log.Error(owner, "This action can only be overriden by CowerAction, not {0}.", action.GetType());
                return;
            }

            CrewManager.current.CrewSizeChanged -= EvaluateCrew;

            _tracker.VisibilityUpdated -= OnTrackerVisibilityUpdated;
            // The tracker is removed from every line of sight before being destroyed so no LoS
            // list keeps a destroyed object.
            _tracker.RemoveFromAllLOS();
            UnityEngine.Object.Destroy(_tracker.gameObject);
            _tracker = null;

            _dependentRendererModule.Shown = true;
            base.Override(action);
        }

        /// <summary>Cancel the specified revertToDefault.</summary>
        /// <param name="revertToDefault">Revert to default.</param>
        public override void Cancel (bool revertToDefault)
        {
            Log.Error(owner, "This action is not cancelable.");
        }

        /// <summary>Complete this instance.</summary>
        protected override void Complete ()
        {
            Log.Error(owner, "This action is not completeable.");
        }
    }
}
