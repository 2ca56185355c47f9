// Stand-in for Unity's Rigidbody, ForceMode, Joint and CharacterJoint: body state; velocity moves the body each physics step.
namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5,
	}

	/// <summary>
	/// A body's state. Forces change velocity by Unity's rules for each ForceMode; each physics step moves a
	/// non-kinematic body by its velocity. Gravity and collisions are not simulated.
	/// </summary>
	public class Rigidbody : Component
	{
		public Rigidbody()
		{
			Physics.Bodies.Add(this);
		}

		private Vector3 m_Velocity;
		public Vector3 velocity { get => m_Velocity; set => m_Velocity = value; }
		private float m_Mass = 1f;
		public float mass { get => m_Mass; set => m_Mass = value; }
		private bool m_IsKinematic;
		public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
		private bool m_UseGravity = true;
		public bool useGravity { get => m_UseGravity; set => m_UseGravity = value; }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			switch (mode)
			{
				case ForceMode.Force: velocity += force / mass * Time.deltaTime; break;
				case ForceMode.Acceleration: velocity += force * Time.deltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				case ForceMode.VelocityChange: velocity += force; break;
			}
		}

		/// <summary>
		/// Force away from explosionPosition (lowered by upwardsModifier), fading linearly to nothing at explosionRadius
		/// (no fading with a radius of 0); a body beyond the radius gets nothing.
		/// </summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			Vector3 position = transform.position;
			Vector3 offset = position - (explosionPosition - Vector3.up * upwardsModifier);
			float distance = Vector3.Distance(position, explosionPosition);
			if (explosionRadius > 0f && distance > explosionRadius) return;
			float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
			AddForce(offset.normalized * explosionForce * falloff, mode);
		}
	}

	public class Joint : Component
	{
		private Rigidbody m_ConnectedBody;
		public Rigidbody connectedBody { get => m_ConnectedBody; set => m_ConnectedBody = value; }
	}

	public class CharacterJoint : Joint
	{
	}
}
