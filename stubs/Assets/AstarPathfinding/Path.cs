// Stand-in for A* Pathfinding's Path and ABPath: a path request, its state and its result (vectorPath).
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	public delegate void OnPathDelegate(Path p);

	public enum PathState
	{
		Created,
		PathQueue,
		Processing,
		Returned
	}

	public enum PathCompleteState
	{
		NotCalculated,
		Error,
		Complete
	}

	/// <summary>
	/// A path request. AstarPath searches it and returns it: the state becomes Returned and callback
	/// is called. A failed search leaves vectorPath empty, error set and the reason in errorLog.
	/// </summary>
	public class Path
	{
		public Vector3 originalStartPoint;
		public Vector3 originalEndPoint;
		public List<Vector3> vectorPath = new List<Vector3>();
		public OnPathDelegate callback;
		public string errorLog = "";

		internal PathState state = PathState.Created;

		public PathCompleteState CompleteState { get; private set; }

		public bool error
		{
			get { return CompleteState == PathCompleteState.Error; }
		}

		public PathState GetState()
		{
			return state;
		}

		/// <summary>
		/// Paths are not pooled here, so claiming and releasing one changes nothing.
		/// </summary>
		public void Claim(object o)
		{
		}

		public void Release(object o)
		{
		}

		/// <summary>
		/// Length of vectorPath, summed segment by segment.
		/// </summary>
		public float GetTotalLength()
		{
			float length = 0;
			for (int i = 1; i < vectorPath.Count; i++)
			{
				length += Vector3.Distance(vectorPath[i - 1], vectorPath[i]);
			}
			return length;
		}

		internal void Fail(string message)
		{
			errorLog = message;
			CompleteState = PathCompleteState.Error;
		}

		internal void Succeed(List<Vector3> points)
		{
			vectorPath = points;
			CompleteState = PathCompleteState.Complete;
		}

		internal void Return()
		{
			state = PathState.Returned;
			if (callback != null)
			{
				callback(this);
			}
		}
	}

	/// <summary>
	/// A path from one point to another.
	/// </summary>
	public class ABPath : Path
	{
		public static ABPath Construct(Vector3 start, Vector3 end, OnPathDelegate callback)
		{
			return new ABPath { originalStartPoint = start, originalEndPoint = end, callback = callback };
		}
	}
}
