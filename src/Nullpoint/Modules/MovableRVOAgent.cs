using UnityEngine;
using System.Collections.Generic;
using Pathfinding;
using Pathfinding.RVO;
using System;
using RENNOTIA.Nullpoint.Data;

namespace RENNOTIA.Nullpoint.Modules
{
	/// <summary>
	/// Follows a path by feeding velocities to an RVOController for local avoidance, and repaths on
	/// a timer.
	/// </summary>
	[RequireComponent(typeof(RVOController))]
	[RequireComponent(typeof(Seeker))]
	//This code replicates some of the functionality in Pathfinding.RVO.RVOExampleAgent
	//And this is why hot-swapping in dependant code is so dangerous. 
	//RVO Example currently not included in scripts but is here: application Data path + "/AstarPathfindingProject/Editor Resources/RVO-Examples.unitypackage"
	public class MovableRVOAgent : BaseModule<CompoundEntity>
	{
        //Delegates
        public Action PathFailed;
		public Action TargetReached;

		/** Determines how often it will search for new paths.
         * If you have fast moving targets or AIs, you might want to set it to a lower value */
		public float repathRate = 1f;
		protected float nextRepath;

		/** Determines within what range it will switch to target node.
		 * \note RVOController's EndReachedDistance is also a major factor here */
		public float endReachedDistance = 0.2f;

		public float distanceFromTarget {get; private set; }
		private bool targetReached = false;

		/** Temporary pathfinding result */
		private Vector3 target;
		
		bool canSearchAgain = true;

		//RVO Variables
		public float moveNextDist = 1;

		private RVOController controller;
		private Path path;
		private List<Vector3> vectorPath;
		int wp;


		private Seeker seeker;
		private MeshRenderer[] rends;

		protected override void Awake()
		{
			seeker = GetComponent<Seeker>();
			controller = GetComponent<RVOController>();
		}

		void Start()
		{
		}

		protected virtual void OnTargetReached()
		{
			targetReached = true;
			if (TargetReached != null)
			{
				TargetReached();
			}
		}

		//This is how the mover is told where next to move.
		public void SetTarget(Vector3 target)
		{
			targetReached = false;
			this.target = target;
			RecalculatePath();
		}

		public void RecalculatePath()
		{
			canSearchAgain = false;
			// The interval is 0.5 to 1.5 times repathRate, so agents do not all repath on the same
			// frame. canSearchAgain stays false until the result arrives, so requests never
			// overlap.
			nextRepath = Time.time + repathRate * (UnityEngine.Random.value + 0.5f);
			seeker.StartPath(transform.position, target, OnPathComplete);
		}

		public void OnPathComplete(Path _p)
		{
			// Cast the path to the type we are expecting
			// We know it is of this type because that was the seeker's StartPath's
			// argument;
			ABPath p = _p as ABPath;

			canSearchAgain = true;

			// We got our path back
			if (path != null)
			{
				// The old path is released before the new one is claimed. The claim is made even
				// for a failed path.
				path.Release(this);
			}
			path = p;
			// Mark the path as claimed by this script. It is good if we at least tell
			// the pathfinding system this, however the path will not be recycled if we don't.
			// Paths are however also reference counted, so if someone else has claimed the path it
			// will not be recycled until both have released the path.
			// Usually the agents do not share paths, but the interface is designed to handle cases
			// where they do
			p.Claim(this);
			if (p.error)
			{
				// With no vectorPath, Update sends zero velocity until a later path succeeds.
				vectorPath = null;
				wp = 0;

				if (PathFailed != null)
				{
					PathFailed();
				}

				return;
			}

			// Reset the waypoint counter


			var pos = path.originalStartPoint;
			var centerPos = transform.position;
			//Create a position vector that simulates the position of the controller, but on the height of the target start path position
			pos.y = centerPos.y;
			//The desired magnitude is the distance between the characte position and the target point
			var desiredMagnitude = (centerPos - pos).magnitude;
			
			wp = 0;

			vectorPath = path.vectorPath;
			Vector3 waypoint;
			// Skips waypoints near where the agent stands now, so it does not walk back to ones it
			// passed while the path was computed. wp never passes the last index.
			for (float t = 0; t <= desiredMagnitude; t += moveNextDist * 0.6f)
			{
				wp--;
				var position = Vector3.MoveTowards(pos, centerPos, t);//position is linear interpolation along the vector between t and d
				do
				{
					wp++;
					waypoint = vectorPath[wp];
					waypoint.y = position.y;

				} while ((position - waypoint).sqrMagnitude < moveNextDist * moveNextDist && wp != vectorPath.Count - 1);

			}
		}

		

		public void Update()
		{
			if (Time.time >= nextRepath && canSearchAgain)
			{
				RecalculatePath();
			}

			Vector3 dir = Vector3.zero;
			var pos = transform.position;    
			if (vectorPath != null && vectorPath.Count != 0)
			{
				var waypoint = vectorPath[wp];
				//Create a position vector that simulates the position of the controller, but on the height of the target
				//path position
				waypoint.y = pos.y;


				//Lets make sure they are headed in the right direction.
				var towardMyGoal = waypoint;
				// Looks ahead each frame to the first waypoint at least moveNextDist away, or the
				// last one.
				while ((pos - towardMyGoal).sqrMagnitude < moveNextDist * moveNextDist && wp != vectorPath.Count - 1)
				{
					wp++;
					towardMyGoal = vectorPath[wp];
					towardMyGoal.y = pos.y;
				}


				// Set the velocity of the character. This will later be read by the RVOController in the LateUpdate call.
				
				dir = (towardMyGoal - pos);

				float magn = dir.magnitude;
				if (magn > 0)
				{
					// Speed is capped by maxSpeed and shrinks near the waypoint: 0.5 away with
					// maxSpeed 3 gives 0.5.
					float velocityMagn = Mathf.Min(magn, controller.maxSpeed);
					dir *= velocityMagn / magn;
				}
				
				
			}
			distanceFromTarget = Vector3.Distance(controller.position, target);
			controller.Move(dir);

			// Fires once per target; SetTarget clears the flag.
			if (!targetReached && distanceFromTarget <= endReachedDistance)
			{
				OnTargetReached();
			}
		}
	}
}
