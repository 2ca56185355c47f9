// Stand-in for Unity's Collider, BoxCollider, SphereCollider, CapsuleCollider and CharacterController: shapes seen as world bounds.
using System;

namespace UnityEngine
{
	/// <summary>A collider; the physics stand-in sees only its world-space bounding box.</summary>
	public class Collider : Component
	{
		private static int _nextId;

		/// <summary>Creation order, a stable key for pairs of colliders.</summary>
		internal readonly int Id = ++_nextId;

		public Collider()
		{
			Physics.Colliders.Add(this);
		}

		private bool m_Enabled = true;
		public bool enabled { get => m_Enabled; set => m_Enabled = value; }
		private bool m_IsTrigger;
		public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }

		/// <summary>The rigidbody on this object or the nearest parent, if any.</summary>
		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

		/// <summary>World-space bounds; a plain collider without a shape is a point at its position.</summary>
		public virtual Bounds bounds => LocalBoxToWorld(Vector3.zero, Vector3.zero);

		public Vector3 ClosestPointOnBounds(Vector3 position) => bounds.ClosestPoint(position);

		/// <summary>Bounds in world space of a local box (center, size) moved by the transform.</summary>
		internal Bounds LocalBoxToWorld(Vector3 center, Vector3 size)
		{
			Transform t = transform;
			Vector3 half = size * 0.5f;
			Bounds result = new Bounds(t.TransformPoint(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
				result.Encapsulate(t.TransformPoint(center + corner));
			}
			return result;
		}

		/// <summary>Bounds of a capsule along axis (0 = X, 1 = Y, 2 = Z) with Unity's scaling of radius and height.</summary>
		internal Bounds CapsuleBounds(Vector3 center, float radius, float height, int axis)
		{
			Vector3 scale = transform.lossyScale;
			float s0 = Math.Abs(scale[(axis + 1) % 3]), s1 = Math.Abs(scale[(axis + 2) % 3]);
			float r = radius * Math.Max(s0, s1);
			float h = Math.Max(height * Math.Abs(scale[axis]), 2f * r);
			Vector3 along = Vector3.zero;
			along[axis] = 1f;
			Vector3 c = transform.TransformPoint(center);
			Vector3 tip = transform.TransformDirection(along) * (h * 0.5f - r);
			Bounds b = new Bounds(c + tip, Vector3.one * 2f * r);
			b.Encapsulate(new Bounds(c - tip, Vector3.one * 2f * r));
			return b;
		}
	}

	public class BoxCollider : Collider
	{
		private Vector3 m_Center;
		public Vector3 center { get => m_Center; set => m_Center = value; }
		private Vector3 m_Size = Vector3.one;
		public Vector3 size { get => m_Size; set => m_Size = value; }

		public override Bounds bounds => LocalBoxToWorld(center, size);
	}

	public class SphereCollider : Collider
	{
		private Vector3 m_Center;
		public Vector3 center { get => m_Center; set => m_Center = value; }
		private float m_Radius = 0.5f;
		public float radius { get => m_Radius; set => m_Radius = value; }

		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
				return new Bounds(transform.TransformPoint(center), Vector3.one * 2f * r);
			}
		}
	}

	public class CapsuleCollider : Collider
	{
		private Vector3 m_Center;
		public Vector3 center { get => m_Center; set => m_Center = value; }
		private float m_Radius = 0.5f;
		public float radius { get => m_Radius; set => m_Radius = value; }
		private float m_Height = 2f;
		public float height { get => m_Height; set => m_Height = value; }

		/// <summary>The capsule's axis: 0 = X, 1 = Y, 2 = Z.</summary>
		private int m_Direction = 1;
		public int direction { get => m_Direction; set => m_Direction = value; }

		public override Bounds bounds => CapsuleBounds(center, radius, height, direction);
	}

	/// <summary>
	/// A Y-axis capsule moved by Move/SimpleMove. Moves are not blocked by other colliders and SimpleMove adds no gravity;
	/// velocity is the last move's displacement over that frame's time.
	/// </summary>
	public class CharacterController : Collider
	{
		private Vector3 m_Center;
		public Vector3 center { get => m_Center; set => m_Center = value; }
		private float m_Radius = 0.5f;
		public float radius { get => m_Radius; set => m_Radius = value; }
		private float m_Height = 2f;
		public float height { get => m_Height; set => m_Height = value; }
		public Vector3 velocity { get; private set; }

		public override Bounds bounds => CapsuleBounds(center, radius, height, 1);

		/// <summary>Moves the transform by motion.</summary>
		public CollisionFlags Move(Vector3 motion)
		{
			transform.position += motion;
			velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
			return CollisionFlags.None;
		}

		/// <summary>Moves horizontally by speed (units per second) for this frame; the vertical part is ignored. Returns
		/// whether grounded: with no gravity simulated the controller stays where it stands, so always true.</summary>
		public bool SimpleMove(Vector3 speed)
		{
			Move(new Vector3(speed.x, 0f, speed.z) * Time.deltaTime);
			return true;
		}
	}

	[Flags]
	public enum CollisionFlags
	{
		None = 0,
		Sides = 1,
		Above = 2,
		Below = 4,
	}
}
