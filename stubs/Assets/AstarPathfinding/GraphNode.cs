// Stand-in for A* Pathfinding's node and query types: GraphNode, Int3, NNConstraint, NNInfo, GraphHitInfo, GraphUpdateObject, GraphUpdateThreading.
using UnityEngine;

namespace Pathfinding
{
	/// <summary>
	/// Integer position in millimetres, as graph nodes store it.
	/// </summary>
	public struct Int3
	{
		public const int Precision = 1000;

		public int x;
		public int y;
		public int z;

		public Int3(int x, int y, int z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static explicit operator Int3(Vector3 v)
		{
			return new Int3(Mathf.RoundToInt(v.x * Precision), Mathf.RoundToInt(v.y * Precision), Mathf.RoundToInt(v.z * Precision));
		}

		public static explicit operator Vector3(Int3 v)
		{
			return new Vector3(v.x / (float)Precision, v.y / (float)Precision, v.z / (float)Precision);
		}
	}

	/// <summary>
	/// One cell of the recast graph. Area numbers the connected walkable region the node belongs to
	/// (from 1); unwalkable nodes have area 0.
	/// </summary>
	public class GraphNode
	{
		public Int3 position;
		public bool Walkable;
		public uint Area;

		/// <summary>Cell of the node in its grid.</summary>
		internal int x, z;
		/// <summary>Whether a floor collider lies under the node's centre.</summary>
		internal bool hasFloor;
		/// <summary>Whether the node is part of the walkable surface: floor with no obstacle on it.</summary>
		internal bool surface;
	}

	/// <summary>
	/// Limits which nodes a nearest-node query may return.
	/// </summary>
	public class NNConstraint
	{
		public bool constrainWalkability = true;
		public bool walkable = true;
		public bool constrainArea;
		public int area = -1;

		/// <summary>Any node.</summary>
		public static NNConstraint None
		{
			get { return new NNConstraint { constrainWalkability = false }; }
		}

		/// <summary>Walkable nodes of any area.</summary>
		public static NNConstraint Default
		{
			get { return new NNConstraint(); }
		}

		public virtual bool Suitable(GraphNode node)
		{
			if (constrainWalkability && node.Walkable != walkable) return false;
			if (constrainArea && area >= 0 && node.Area != area) return false;
			return true;
		}
	}

	/// <summary>
	/// Result of a nearest-node query: the node and the query point clamped onto it.
	/// </summary>
	public struct NNInfo
	{
		public GraphNode node;
		public Vector3 clampedPosition;

		public NNInfo(GraphNode node, Vector3 clampedPosition)
		{
			this.node = node;
			this.clampedPosition = clampedPosition;
		}
	}

	/// <summary>
	/// Where a line cast over a graph was stopped.
	/// </summary>
	public struct GraphHitInfo
	{
	}

	/// <summary>
	/// Graph updates are applied on the main thread, at once.
	/// </summary>
	public enum GraphUpdateThreading
	{
		UnityThread
	}

	/// <summary>
	/// A region of the graph to change: re-test its nodes against the colliders (updatePhysics)
	/// and/or force their walkability (modifyWalkability, setWalkability).
	/// </summary>
	public class GraphUpdateObject
	{
		public Bounds bounds;
		public bool updatePhysics = true;
		public bool modifyWalkability;
		public bool setWalkability;

		public GraphUpdateObject(Bounds b)
		{
			bounds = b;
		}
	}
}
