// Stand-in for Unity's Physics: ray and sphere queries against the colliders' world bounds, and trigger messages.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public enum QueryTriggerInteraction
	{
		UseGlobal = 0,
		Ignore = 1,
		Collide = 2,
	}

	public struct RaycastHit
	{
		internal Collider m_Collider;

		public Collider collider => m_Collider;
		public Transform transform => m_Collider == null ? null : m_Collider.transform;
		public Rigidbody rigidbody => m_Collider == null ? null : m_Collider.attachedRigidbody;
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
	}

	/// <summary>
	/// Plain physics: every enabled collider on an active object is its world-space bounding box. Queries test
	/// those boxes on the masked layers; each physics step moves non-kinematic rigidbodies by their velocity
	/// (no gravity, no collision response) and sends OnTriggerEnter/OnTriggerExit when a trigger's box starts or
	/// stops overlapping another collider's.
	/// </summary>
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		/// <summary>Whether queries with QueryTriggerInteraction.UseGlobal hit trigger colliders.</summary>
		public static bool queriesHitTriggers { get; set; } = true;

		/// <summary>Every collider and rigidbody created; destroyed ones are dropped as they are met.</summary>
		internal static readonly List<Collider> Colliders = new List<Collider>();
		internal static readonly List<Rigidbody> Bodies = new List<Rigidbody>();

		private static readonly HashSet<(Collider, Collider)> Ignored = new HashSet<(Collider, Collider)>();
		private static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();
		/// <summary>The layer collision matrix: pairs of layers that pass through each other.</summary>
		private static readonly HashSet<(int, int)> IgnoredLayers = new HashSet<(int, int)>();

		[ModuleInitializer]
		internal static void Init()
		{
			PlayerLoop.PhysicsStep += Step;
			PlayerLoop.Resetting += () =>
			{
				Colliders.Clear();
				Bodies.Clear();
				Ignored.Clear();
				IgnoredLayers.Clear();
				_touching.Clear();
				queriesHitTriggers = true;
			};
		}

		#region Queries

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Raycast(origin, direction, out _, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			List<RaycastHit> hits = Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction);
			hitInfo = hits.Count > 0 ? hits[0] : default;
			return hits.Count > 0;
		}

		public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Raycast(ray.origin, ray.direction, out _, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
		}

		/// <summary>Every hit along the ray, nearest first.</summary>
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction).ToArray();
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
		}

		/// <summary>Colliders whose bounds lie within radius of position.</summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			List<Collider> result = new List<Collider>();
			foreach (Collider c in Live())
			{
				if (Selected(c, layerMask, queryTriggerInteraction) && c.bounds.SqrDistance(position) <= radius * radius) result.Add(c);
			}
			return result.ToArray();
		}

		/// <summary>Makes the pair pass through each other: no trigger messages between them.</summary>
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
		{
			if (ignore) Ignored.Add(Key(collider1, collider2));
			else Ignored.Remove(Key(collider1, collider2));
		}

		/// <summary>Makes every collider on one layer pass through every collider on the other (the project's collision matrix).</summary>
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			var key = layer1 <= layer2 ? (layer1, layer2) : (layer2, layer1);
			if (ignore) IgnoredLayers.Add(key);
			else IgnoredLayers.Remove(key);
		}

		public static bool GetIgnoreLayerCollision(int layer1, int layer2)
		{
			return IgnoredLayers.Contains(layer1 <= layer2 ? (layer1, layer2) : (layer2, layer1));
		}

		/// <summary>Hits sorted by distance. A ray starting inside a box does not hit that box, as in Unity.</summary>
		private static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction query)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			if (direction.sqrMagnitude == 0f) return hits;
			Ray ray = new Ray(origin, direction);
			foreach (Collider c in Live())
			{
				if (!Selected(c, layerMask, query)) continue;
				Bounds b = c.bounds;
				if (b.Contains(origin) || !b.IntersectRay(ray, out float distance) || distance > maxDistance) continue;
				Vector3 point = ray.GetPoint(distance);
				hits.Add(new RaycastHit { m_Collider = c, point = point, distance = distance, normal = FaceNormal(b, point) });
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}

		private static Vector3 FaceNormal(Bounds b, Vector3 point)
		{
			Vector3 local = point - b.center, e = b.extents, n = Vector3.zero;
			float best = -1f;
			for (int i = 0; i < 3; i++)
			{
				float f = e[i] > 0f ? Math.Abs(local[i]) / e[i] : 0f;
				if (f > best) { best = f; n = Vector3.zero; n[i] = Math.Sign(local[i]); }
			}
			return n;
		}

		private static bool Selected(Collider c, int layerMask, QueryTriggerInteraction query)
		{
			if ((layerMask & (1 << c.gameObject.layer)) == 0) return false;
			if (!c.isTrigger) return true;
			return query == QueryTriggerInteraction.Collide || (query == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
		}

		/// <summary>Enabled colliders on active objects; drops destroyed ones from the list.</summary>
		private static List<Collider> Live()
		{
			Colliders.RemoveAll(c => c == null);
			return Colliders.FindAll(c => c.enabled && c.gameObject.activeInHierarchy);
		}

		#endregion

		#region Step

		private static (Collider, Collider) Key(Collider a, Collider b)
		{
			return a.Id <= b.Id ? (a, b) : (b, a);
		}

		private static void Step()
		{
			Bodies.RemoveAll(b => b == null);
			foreach (Rigidbody body in Bodies.ToArray())
			{
				if (!body.isKinematic && body.gameObject.activeInHierarchy && body.velocity.sqrMagnitude > 0f)
				{
					body.transform.position += body.velocity * Time.deltaTime;
				}
			}

			List<Collider> live = Live();
			Bounds[] bounds = new Bounds[live.Count];
			for (int i = 0; i < live.Count; i++) bounds[i] = live[i].bounds;

			HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < live.Count; i++)
			{
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider a = live[i], b = live[j];
					if (!a.isTrigger && !b.isTrigger) continue;
					if (a.gameObject == b.gameObject || !bounds[i].Intersects(bounds[j])) continue;
					if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) continue;
					Rigidbody body = a.attachedRigidbody;
					if (body != null && body == b.attachedRigidbody) continue;
					var key = Key(a, b);
					if (!Ignored.Contains(key)) touching.Add(key);
				}
			}

			HashSet<(Collider, Collider)> before = _touching;
			_touching = touching;
			foreach (var pair in before)
			{
				// A pair that ended because one side was destroyed or disabled gets no exit message, as in Unity.
				if (!touching.Contains(pair) && Alive(pair.Item1) && Alive(pair.Item2)) Send("OnTriggerExit", pair);
			}
			foreach (var pair in touching)
			{
				if (!before.Contains(pair)) Send("OnTriggerEnter", pair);
			}
		}

		private static bool Alive(Collider c) => c != null && c.enabled && c.gameObject.activeInHierarchy;

		/// <summary>Sends the message to each side's object, and to its rigidbody's object when that is another one.</summary>
		private static void Send(string message, (Collider, Collider) pair)
		{
			Send(message, pair.Item1, pair.Item2);
			Send(message, pair.Item2, pair.Item1);
		}

		private static void Send(string message, Collider to, Collider other)
		{
			if (!Alive(to) || !Alive(other)) return;
			GameObject target = to.gameObject;
			target.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = to.attachedRigidbody;
			if (body != null && body.gameObject != target && Alive(to) && Alive(other))
			{
				body.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			}
		}

		#endregion
	}
}
