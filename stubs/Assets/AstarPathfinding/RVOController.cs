// Stand-in for A* Pathfinding's RVOController: local avoidance left out, the wanted velocity is passed through.
using UnityEngine;

namespace Pathfinding.RVO
{
	/// <summary>
	/// Moves its object by the velocity given to Move, capped at maxSpeed, for the current frame.
	/// </summary>
	public class RVOController : MonoBehaviour
	{
		public float maxSpeed = 2;

		public Vector3 velocity { get; private set; }

		public Vector3 position
		{
			get { return transform.position; }
		}

		public void Move(Vector3 vel)
		{
			if (vel.magnitude > maxSpeed)
			{
				vel = vel.normalized * maxSpeed;
			}
			velocity = vel;
			transform.position += vel * Time.deltaTime;
		}
	}
}
