// Stand-in for A* Pathfinding's AIPath: an agent that follows paths from its Seeker to its target.
using Pathfinding.RVO;
using UnityEngine;

namespace Pathfinding
{
	/// <summary>
	/// SearchPath asks the Seeker for a path from the feet to target; OnPathComplete takes the result.
	/// The steering helpers (CalculateTargetPoint, XZSqrMagnitude, RotateTowards) and the fields are
	/// for the subclass that moves the agent.
	/// </summary>
	public class AIPath : MonoBehaviour
	{
		public Transform target;
		public float Speed = 3;
		public float turningSpeed = 5;
		public float endReachedDistance = 0.2f;
		public float slowdownDistance = 0.6f;
		public float pickNextWaypointDist = 2;
		public float forwardLook = 1;
		public float minMoveScale = 0.05f;
		public bool canMove = true;

		protected Transform tr;
		protected Seeker seeker;
		protected CharacterController controller;
		protected RVOController rvoController;
		protected Path path;
		protected int currentWaypointIndex;
		protected bool targetReached;
		protected Vector3 targetDirection;
		protected Vector3 targetPoint;
		protected Vector3 lastFoundWaypointPosition;
		protected float lastFoundWaypointTime = -9999;

		protected virtual void Awake()
		{
			tr = transform;
			seeker = GetComponent<Seeker>();
			controller = GetComponent<CharacterController>();
			rvoController = GetComponent<RVOController>();
		}

		/// <summary>
		/// Nothing to prepare: paths are requested by SearchPath.
		/// </summary>
		protected virtual void Start()
		{
		}

		protected virtual void OnEnable()
		{
			lastFoundWaypointPosition = GetFeetPosition();
			lastFoundWaypointTime = Time.time;
		}

		public virtual void SearchPath()
		{
			seeker.StartPath(GetFeetPosition(), target.position, OnPathComplete);
		}

		/// <summary>
		/// Takes p as the path to follow, from its first segment.
		/// </summary>
		public virtual void OnPathComplete(Path p)
		{
			p.Claim(this);
			if (path != null)
			{
				path.Release(this);
			}
			path = p;
			currentWaypointIndex = 0;
			targetReached = false;
		}

		public virtual void OnTargetReached()
		{
		}

		public virtual Vector3 GetFeetPosition()
		{
			return tr.position;
		}

		/// <summary>
		/// Nothing here: the game's agents (MovableAgent) override Update with their own movement.
		/// </summary>
		public virtual void Update()
		{
		}

		/// <summary>
		/// The point forwardLook ahead on segment a-b of the point there closest to p, at p's height.
		/// </summary>
		protected Vector3 CalculateTargetPoint(Vector3 p, Vector3 a, Vector3 b)
		{
			a.y = p.y;
			b.y = p.y;
			float length = (b - a).magnitude;
			if (length == 0)
			{
				return a;
			}
			float closest = Mathf.Clamp01(Vector3.Dot(p - a, b - a) / (length * length));
			Vector3 point = (b - a) * closest + a;
			float lookAhead = Mathf.Clamp(forwardLook - (point - p).magnitude, 0, forwardLook);
			return (b - a) * Mathf.Clamp01(closest + lookAhead / length) + a;
		}

		protected float XZSqrMagnitude(Vector3 a, Vector3 b)
		{
			float dx = b.x - a.x;
			float dz = b.z - a.z;
			return dx * dx + dz * dz;
		}

		/// <summary>
		/// Turns about the vertical axis toward dir, by turningSpeed of the remaining angle per second.
		/// </summary>
		protected virtual void RotateTowards(Vector3 dir)
		{
			if (dir.x == 0 && dir.z == 0)
			{
				return;
			}
			float yaw = tr.eulerAngles.y;
			float wanted = System.MathF.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;
			float delta = ((wanted - yaw) % 360 + 540) % 360 - 180;
			tr.rotation = Quaternion.Euler(0, yaw + delta * Mathf.Clamp01(turningSpeed * Time.deltaTime), 0);
		}
	}
}
