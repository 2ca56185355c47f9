using System;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;
using Pathfinding;

using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Inventory;

namespace RENNOTIA.Nullpoint.Modules
{
	/// <summary>
	/// Subclass of AIPath that runs its own movement loop and only moves while in the Moving state.
	/// It keeps the agent on the graph area it stood on when it was enabled.
	/// </summary>
	[RequireComponent(typeof(Seeker))]
	[RequireComponent(typeof(CharacterController))]
	public class MovableAgent : AIPath
	{
		//Dominant State determines whether the agent is in a walking or running state on default.
		#region HARDCODED CONSTANTS
		public const bool DOMINANT_WALK_RUN_STATE = true;
		#endregion
		
		#region DELEGATES
		public Action ReachedTarget;
		public Action PathFailed;
		public Action<bool> Deployed;
		public Action<bool> WalkRunChanged;
		#endregion
		

		#region PRIVATE FIELDS
		private Transform focus; //determines if agent has a focus to look at
		#endregion

		
		#region PROTECTED FIELDS
		//Visual Fields
		protected Vector3 _orientDirection;
		protected Vector3 _desiredVelocity;

		protected TargetReticleController targetVisuals;

		protected AnimationModule _animMod;

		#endregion


		#region PUBLIC FIELDS
		[Tooltip("The speed under which the agent will set itself to no speed.")]
		public float sleepVelocity = 0.4f;
		
		//The location the agent spawns at. Mainly functions as a visual aid.
		public Transform spawnLocation;
		#endregion


		#region PROPERTIES
		//variables used in detecting walkable area changes
		private Path currentPath;
		public CompoundEntity Entity { get; private set; }
		public GraphNode PreviousNode
		{
			get { return _prevNode; }
		}
		public GraphNode CurrentNode
		{
			get { return _currentNode; }
		}
		public bool MoveRequestPending { get; private set; }
		#endregion
		
		#region PRIVATE FIELDS
		private GraphNode _prevNode;
		private GraphNode _currentNode;
		private Vector3 _prevPosition;
		[NonSerialized]
		private int _legalArea; //Note: Important to make this nonserialized so an agent has to initiate a position before enabling
		private NNConstraint getNearestConstraint;
		#endregion
		#region PROTECTED FIELDS
		public enum OrientModeType { Simple, Fixed, Focus };
		[HideInInspector]
		public OrientModeType OrientMode = OrientModeType.Simple;

		/// <summary>
		/// The animator's "State" integer is this enum's value, so reordering these members changes
		/// what the animator receives.
		/// </summary>
		public enum MoveStateType { Idle, Moving, Deployed, Locked };
      protected MoveStateType _moveState;
		public MoveStateType MoveState
        {
			get { return _moveState; }
			protected set
            {
				// Duplicate sets return here, so the moving events never fire twice. Leaving
				// Moving always fires StoppedMovingEvent, even when the new state is Deployed.
				if (_moveState == value) { return; } //ignore duplicate sets

				//Event on state change
				if (_moveState == MoveStateType.Moving)
                {
					StoppedMovingEvent.Invoke();
                }
				else if (value == MoveStateType.Moving)
                {
					StartedMovingEvent.Invoke();
                }

				_moveState = value;
			}
        }
		public bool IsDeployed
        {
			get { return _moveState == MoveStateType.Deployed; }
		}
		#endregion

		#region WALK RUN
		[Tooltip("The default speed of this agent.")]
		[SerializeField]
		private float defaultSpeed = 3;
		public float DefaultSpeed
        {
			get { return defaultSpeed; }
        }

		[SerializeField]
		[Tooltip("The speed of this agent when running is suppressed.")]
		private float walkSpeed = 1.5f;

		private bool _forceWalkSpeed;
		public bool ForceWalkSpeed
        {
			get { return _forceWalkSpeed; }
			set
            {
				if (_forceWalkSpeed == value) { return; }
				_forceWalkSpeed = value;
				Speed = _forceWalkSpeed ? walkSpeed : defaultSpeed;
				if (WalkRunChanged != null)
                {
					WalkRunChanged.Invoke(_forceWalkSpeed);
                }
            }
        }
		#endregion


		#region TURN IN PLACE
		public bool TurnInPlaceMode = false;
		public float TurnInPlaceAngle = 90;
		public float TurnInPlaceCompleteAngle = 20;
		#endregion
		private bool turningInPlace = false;


		#region Turning Disable
		protected bool _isTurningDisabled = false;
		protected float _prevTurningSpeed;
		#endregion


		#region FUNCTIONS
		protected override void Awake()
		{
			base.Awake();
			Speed = defaultSpeed;
			Entity = GetComponent<CompoundEntity>();
			_animMod = GetComponent<AnimationModule>();

			// A move target is created only when none is assigned and placed on the agent, so the
			// agent does not start out heading somewhere. targetVisuals is set only here, so an
			// agent with an assigned target has no reticle and the visual calls do nothing.
			if (target == null)
			{
				var newTarget = Instantiate(Resources.Load("AgentMoveTarget")) as GameObject;
				newTarget.name = name + " MoveTarget";
				target = newTarget.transform;
				target.position = transform.position;
				targetVisuals = target.GetComponent<TargetReticleController>();
				if (targetVisuals != null)
				{
					targetVisuals.InitializeDeployGUI(Entity);
				}
			}
			
		}

		protected override void Start()
		{
			MoveRequestPending = false;
			base.Start();
		}

		//Called by agent action or other classes attempting to update agent state
		public void EnterDeploy()
		{
			MoveState = MoveStateType.Deployed;
			if (Deployed != null)
			{
				Deployed(true); //Notify a deployment event
			}
		}

		public void ExitDeploy()
		{
			MoveState = MoveStateType.Idle;
			if (Deployed != null)
			{
				Deployed(false); //Notify a deployment event
			}
		}

		public void DisableTurning()
		{
			if (!_isTurningDisabled)
			{
				// The guard keeps a second call from overwriting the saved speed with 0.
				_prevTurningSpeed = turningSpeed;
				turningSpeed = 0;
				_isTurningDisabled = true;
			}
		}

		public void EnableTurning()
		{
			if (_isTurningDisabled)
			{
				turningSpeed = _prevTurningSpeed;
				_isTurningDisabled = false;
			}
		}

		private void GetNode()
		{
			var nnInfo = AstarPath.active.GetNearest(transform.position);
			_currentNode = nnInfo.node;
		}

		#region CORE PATHFINDING FUNCS
		public Vector3 GetNearestPointOnGraph()
		{
			var nnInfo = AstarPath.active.GetNearest(GetFeetPosition(), getNearestConstraint);
			return nnInfo.clampedPosition;
		}

		public Vector3 GetNearestPointOnGraph(Transform t)
		{
			var nnInfo = AstarPath.active.GetNearest(t.position, getNearestConstraint);
			return nnInfo.clampedPosition;
		}

		public Vector3 GetNearestPointOnGraph(Vector3 pos)
		{
			var nnInfo = AstarPath.active.GetNearest(pos, getNearestConstraint);
			return nnInfo.clampedPosition;
		}

		public Vector3 GetPositionFromTargetAtRange(Transform target ,float range)
		{
			// Agent at (10,0,0), target at (0,0,0), range 3 gives (3,0,0). If the agent stands on
			// the target, the direction normalizes to zero and the result is the target's
			// position.
			var toTarget = Vector3.Normalize(GetFeetPosition() - target.position);
			return target.position + toTarget * range;
		}

		#endregion

		#region CALLBACKS

		public override void OnPathComplete(Path p)
		{
			//We got a response, so if this path is actionable, we have releaase its pending flag.
			MoveRequestPending = false;

			base.OnPathComplete(p);
			currentPath = p;
			
			if (p.error)
			{
				ActionDebugger.LogError(Entity.behavior, this, "'{0}' [{1}] pathfinding resulted in an error: '{2}'", Entity.RichTextName, Entity.behavior.LogState(), p.errorLog);
				if (PathFailed != null)
				{
					PathFailed.Invoke();
				}
			}
		}

		public override void OnTargetReached()
		{
			ClearTargetVisuals();

			if (ReachedTarget != null)
			{
				ReachedTarget.Invoke();
			}
		}

		#endregion
		
		#region AGENT
		
		public override Vector3 GetFeetPosition()
		{
			return tr.position;
		}

		//We rewrote the Update code
		private void UpdateVelocityAndMove()
		{
			
			_desiredVelocity = Vector3.zero;
			var velocity = CalculateAgentVelocity(GetFeetPosition());

			// Height is left to the controller, so only horizontal speed is tested against
			// sleepVelocity.
			velocity.y = 0;

			//If an agent is moving a very small amount, we want to stop it completely.
			if (velocity.sqrMagnitude <= sleepVelocity * sleepVelocity)
			{
				// Compared squared to avoid a square root. With 0.4, any speed up to 0.4 (squared
				// 0.16) becomes zero.
				velocity = Vector3.zero;
			}
			
			// With root motion, nothing is moved here; the velocity only reaches the animator
			// through _desiredVelocity.
			if (_animMod.AgentAnimator.applyRootMotion)
			{
				//Root motion animation controls movement.
				//Apply velocity will be used to override the animator local/global velocity.
				_desiredVelocity = velocity;
			}
			else
			{
				//If now root motion, then we allow the engine to move agent, and then we can query the raw velocity
				//from the RVO controller or CharacterController.
				if (rvoController != null)
				{
					//Move using the accumulated local/global displacement.
					rvoController.Move(velocity);
					_desiredVelocity = rvoController.velocity;
				}
				else if (controller != null)
				{
					controller.SimpleMove(velocity);
					_desiredVelocity = controller.velocity;
				}
			}
		}

		//Potential Hook for future complexity. This currently just mimics the base code.
		//Override for using two different speeds.
		protected Vector3 CalculateAgentVelocity(Vector3 currentPosition)
		{
			if (path == null || path.vectorPath == null || path.vectorPath.Count == 0)
			{
				return Vector3.zero;
			}

			var vPath = path.vectorPath;

			if (vPath.Count == 1)
			{
				// A one-point path gets the current position inserted so there is a segment to
				// follow. This changes the path's own vectorPath list.
				vPath.Insert(0, currentPosition);
			}

			if (currentWaypointIndex >= vPath.Count)
			{
				currentWaypointIndex = vPath.Count - 1;
			}

			// The index is at least 1 because the segment is read from index - 1 to index.
			if (currentWaypointIndex <= 1) currentWaypointIndex = 1;
			// Skips every waypoint closer than pickNextWaypointDist on the XZ plane, but never
			// moves past the last waypoint.
			while (true)
			{
				if (currentWaypointIndex < vPath.Count - 1)
				{
					//There is a "next path segment"
					var d = XZSqrMagnitude(vPath[currentWaypointIndex], currentPosition);
					if (d < pickNextWaypointDist * pickNextWaypointDist)
					{
						lastFoundWaypointPosition = currentPosition;
						lastFoundWaypointTime = Time.time;
						currentWaypointIndex++;
					}
					else {
						break;
					}
				}
				else {
					break;
				}
			}

			var dir = vPath[currentWaypointIndex] - vPath[currentWaypointIndex - 1];
			//This is probably the beginning of a solution to us needing to force the agent to focus on his target.
			//if we force his orientation before moving forward, we may get better results.
			var targetPoint = CalculateTargetPoint(currentPosition, vPath[currentWaypointIndex - 1],
				vPath[currentWaypointIndex]);

			dir = targetPoint - currentPosition;
			dir.y = 0;
			float remainingDistance = dir.magnitude;

			// With slowdownDistance 2 and 0.5 remaining, speed is scaled by 0.25. Beyond 2 units
			// the factor stays at 1.
			float slowdown = Mathf.Clamp01(remainingDistance / slowdownDistance);
			
			targetDirection = dir;
			this.targetPoint = targetPoint;

            //When Final Endpoint is Reached
            if (currentWaypointIndex == vPath.Count - 1 && remainingDistance <= endReachedDistance )
            {
								
				//When we reach our first endpoint
				if (!targetReached)
                {
					// Set before the callback, so ReachedTarget fires only while targetReached was
					// false. Later frames at the end just return zero.
					targetReached = true;
					OnTargetReached(); //ensures the event system behaves
					
				}
				return Vector3.zero;
			}

			#region NON-SLOW, NON-SLIDE CODE

			//Another part of the cohesive orientation solution. Costume agents don't use the fwd thing
			//so may have an issue here, but the force override is for the standard agents in game which always
			//look at their target position when they move.
			Vector3 agentDir;
			//The Update loop takes the dir variable for setting orientations
			//We don't want to do that at this point so we are checking the Orient state here.
			if (OrientMode == OrientModeType.Simple)
			{
				// In Simple mode the agent moves along its facing, and the dot product slows it
				// while it turns, down to minMoveScale. Other modes move straight at the target
				// point at full speed whatever the facing.
				agentDir = tr.forward;
			}
			else
			{
				agentDir = Vector3.Normalize(targetPoint - tr.position);
			}

			float dot = Vector3.Dot(dir.normalized, agentDir); //dir.normalized is the direction of the target segment
			float speed;
			if (OrientMode == OrientModeType.Simple)
			{
				speed = Speed * Mathf.Max(dot, minMoveScale) * slowdown;
			}
			else
			{
				speed = Speed * slowdown;
			}

			// The cap lets a frame cover at most half the remaining distance. With 0.1 remaining
			// and deltaTime 0.02, the cap is 2.5, which moves 0.05.
			if (Time.deltaTime > 0)
			{
				//Do not allow movement to entirely exceed this frame
				speed = Mathf.Clamp(speed, 0, (remainingDistance / (Time.deltaTime * 2)));
			}

			// Turning starts at TurnInPlaceAngle (90) or more and ends at TurnInPlaceCompleteAngle
			// (20) or less. Between the two the previous state holds, which keeps it from
			// flickering.
			if (TurnInPlaceMode)
			{
				if (!turningInPlace && Vector3.Angle(transform.forward, dir) >= TurnInPlaceAngle)
				{
					turningInPlace = true;
				}
				if (turningInPlace && Vector3.Angle(transform.forward, dir) <= TurnInPlaceCompleteAngle)
				{
					turningInPlace = false;
				}
				if (turningInPlace)
				{
					speed = 0;
				}
			}

			return agentDir * speed;
			#endregion
			
		}

		#endregion

		#region SEEKER 

		protected override void OnEnable()
		{

			base.OnEnable();
			// Needs an active, scanned graph; a null node here throws on .Area. The constraint
			// limits GetNearestPointOnGraph to walkable nodes in the same area.
			GetNode();
			_prevNode = _currentNode;
			_legalArea = (int)_currentNode.Area;

			getNearestConstraint = new NNConstraint();
			getNearestConstraint.walkable = true;
			getNearestConstraint.constrainArea = true;
			getNearestConstraint.area = _legalArea;
			
		}

		#endregion

		#region CORE LOOPS

		public override void Update()
		{
			_prevNode = _currentNode;
			// Only Moving drives movement. Deployed keeps its last velocity for the animator, and
			// every other state zeroes it.
			if (canMove && MoveState == MoveStateType.Moving)
			{
				UpdateVelocityAndMove();
			}
			else if (MoveState != MoveStateType.Deployed)
			{
				_desiredVelocity = Vector3.zero;
			}

			UpdateAnimations();
		}

		void LateUpdate()
		{
			GetNode();
			// Stepping onto a node of another area restores last frame's position. Orientation is
			// applied after this correction.
			if (_currentNode.Area != _legalArea)
			{
				transform.position =  _prevPosition;
				//Attempt to get again
				GetNode();
			}
			UpdateOrientation();
			
			_prevPosition = transform.position;
		}

		#endregion

		#region ORIENTATIONS

		//Calling this secures an orientation towards a target. 
		protected void UpdateOrientation()
		{
			if (OrientMode == OrientModeType.Simple)
			{
				if (MoveState == MoveStateType.Moving)
				{
					RotateTowards(targetDirection);
				}
			}
			else if (OrientMode == OrientModeType.Fixed)
			{
				RotateTowards(_orientDirection);
			}
			else if (OrientMode == OrientModeType.Focus)
			{
				if (focus != null)
				{
					var d = focus.position - transform.position;
					d = Vector3.Normalize(d);
					RotateTowards(d);
				}
				else
				{
					// Focus(...) does not set OrientMode itself. If Focus mode is set without a
					// focus, this logs and falls back to Simple.
					ActionDebugger.LogError(Entity.behavior, this, string.Format("Agent '{0}' attempting to look at a Focus Target, but has no Focus Transform set.", name));
					OrientMode = OrientModeType.Simple;
				}
			}
		}

		#endregion
		
		#region Animations
		protected virtual void UpdateAnimations()
		{
			var relativeVelocity = tr.InverseTransformDirection(_desiredVelocity);
			relativeVelocity.y = 0;
			// Update forward parameter
			_animMod.SetTargetVelocity(relativeVelocity.magnitude);

			// Update State
			_animMod.AgentAnimator.SetInteger("State", (int) MoveState);
		}
		#endregion

		#region MOVEMENT FUNCTIONS
		public void SetTargetOrientation(Vector3 targetDirection)
		{
			_orientDirection = targetDirection;
		}

		public void LoseFocus()
		{
			focus = null;
			OrientMode = OrientModeType.Simple;
		}

		public void Focus(Transform t)
		{
			focus = t;
		}

		public void Focus(VisibleEntity e)
		{
			focus = e.TargetingPosition;
		}

		public void StartNewMove()
		{
			//Possibly bad code
			if (ActionDebugger.IsTracked(Entity.behavior))
			{
				Debug.DrawLine(transform.position, target.position, Color.magenta, 2f);
			}

			// Set before SearchPath; OnPathComplete clears it. Any Focus or Fixed orientation is
			// dropped back to Simple.
			MoveRequestPending = true;
			SearchPath();
			OrientMode = OrientModeType.Simple;
			MoveState = MoveStateType.Moving;
		}

		public void StartNewMove(Vector3 TargetPosition)
		{
			StagePossibleMove(TargetPosition);
			StartNewMove();
		}

		/// <summary>
		/// _orientDirection is only read while OrientMode is Fixed, and this sets Simple.
		/// </summary>
		public void StartNewMove(Vector3 TargetDirection, bool DeployAfterMove)
		{
			ActionDebugger.LogTrace(Entity.behavior, this, "'{0}' Starting a new move with the possibility of deployment.", name);
			MoveRequestPending = true;
			SearchPath();
			OrientMode = OrientModeType.Simple;
			_orientDirection = TargetDirection;
			MoveState = MoveStateType.Moving;
		}

		#endregion
		#region VISUALS

		public bool VisualsActivated()
        {
			if (targetVisuals != null)
			{
				return targetVisuals.IsActivated();
			}

			return false;
        }

		//Activates the visual reticle and the directional visual
		public void ActivateTargetVisuals(bool directionVisual, bool replayParticles)
		{
			if (targetVisuals != null)
			{
				targetVisuals.ActivateVisuals(directionVisual, replayParticles);
			}
		}

		public void ClearTargetVisuals()
		{
			if (targetVisuals != null)
			{
				targetVisuals.CleanUp();
			}
		}

		#endregion

		public void IdleMoveState()
		{
				MoveState = MoveStateType.Idle;
		}

		public void StagePossibleMove(Vector3 NewPosition)
		{
			target.position = NewPosition;
		}

		public void CancelAStarMove()
		{
			ClearTargetVisuals();

			// Locked survives a cancel, so a killed agent stays locked.
			if (MoveState != MoveStateType.Locked)
			{
				MoveState = MoveStateType.Idle;
			}
		}

		public virtual void Kill()
		{
			CancelAStarMove();
			canMove = false;
			MoveState = MoveStateType.Locked;
			OrientMode = OrientModeType.Simple;
			//turn off target
			target.gameObject.SetActive(false);
		}

		public bool WithinAngle(Vector3 TargetDir, float AccuracyTolerance)
		{
			// AccuracyTolerance is the full cone width: 30 accepts up to 15 degrees off.
			// Quaternion.Angle compares full rotations, so pitch and roll count too.
			var q = Quaternion.FromToRotation(Vector3.forward, TargetDir);
			float angle = Quaternion.Angle(transform.rotation, q);
			if (Mathf.Abs(angle) <= AccuracyTolerance / 2f)
			{
				return true;
			}
			return false;
		}

		public bool WithinAngle(Transform Target, float AccuracyTolerance)
		{
			if (Target == null)
			{
				return false;
			}
			var targetPos = Target.position;
			// Flattened to the agent's height so a vertical offset does not count against the
			// angle.
			targetPos.y = transform.position.y;
			var targetDir = targetPos - transform.position;
			return WithinAngle(targetDir, AccuracyTolerance);
		}

		public void AdjustMaxSpeed(float amount)
		{
			// Both values shift by the same amount, so turning ForceWalkSpeed off later restores
			// the adjusted speed.
			defaultSpeed += amount;
			Speed += amount;
		}
		
		public CommandAction GetSetC4ChargeAction(CrewAgentBehaviors crew, InventorySlot slot)
        {
			return IsDeployed ? new DeployedSetC4ChargeAction(crew, slot) : new SetC4ChargeAction(crew, slot);
		}

		public CommandAction GetReloadCommandAction(CrewAgentBehaviors crew, InventorySlot slot = null)
		{
			// An agent still Deployed but already exiting deploy gets the plain action. The same
			// rule holds for medkit and sedative below.
			if (IsDeployed && crew.isExitingDeployMode)
            {
				return new ReloadAction(crew, slot);
            }

			return IsDeployed ? new DeployedReloadAction(crew, slot) : new ReloadAction(crew, slot);
		}

		public CommandAction GetApplyMedkitCommandAction(CrewAgentBehaviors crew, InventorySlot medkitSlot, HealthModule target)
        {

			if (IsDeployed && crew.isExitingDeployMode)
            {
				return new ApplyMedkitAction(crew, medkitSlot, target);
            }

			return IsDeployed ? new DeployedApplyMedkitAction(crew, medkitSlot, target) : new ApplyMedkitAction(crew, medkitSlot, target);
		}

		public CommandAction GetApplySedativeCommandAction(CrewAgentBehaviors crew, InventorySlot sedativeSlot, SanityModule target)
        {
			if (IsDeployed && crew.isExitingDeployMode)
            {
				return new ApplySedativeAction(crew, sedativeSlot, target);
            }
			return IsDeployed ? new DeployedApplySedativeAction(crew, sedativeSlot, target) : new ApplySedativeAction(crew, sedativeSlot, target);
        }

        #endregion


        #region Drawing Gizmos
        #region GISMOS
        private void OnDrawGizmos()
		{
			if (currentPath == null) return;

			for (int i = 0; i < currentPath.vectorPath.Count; i++)
			{
				Gizmos.color = Color.cyan;
				Vector3 p = currentPath.vectorPath[i];
				Gizmos.DrawWireSphere(p, 0.2f);
				Gizmos.color = Color.blue;
				if (i < currentPath.vectorPath.Count - 1)
				{
					Gizmos.DrawLine(p, currentPath.vectorPath[i + 1]);
			
				}


			}
		}
		#endregion
		#endregion

        #region EVENTS

		[Header("Events")]
		public UnityEvent StartedMovingEvent;
		public UnityEvent StoppedMovingEvent;
		#endregion
	}
}
