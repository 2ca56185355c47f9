// Stand-in for A* Pathfinding's Seeker: the component that requests paths for its object.
using UnityEngine;

namespace Pathfinding
{
	/// <summary>
	/// Requests paths from the scene's AstarPath; the callback is called when the path returns.
	/// </summary>
	public class Seeker : MonoBehaviour
	{
		public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
		{
			ABPath p = ABPath.Construct(start, end, callback);
			AstarPath.StartPath(p);
			return p;
		}
	}
}
