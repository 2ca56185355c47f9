/*
 * Turns pointer input on the movement surface into move orders, and cursor targets into interact
 * orders, for the agents that Selections currently holds. A pointer-down raycasts the click
 * against MovementMask, places the formation object there and can turn it to face away from the
 * group, then stages each selected agent on a formation node. The matching pointer-up issues the
 * move through the subclass's IssueMoveCommand. The selectedAgents array is refreshed every frame
 * and read by all of these paths, and _moveInProgress links each pointer-down to its pointer-up. A
 * use-on mode holds one crew behaviour and shows an icon until it is cleared.
 */
#region

using System.Collections.Generic;
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.SimpleSelect;
using Selectable = RENNOTIA.Nullpoint.SimpleSelect.Selectable;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

#endregion

namespace RENNOTIA.Nullpoint.GameInput {
    public abstract class InputController : MonoBehaviour {
        public AudioClip MoveOrderClip;

        public LayerMask MovementMask;
        public LayerMask EntityMask;

        /// <summary>
        /// Template only: Start clones it, and all runtime moves and rotations act on the clone in
        /// _currentFormation.
        /// </summary>
        public FormationMold DefaultFormation;

        [Tooltip("If true, the Formation will try to face itself 'forward' relative to the average position of the selection group.")]
        public bool UpdateFormationOrientOnClick = true;

        protected static readonly Notify Log = NotifyManager.GetInstance<InputController>();

        /// <summary>
        /// Last point the movement ray hit on pointer-down; the formation is aimed at it. If a
        /// later ray misses, the old value is kept.
        /// </summary>
        protected Vector3 _downClickPos;

        protected Camera _cam;

        [SerializeField] protected CursorManager _cursorManager;

        /// <summary>
        /// Set only in Start, and only when DefaultFormation has at least one node.
        /// </summary>
        protected FormationMold _currentFormation;

        /// <summary>
        /// Set by a pointer-down that had a selection and cleared by the next pointer-up, so a
        /// pointer-up alone issues no move.
        /// </summary>
        protected bool _moveInProgress;

        protected Selectable[] selectedAgents;


        /// <summary>
        /// Null means use-on mode is off; NonSerialized keeps Unity from saving a value for it.
        /// </summary>
        [System.NonSerialized] protected Behavior.CrewAgentBehaviors useOnEventOwner;

        public UI.UseOnIcon useOnIcon;

        /// <summary>
        /// Builds a new list on each call, so callers that change it leave the internal array
        /// untouched.
        /// </summary>
        public List<Selectable> SelectedAgents => new List<Selectable>(selectedAgents);

        public Behavior.CrewAgentBehaviors UseOnEventOwner => useOnEventOwner;


        public abstract void OnClickInteract(CursorType cursor);

        public virtual void Start() {
            _cam = Camera.main;

            // Read once here so selectedAgents is not null before Update first refreshes it.
            selectedAgents = Selections.GetSelected();

            if (DefaultFormation == null || DefaultFormation.FormationNodes.Count == 0)
                Debug.LogError("Invalid Default Formation has been hooked up to the Crew Input Controller.");
            else
                _currentFormation = Instantiate(DefaultFormation).GetComponent<FormationMold>();

            // This check runs after the formation setup, so a missing cursor manager still leaves
            // the formation cloned.
            if (_cursorManager == null) throw new NullpointException("No Cursor Manager has been found by the Input Controller.");
        }

        protected virtual void SubscribeToSignals() { }

        protected virtual void UnsubscribeToSignals() { }

        private void OnEnable() {
            SubscribeToSignals();
        }

        private void OnDisable() {
            UnsubscribeToSignals();
        }

        /// <summary>
        /// Refreshed every frame so the pointer handlers act on the current selection, not the one
        /// from when the press began.
        /// </summary>
        private void Update() {
            selectedAgents = Selections.GetSelected();
        }

        protected bool HaveSelection() {
            return Selections.GetSelectionCount() > 0;
        }

        /// <summary>
        ///     Scans the target of the cursor. If it is an IEO,
        ///     the Interact command is organized in each selected
        ///     actor. If that actor does not contain a
        ///     PlayerBehaviors component (which it should), it is skipped.
        /// </summary>
        protected void ProcessInteractCommands() {
            if (HaveSelection()) {
                ClearUseOnMode();

                // Use-on mode is cleared above even when the cursor is over no IEO and no command
                // is sent.
                var useOn = _cursorManager.GetCursorTarget<IEO>();

                if (useOn != null)
                    foreach (var select in selectedAgents) {
                        var player = select.Entity.behavior as Behavior.PlayerBehaviors;
                        if (player != null) player.CommandInteract(useOn);
                        else Log.Error(this, "Interract Command Failed. No Behavior Component on " + select.name);
                    }
            }
        }

        public virtual void OnMovePointerDown(PointerEventData eventData) {
            // Clicking the kill plane leaves use-on mode whether or not anything is selected.
            if (eventData.pointerCurrentRaycast.gameObject == KillPlane.current.gameObject) ClearUseOnMode();
            if (HaveSelection()) {
                _moveInProgress = true;
                if (MoveOrderClip != null && GUIAudioManager.current != null) GUIAudioManager.current.PlaySound(MoveOrderClip);
                // The formation is placed first because the facing step below reads the
                // _downClickPos this call sets.
                UpdateTargetToCursorPosition(eventData, _currentFormation.transform);
                if (UpdateFormationOrientOnClick) {
                    var groupAvg = GetSelectedAgentsAveragePosition();
                    // Flattened so the formation only turns around the vertical axis; e.g. group
                    // at (0,0,0) and click at (3,5,4) gives (3,0,4), so it faces along x=3, z=4.
                    var diff = _downClickPos - groupAvg;
                    diff.y = 0;
                    _currentFormation.transform.rotation = Quaternion.LookRotation(diff);
                    Debug.DrawLine(groupAvg, _downClickPos, Color.red, 2f);
                }

                ApplySelectedTargetsToFormation(_currentFormation);
            }
        }

        /// <summary>
        /// Hands out formation nodes in turn, wrapping round: 3 nodes and 5 agents gives nodes
        /// 0,1,2,0,1. iter also advances for an agent without a MovableAgent, so that agent's node
        /// is left unused.
        /// </summary>
        private void ApplySelectedTargetsToFormation(FormationMold formation) {
            var iter = 0;

            var formationSize = formation.FormationNodes.Count;

            // With no nodes, every agent is staged on the formation's own position.
            if (formationSize < 1) {
                Log.Warning(this, "Warning: Applying Targets to a Formation with no Nodes.");
                foreach (var select in selectedAgents) {
                    var agent = select.Entity.agent;
                    if (agent != null)
                        agent.StagePossibleMove(formation.transform.position);
                    else
                        Debug.LogWarning("Input Controller attempting to update a Target Move Position of agent: " + select.name +
                                         ", but cannot find an InfantryAIAgent component.");
                }

                return;
            }

            foreach (var select in selectedAgents) {
                var agent = select.GetComponent<MovableAgent>();
                if (agent != null) {
                    var pos = formation.FormationNodes[iter];
                    agent.StagePossibleMove(pos.position);
                }
                else {
                    Debug.LogWarning("Input Controller attempting to update a Target Move Position of agent: " + select.name +
                                     ", but cannot find an InfantryAIAgent component.");
                }

                // Wraps back to the first node after the last one.
                if (iter == formation.FormationNodes.Count - 1)
                    iter = 0;
                else
                    iter++;
            }
        }

        public void OnMovePointerUp(PointerEventData eventData) {
            // The cursor returns to its primary state on every release, even when no move was
            // started.
            _cursorManager.state = CursorManager.State.Primary;
            if (!_moveInProgress) return;
            _moveInProgress = false;

            if (HaveSelection())
                foreach (var select in selectedAgents) {
                    // Each agent's move is issued before its targeting visuals are refreshed, so
                    // the visuals can reflect the new order.
                    IssueMoveCommand(select.Entity);
                    RefreshTargetingVisuals(select);
                }
        }

        public abstract void OnMoveDrag(PointerEventData eventData);

        protected abstract void RefreshTargetingVisuals(Selectable selection);

        public abstract void IssueMoveCommand(CompoundEntity entity);

        /// <summary>
        /// Plain mean of the selected transforms. It is only reached after HaveSelection has
        /// passed.
        /// </summary>
        private Vector3 GetSelectedAgentsAveragePosition() {
            var avgPos = Vector3.zero;
            foreach (var select in selectedAgents) avgPos = avgPos + select.transform.position;

            return avgPos / selectedAgents.Length;
        }

        private void UpdateTargetToCursorPosition(PointerEventData eventData, Transform target) {
            Vector3 pointInSpace;
            // On a miss, both the target and _downClickPos keep their previous values.
            if (GetCursorPosition(eventData, out pointInSpace)) {
                target.position = pointInSpace;
                _downClickPos = pointInSpace;
            }
        }

        private bool GetCursorPosition(PointerEventData eventData, out Vector3 point) {
            RaycastHit hit;
            // The ray has no length limit and hits only MovementMask layers.
            if (Physics.Raycast(_cam.ScreenPointToRay(eventData.position), out hit, float.PositiveInfinity, MovementMask)) {
                point = hit.point;
                return true;
            }

            point = Vector3.zero;
            return false;
        }

        public void ClearUseOnMode() {
            useOnEventOwner = null;
            useOnIcon.enabled = false;
        }

        public void EngageUseOnMode(Behavior.CrewAgentBehaviors user, Sprite sprite) {
            // The user's selectable is added to the selection before the mode is stored and the
            // icon is shown.
            Selections.AddSelection(user.Entity.selectableMod, true);

            useOnEventOwner = user;
            useOnIcon.SetImage(sprite);
            useOnIcon.enabled = true;
        }
    }
}
