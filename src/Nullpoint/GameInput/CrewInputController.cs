/*
*   CrewInputController.cs
*
*	Input contoller for a group of crew agents
*/

using UnityEngine;
using UnityEngine.EventSystems;

using UnityEngine.UI; //used for both GUI and UGUI

using RENNOTIA.Core;
using RENNOTIA.Messenger;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.UI;
using RENNOTIA.Nullpoint.SimpleSelect;
using Selectable = RENNOTIA.Nullpoint.SimpleSelect.Selectable;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.GameInput;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Combat;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Managers;


namespace RENNOTIA.Nullpoint.GameInput
{
	/// <summary>
	/// Turns input signals and pointer events into commands for every selected crew agent. A move
	/// gesture runs in order: OnMovePointerDown resets the directional flags and records whether
	/// the press landed on a selected agent, OnMoveDrag decides from drag distance whether the move
	/// is directional and stores a facing in _orientTarget, and IssueMoveCommand reads those fields
	/// per entity to choose a plain move, a move-and-deploy or a deploy in place.
	/// </summary>
	public class CrewInputController: InputController
	{
		// Crew specific
		protected bool _directionalMoveCommand = false; //similar to _moveInProgress, but specifically for directional moves. Indicates command will be a type of DeployInPlace
		
		/// <summary>
		/// OnMoveDrag compares this with Vector3.Distance between two world-space raycast points at
		/// the same height, so it is measured in world units; a drag at or above it becomes a
		/// directional move, below it stays a plain move.
		/// </summary>
		[Tooltip("Minimum drag distance in pixels")]
		public float MinDragDistance = 1f; //necessary to "snap" in place for some use cases, like requiring one hand to be available to pick up items.

		// These two values are for better directional move cursor control
		protected bool rightClickOccuredOnSelected = false;
		/// <summary>
		/// Unit vector from an agent's move target toward the drag point, written by OnMoveDrag and
		/// handed to CommandDeployInPlace or CommandMoveAndDeploy. It is overwritten inside the
		/// per-agent loop, so it holds the last selected agent's direction. Example: target at
		/// (0,0,0), drag point (3,0,4) gives (0.6,0,0.8).
		/// </summary>
		protected Vector3 _orientTarget = Vector3.zero;
		/// <summary>
		/// Selectable component of the object under the pointer at press time, compared by
		/// reference with each selected agent to set rightClickOccuredOnSelected.
		/// </summary>
		protected Selectable clickedSelectable = null;

        #region monobehavior core
		/// <summary>
		/// Each of the six signal types gets one handler; UnsubscribeToSignals must remove exactly
		/// the same six pairs, or a handler stays registered after this controller unsubscribes.
		/// </summary>
		protected override void SubscribeToSignals()
		{
			SignalDispatcher.AddListener<NullpointInputModule.WalkRunSignal>(OnToggleWalkRunSignal);
			SignalDispatcher.AddListener<NullpointInputModule.DeploySignal>(OnToggleDeployOfSelectionSignal);
			SignalDispatcher.AddListener<NullpointInputModule.ControlGroupAssignmentSignal>(OnHandleControlGroupAssignmentSignal);
			SignalDispatcher.AddListener<NullpointInputModule.MultiSelectModifiersSignal>(OnHandleNumericCrewSelectionSignal);
			SignalDispatcher.AddListener<NullpointInputModule.HoldFireSignal>(OnToggleHoldFireSignal);
			SignalDispatcher.AddListener<NullpointInputModule.ReloadSignal>(OnGroupReloadCommandSignal);
		}
		protected override void UnsubscribeToSignals()
		{
			SignalDispatcher.RemoveListener<NullpointInputModule.WalkRunSignal>(OnToggleWalkRunSignal);
			SignalDispatcher.RemoveListener<NullpointInputModule.DeploySignal>(OnToggleDeployOfSelectionSignal);
			SignalDispatcher.RemoveListener<NullpointInputModule.ControlGroupAssignmentSignal>(OnHandleControlGroupAssignmentSignal);
			SignalDispatcher.RemoveListener<NullpointInputModule.MultiSelectModifiersSignal>(OnHandleNumericCrewSelectionSignal);
			SignalDispatcher.RemoveListener<NullpointInputModule.HoldFireSignal>(OnToggleHoldFireSignal);
			SignalDispatcher.RemoveListener<NullpointInputModule.ReloadSignal>(OnGroupReloadCommandSignal);
		}
        #endregion

        #region Signal Handlers

		private void OnHandleControlGroupAssignmentSignal(object sender, SignalArgument args)
		{
			HandleControlGroupAssignment();
		}
		/// <summary>
		/// The signal carries no key, so this polls Input.GetKeyDown and only acts in the frame a
		/// digit is pressed. Keys 1 to 5 map to group indices 0 to 4, only the first matching key
		/// in the chain counts, and any other key does nothing.
		/// </summary>
		private void HandleControlGroupAssignment()
		{
			if (Input.GetKeyDown(KeyCode.Alpha1)) {
                CrewManager.current.FormGroup(0, selectedAgents);
            }
            else if (Input.GetKeyDown(KeyCode.Alpha2)) {
                CrewManager.current.FormGroup(1, selectedAgents);
            }
            else if (Input.GetKeyDown(KeyCode.Alpha3)) {
                CrewManager.current.FormGroup(2, selectedAgents);
            }
            else if (Input.GetKeyDown(KeyCode.Alpha4)) {
                CrewManager.current.FormGroup(3, selectedAgents);
            }
            else if (Input.GetKeyDown(KeyCode.Alpha5)) {
                CrewManager.current.FormGroup(4, selectedAgents);
            }
		}
		private void OnHandleNumericCrewSelectionSignal(object sender, SignalArgument args)
		{
            // args.Data must hold a boxed bool; any other type throws InvalidCastException and
            // null throws NullReferenceException on unboxing.
            HandleNumericCrewSelection((bool)args.Data);
		}
		/// <summary>
		/// Same key-to-index mapping as control group assignment: pressing 3 uses index 2.
		/// Unmodified presses call Focus, modified presses call GetGroup, whose return value is not
		/// used here.
		/// </summary>
		private void HandleNumericCrewSelection(bool modified)
		{
            if (modified == false) {
                if (Input.GetKeyDown(KeyCode.Alpha1)) {
                    CrewManager.current.Focus(0);
                }
                else if (Input.GetKeyDown(KeyCode.Alpha2)) {
                    CrewManager.current.Focus(1);
                }
                else if (Input.GetKeyDown(KeyCode.Alpha3)) {
                    CrewManager.current.Focus(2);
                }
                else if (Input.GetKeyDown(KeyCode.Alpha4)) {
                    CrewManager.current.Focus(3);
                }
                else if (Input.GetKeyDown(KeyCode.Alpha5)) {
                    CrewManager.current.Focus(4);
                }
            }
            else {
                if (Input.GetKeyDown(KeyCode.Alpha1)) {
                    CrewManager.current.GetGroup(0);
                }
                else if (Input.GetKeyDown(KeyCode.Alpha2)) {
                    CrewManager.current.GetGroup(1);
                }
                else if (Input.GetKeyDown(KeyCode.Alpha3)) {
                    CrewManager.current.GetGroup(2);
                }
                else if (Input.GetKeyDown(KeyCode.Alpha4)) {
                    CrewManager.current.GetGroup(3);
                }
                else if (Input.GetKeyDown(KeyCode.Alpha5)) {
                    CrewManager.current.GetGroup(4);
                }
            }
		}

		private void OnGroupReloadCommandSignal(object sender, SignalArgument args)
		{
			GroupReloadCommand();
		}
		/// <summary>
		/// Agents without a weapon and agents with a melee weapon are skipped. weaponMod itself is
		/// dereferenced without a check, so every selected entity is expected to have one.
		/// </summary>
		private void GroupReloadCommand()
		{
            if (HaveSelection()) {
                for (int i = 0; i < selectedAgents.Length; i++) {
                    var entity = selectedAgents[i].Entity;
                    if (entity.weaponMod.Weapon != null && !entity.weaponMod.Weapon.IsMelee) {
                        entity.weaponMod.Weapon.GroupReload();
                    }
                }
            }
		}
		private void OnToggleHoldFireSignal(object sender, SignalArgument args)
		{
            ToggleHoldFire();
		}
        /// <summary>
        /// Two passes over the selection. The first pass skips the comparison at index 0, so
        /// checkValue is seeded from the first agent; any later difference marks the selection as
        /// mixed. A mixed selection is set to hold fire, and a uniform one is flipped. Examples:
        /// [true,false] gives both true; [false,false] gives both true; [true,true] gives both
        /// false.
        /// </summary>
        private void ToggleHoldFire() {
            if (HaveSelection()) {
                bool mixed = false;
                bool checkValue = false;

                //scan to see if there's a mixed status
                for (int i = 0; i < selectedAgents.Length; i++) {
                    var hold = GetHoldFire(selectedAgents[i].Entity);

                    //start on second mixed check
                    if (i > 0 && hold != checkValue) {
                        mixed = true;
                        break;
                    }

                    checkValue = hold;
                }

                //command everyone to stop or start firing depending on the above scan
                for (int i = 0; i < selectedAgents.Length; i++) {
                    bool command = mixed ? true : !GetHoldFire(selectedAgents[i].Entity);
                    SetHoldFire(selectedAgents[i].Entity, command);
                }
            }
        }
        /// <summary>
        /// Writes the deployed or undeployed hold-fire flag depending on the agent's current
        /// IsDeployed, so the two states keep separate settings. Entities without a crewBehavior
        /// are ignored.
        /// </summary>
        private void SetHoldFire(CompoundEntity myCrewEntity, bool holdFire) {
            if(myCrewEntity.crewBehavior != null)
            {
                if(myCrewEntity.agent.IsDeployed)
                {
                    myCrewEntity.crewBehavior.SetHoldFireDeployed(holdFire);
                }
                else
                {
                    myCrewEntity.crewBehavior.SetHoldFire(holdFire);
                }
            }
        }
        /// <summary>
        /// Reads the same flag that SetHoldFire would write for the current deploy state. An entity
        /// without crewBehavior reports false, so in the scan it counts as not holding fire.
        /// </summary>
        private bool GetHoldFire(CompoundEntity myCrewEntity) {
            if (myCrewEntity.crewBehavior != null) {
                return myCrewEntity.agent.IsDeployed ? myCrewEntity.crewBehavior.HoldFireDeployed.Value : myCrewEntity.crewBehavior.HoldFire.Value;
            }
            else {
                return false;
            }
        }
		private void OnToggleWalkRunSignal(object sender, SignalArgument args)
		{
            ToggleWalkRunOfSelection();
		}
		/// <summary>
		/// Same two-pass pattern as ToggleHoldFire, applied to ForceWalkSpeed. A mixed selection is
		/// forced to walk; a uniform one flips. Example: [walk,run] gives both walk; [run,run]
		/// gives both walk; [walk,walk] gives both run.
		/// </summary>
		private void ToggleWalkRunOfSelection() {
            if (HaveSelection())
            {
                bool mixed = false;
                bool checkValue = false;

                //scan to see if there's a mixed status
                for (int i = 0; i < selectedAgents.Length; i++)
                {
                    //start on second mixed check
                    if (i > 0 && selectedAgents[i].Entity.agent.ForceWalkSpeed != checkValue)
                    {
                        mixed = true;
                        break;
                    }

                    checkValue = selectedAgents[i].Entity.agent.ForceWalkSpeed;
                }

                //toggle the walk or run state based on the scan
                for (int i = 0; i < selectedAgents.Length; i++)
                {
                    selectedAgents[i].Entity.agent.ForceWalkSpeed = mixed ? true : !selectedAgents[i].Entity.agent.ForceWalkSpeed;
                }
            }
		}

		private void OnToggleDeployOfSelectionSignal(object sender, SignalArgument args)
		{
            ToggleDeployOfSelection();
		}
		/// <summary>
		/// A mixed selection is brought to all deployed: undeployed crew deploy in place and
		/// already deployed crew are left as they are. A uniform selection is toggled. The cast assumes
		/// every selected behavior is a CrewAgentBehaviors.
		/// </summary>
		private void ToggleDeployOfSelection() {
            if (HaveSelection())
            {
				// Example: [deployed, undeployed] is mixed, so the second agent deploys in place
				// and the first is untouched. [undeployed, undeployed] is uniform, so both get
				// CommandToggleDeployState.
				bool mixed = false;
				bool checkValue = false;
				
				//scan to see if there's a mixed status
                for (int i = 0; i < selectedAgents.Length; i++)
                {
				    //start on second mixed check
                    if (i > 0 && selectedAgents[i].Entity.agent.IsDeployed != checkValue)
                    {
                        mixed = true;
                        break;
                    }
                    
                    checkValue = selectedAgents[i].Entity.agent.IsDeployed;
                }

				//toggle the deploy state based on the scan
                for (int i = 0; i < selectedAgents.Length; i++)
                {
					// In the mixed case the crew that are already deployed are left as they
					// are.
					if(mixed && !selectedAgents[i].Entity.agent.IsDeployed)
					{
						(selectedAgents[i].Entity.behavior as CrewAgentBehaviors).CommandDeployInPlace();
					}
					else if(!mixed)
					{
                    	(selectedAgents[i].Entity.behavior as CrewAgentBehaviors).CommandToggleDeployState();
					}
                }
            }
		}

        /// <summary>
        /// Use-on mode is cleared first. The target is the PickupIEO component on the cursor
        /// target, so when there is no target, or the target has no such component, no crew gets a
        /// command. Every selected crew member with CrewAgentBehaviors is sent to the same pickup,
        /// and members without it are only logged.
        /// </summary>
        private void ProcessPickupCommands()
        {
            if (HaveSelection())
            {
                ClearUseOnMode();

                PickupIEO cursorPickup = _cursorManager.GetCursorTarget<PickupIEO>();

                foreach (Selectable crew in selectedAgents)
                {
                    if (cursorPickup != null)
                    {
                        CrewAgentBehaviors crewBehaviors = crew.Entity.behavior as CrewAgentBehaviors;
                        if (crewBehaviors != null)
                        {
                            crewBehaviors.CommandPickup(cursorPickup);
                        }
                        else
                        {
                            Log.Error(this, "Attack Command Failed. No Behavior Component on " + crew.name);
                        }
                    }
                }

            }
        }
		
		/// <summary>
		/// Takes the raw cursor Transform with no component check, so any current cursor target can
		/// be attacked. A null target issues nothing. Selected crew without a crewBehavior are
		/// logged and skipped.
		/// </summary>
		private void ProcessAttackCommands() {
            if (HaveSelection()) {
                ClearUseOnMode();

                Transform cursorCombatTarget = _cursorManager.GetCursorTarget();

                foreach (Selectable crew in selectedAgents) {
                    if (cursorCombatTarget != null) {
                        if (crew.Entity.crewBehavior != null) {
                            crew.Entity.crewBehavior.CommandAttack(cursorCombatTarget);
                        }
                        else {
							Log.Error(this, "Attack Command Failed. No Behavior Component on " + crew.name);
                        }
                    }
                }
            }
		}
        #endregion

        #region OVERRIDES

        // Handle drag portion of selection process
        public override void OnMoveDrag(PointerEventData eventData) {
            // Drags count only while a move press is in progress.
            if (_moveInProgress == false) { return; }

            if (HaveSelection()) {
                // Secondary state stops CursorManager's Update from running hover processing, so
                // the cursor target is not cleared by hover logic mid-drag.
                _cursorManager.state = CursorManager.State.Secondary;
                RaycastHit hit;
                // If the ray misses MovementMask, nothing changes and the directional state from
                // the previous drag event stays.
                if (Physics.Raycast(_cam.ScreenPointToRay(eventData.position), out hit, float.PositiveInfinity, MovementMask))
                {
                    Vector3 pos = hit.point;
                    // Flattening to the press height keeps terrain height out of the distance.
                    // Example: press at (0,0,0), hit at (0.6,2,0.8) gives pos (0.6,0,0.8),
                    // distance 1.0, which meets the default 1 and becomes directional.
                    pos.y = _downClickPos.y;
                    bool change = Vector3.Distance(pos, _downClickPos) >= MinDragDistance;

                    foreach (Selectable crew in selectedAgents) {
                        MovableAgent agent = crew.Entity.agent;
                        Transform target = agent.target;

                        // The outcome is the same for every agent, since it depends only on the
                        // drag distance.
                        if (change) {
                            agent.ActivateTargetVisuals(true, false);
                            _directionalMoveCommand = true;

                            // This orientation determines how a directional move is passed
                            target.LookAt(pos); 
                            _orientTarget = pos - target.position;
                            _orientTarget = _orientTarget / _orientTarget.magnitude; //normalize this
                        }
                        else {
                            agent.ActivateTargetVisuals(false, false);
                            _directionalMoveCommand = false;
                        }
                    }
                }
            }
        }

        // Handle click portion of selection process. Mostly subclassed.
        public override void OnClickInteract(CursorType cursor)
        {
            // Cursor types not listed here, such as Default or Unavailable, produce no command.
            switch (cursor) {
                case CursorType.Attack:
                    ProcessAttackCommands();
                    break;
                case CursorType.Interact:
                    ProcessInteractCommands();
                    break;
                case CursorType.Pickup:
                    ProcessPickupCommands();
                    break;
            }
        }

        public override void IssueMoveCommand(CompoundEntity entity)
        {
            // While useOnEventOwner is set, no move command is issued for any entity.
            if (useOnEventOwner != null) {
                return;
            }

            PlayerBehaviors behavior = entity.behavior as PlayerBehaviors;

            // A directional move requires CrewAgentBehaviors. Any other PlayerBehaviors gets no
            // command in this branch. A press on a selected agent deploys in place facing
            // _orientTarget; otherwise the agent moves and then deploys facing it.
            if (_directionalMoveCommand)
            {
                CrewAgentBehaviors crewBehaviors = behavior as CrewAgentBehaviors;
                if(crewBehaviors != null)
                {
                    if(rightClickOccuredOnSelected) {
                        crewBehaviors.CommandDeployInPlace(_orientTarget); // DeployFacingMove
                    }
                    else {
                        crewBehaviors.CommandMoveAndDeploy(_orientTarget, false);
                    }
                }
            }
            else
            {
                if (behavior != null)
                {
                    behavior.CommandMove();
                }
            }
        }
        
        /// <summary>
        /// Visuals are activated only if they are not already on, and the directional flag is
        /// passed through so a directional drag shows its own visuals.
        /// </summary>
        protected override void RefreshTargetingVisuals(Selectable selection) {
            MovableAgent agent = selection.Entity.agent;
            
            if(!agent.VisualsActivated()) {
                agent.ActivateTargetVisuals(_directionalMoveCommand, true);
            }
        }

        /// <summary>
        /// The on-selected flag is reset even with no selection, so a stale value cannot reach
        /// IssueMoveCommand. The base handler runs last, after the directional flags and visuals
        /// are prepared.
        /// </summary>
        public override void OnMovePointerDown(PointerEventData eventData) {
            rightClickOccuredOnSelected = false;
            
            if (HaveSelection()) {
                _directionalMoveCommand = false;
                clickedSelectable = eventData.pointerCurrentRaycast.gameObject.GetComponent<Selectable>();
            
                foreach(Selectable selection in selectedAgents) {
                    // This is a reference comparison: only a press on one of the currently
                    // selected agents sets the flag.
                    if(clickedSelectable == selection) {
                        rightClickOccuredOnSelected = true;
                    }
                
                    MovableAgent crew = selection.Entity.agent;
                    crew.ActivateTargetVisuals(false, true);
                }
            }
            
            base.OnMovePointerDown(eventData);
        }
        #endregion
    }
}
