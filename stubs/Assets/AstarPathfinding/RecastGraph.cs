// Stand-in for A* Pathfinding's RecastGraph: the level's walkable surface, rasterized here as a grid of cells over the floor colliders, with nearest-node queries, graph updates and A* search.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Pathfinding
{
	/// <summary>
	/// Square nodes of cellSize over the forced bounds (on X and Z). The walkable surface is made of
	/// the nodes with a floor collider under the centre and no obstacle collider, grown by
	/// characterRadius, standing on that floor within walkableHeight; other nodes are left out of
	/// queries, as a navmesh has no polygons there. Neighbours join in eight directions when their
	/// heights differ by at most walkableClimb; a diagonal step needs both sides it passes to be
	/// walkable.
	/// </summary>
	[Serializable]
	public class RecastGraph
	{
		public float cellSize = 0.5f;
		public float characterRadius = 0.3f;
		public float walkableHeight = 2f;
		public float walkableClimb = 0.4f;
		public LayerMask floorMask;
		public LayerMask obstacleMask;
		public Vector3 forcedBoundsCenter;
		public Vector3 forcedBoundsSize;

		[NonSerialized]
		internal GraphNode[] nodes = new GraphNode[0];
		[NonSerialized]
		internal int width;
		[NonSerialized]
		internal int depth;
		[NonSerialized]
		private Vector3 origin;

		// The four sides first (flood fill uses only those), then the diagonals.
		private static readonly int[] dx = { 1, 0, -1, 0, 1, -1, -1, 1 };
		private static readonly int[] dz = { 0, 1, 0, -1, 1, 1, -1, -1 };

		#region Scan and updates

		/// <summary>
		/// Sets the forced bounds to enclose the floor colliders now in the scene.
		/// </summary>
		public void SnapForceBoundsToScene()
		{
			List<Bounds> floors, obstacles;
			Collect(out floors, out obstacles);
			Bounds extent = floors.Count > 0 ? floors[0] : new Bounds();
			foreach (Bounds b in floors)
			{
				extent.Encapsulate(b);
			}
			forcedBoundsCenter = extent.center;
			forcedBoundsSize = extent.size;
		}

		/// <summary>
		/// Rebuilds the grid over the forced bounds (snapped to the scene first when they were never
		/// set) from the colliders now in the scene, and numbers its areas.
		/// </summary>
		public void Scan()
		{
			if (forcedBoundsSize == Vector3.zero)
			{
				SnapForceBoundsToScene();
			}
			List<Bounds> floors, obstacles;
			Collect(out floors, out obstacles);
			origin = forcedBoundsCenter - forcedBoundsSize * 0.5f;
			width = Mathf.Max(1, Mathf.CeilToInt(forcedBoundsSize.x / cellSize));
			depth = Mathf.Max(1, Mathf.CeilToInt(forcedBoundsSize.z / cellSize));
			nodes = new GraphNode[width * depth];
			for (int z = 0; z < depth; z++)
			{
				for (int x = 0; x < width; x++)
				{
					nodes[z * width + x] = new GraphNode { x = x, z = z };
				}
			}
			Recalculate(0, 0, width - 1, depth - 1, floors, obstacles);
			FloodFill();
		}

		/// <summary>
		/// Applies a graph update to the nodes whose squares overlap its bounds (walkability only to
		/// nodes of the surface), then renumbers the areas.
		/// </summary>
		public void UpdateArea(GraphUpdateObject o)
		{
			int x0, z0, x1, z1;
			CellRange(o.bounds, cellSize * 0.5f - 0.001f, out x0, out z0, out x1, out z1);
			if (x0 > x1 || z0 > z1)
			{
				return;
			}
			if (o.updatePhysics)
			{
				List<Bounds> floors, obstacles;
				Collect(out floors, out obstacles);
				Recalculate(x0, z0, x1, z1, floors, obstacles);
			}
			if (o.modifyWalkability)
			{
				for (int z = z0; z <= z1; z++)
				{
					for (int x = x0; x <= x1; x++)
					{
						GraphNode node = nodes[z * width + x];
						node.Walkable = node.surface && o.setWalkability;
					}
				}
			}
			FloodFill();
		}

		/// <summary>
		/// World bounds of the enabled, solid colliders on the floor and obstacle layers.
		/// </summary>
		private void Collect(out List<Bounds> floors, out List<Bounds> obstacles)
		{
			floors = new List<Bounds>();
			obstacles = new List<Bounds>();
			foreach (Collider c in UnityEngine.Object.FindObjectsOfType<Collider>())
			{
				if (!c.enabled || c.isTrigger)
				{
					continue;
				}
				int bit = 1 << c.gameObject.layer;
				if ((floorMask.value & bit) != 0)
				{
					floors.Add(c.bounds);
				}
				else if ((obstacleMask.value & bit) != 0)
				{
					obstacles.Add(c.bounds);
				}
			}
		}

		/// <summary>
		/// Re-tests the nodes of a cell range: height from the highest floor under the centre,
		/// walkable unless an obstacle stands on that floor.
		/// </summary>
		private void Recalculate(int rx0, int rz0, int rx1, int rz1, List<Bounds> floors, List<Bounds> obstacles)
		{
			for (int z = rz0; z <= rz1; z++)
			{
				for (int x = rx0; x <= rx1; x++)
				{
					GraphNode node = nodes[z * width + x];
					node.hasFloor = false;
					node.surface = false;
					node.position = (Int3)CellCentre(x, z, origin.y);
				}
			}

			int x0, z0, x1, z1;
			foreach (Bounds b in floors)
			{
				CellRange(b, 0f, out x0, out z0, out x1, out z1);
				for (int z = Math.Max(z0, rz0); z <= Math.Min(z1, rz1); z++)
				{
					for (int x = Math.Max(x0, rx0); x <= Math.Min(x1, rx1); x++)
					{
						GraphNode node = nodes[z * width + x];
						if (!node.hasFloor || b.max.y > Height(node))
						{
							node.position = (Int3)CellCentre(x, z, b.max.y);
						}
						node.hasFloor = true;
						node.surface = true;
					}
				}
			}

			foreach (Bounds b in obstacles)
			{
				CellRange(b, characterRadius, out x0, out z0, out x1, out z1);
				for (int z = Math.Max(z0, rz0); z <= Math.Min(z1, rz1); z++)
				{
					for (int x = Math.Max(x0, rx0); x <= Math.Min(x1, rx1); x++)
					{
						GraphNode node = nodes[z * width + x];
						float y = Height(node);
						if (node.hasFloor && b.max.y > y + 0.05f && b.min.y < y + walkableHeight)
						{
							node.surface = false;
						}
					}
				}
			}

			for (int z = rz0; z <= rz1; z++)
			{
				for (int x = rx0; x <= rx1; x++)
				{
					nodes[z * width + x].Walkable = nodes[z * width + x].surface;
				}
			}
		}

		/// <summary>
		/// Numbers the connected walkable regions from 1, largest region first (ties in scan order), so that the
		/// level's main region stays area 1 while a door cuts a room off and after it opens again; the game keeps an
		/// agent's area from when it was enabled. Unwalkable nodes get area 0.
		/// </summary>
		private void FloodFill()
		{
			foreach (GraphNode node in nodes)
			{
				node.Area = 0;
			}
			List<List<GraphNode>> regions = new List<List<GraphNode>>();
			Stack<GraphNode> stack = new Stack<GraphNode>();
			foreach (GraphNode seed in nodes)
			{
				if (!seed.Walkable || seed.Area != 0)
				{
					continue;
				}
				List<GraphNode> region = new List<GraphNode> { seed };
				regions.Add(region);
				seed.Area = uint.MaxValue; // reached; numbered once all regions are known
				stack.Push(seed);
				while (stack.Count > 0)
				{
					GraphNode node = stack.Pop();
					for (int i = 0; i < 4; i++)
					{
						GraphNode next = Neighbour(node, i);
						if (next != null && next.Area == 0 && Joined(node, next))
						{
							next.Area = uint.MaxValue;
							region.Add(next);
							stack.Push(next);
						}
					}
				}
			}
			uint area = 0;
			foreach (List<GraphNode> region in regions.OrderByDescending(r => r.Count))
			{
				area++;
				region.ForEach(node => node.Area = area);
			}
		}

		#endregion

		#region Queries

		/// <summary>
		/// The surface node nearest the point that suits the constraint, searched in square rings
		/// around the point's cell; null when there is none.
		/// </summary>
		public NNInfo GetNearest(Vector3 position, NNConstraint constraint)
		{
			int cx = Mathf.Clamp(Mathf.FloorToInt((position.x - origin.x) / cellSize), 0, width - 1);
			int cz = Mathf.Clamp(Mathf.FloorToInt((position.z - origin.z) / cellSize), 0, depth - 1);
			GraphNode best = null;
			float bestDistance = float.PositiveInfinity;
			for (int r = 0; r < Math.Max(width, depth); r++)
			{
				// Nodes of ring r are at least (r - 1) cells away.
				if (best != null && (r - 1) * cellSize > Mathf.Sqrt(bestDistance))
				{
					break;
				}
				for (int z = Math.Max(0, cz - r); z <= Math.Min(depth - 1, cz + r); z++)
				{
					int step = z == cz - r || z == cz + r ? 1 : 2 * r;
					for (int x = cx - r; x <= cx + r; x += step)
					{
						if (x < 0 || x >= width)
						{
							continue;
						}
						GraphNode node = nodes[z * width + x];
						float d = ((Vector3)node.position - position).sqrMagnitude;
						if (node.surface && d < bestDistance && (constraint == null || constraint.Suitable(node)))
						{
							best = node;
							bestDistance = d;
						}
					}
				}
			}
			return new NNInfo(best, best == null ? position : ClampToNode(best, position));
		}

		/// <summary>
		/// A* search from the start point's node to the end point's node. The vector path runs from the
		/// start point clamped onto its node, through the nodes where the path turns, to the end point
		/// clamped onto its node. Ends on nodes of different areas fail.
		/// </summary>
		public void Search(ABPath p)
		{
			NNInfo start = GetNearest(p.originalStartPoint, NNConstraint.Default);
			NNInfo end = GetNearest(p.originalEndPoint, NNConstraint.Default);
			if (start.node == null || end.node == null)
			{
				p.Fail("Couldn't find a walkable node close to the start or end point");
				return;
			}
			if (start.node.Area != end.node.Area)
			{
				p.Fail("There is no valid path to the target");
				return;
			}

			int count = nodes.Length;
			int startIndex = Index(start.node), endIndex = Index(end.node);
			float[] cost = new float[count];
			int[] parent = new int[count];
			bool[] closed = new bool[count];
			for (int i = 0; i < count; i++)
			{
				cost[i] = float.PositiveInfinity;
				parent[i] = -1;
			}
			PriorityQueue<int, float> open = new PriorityQueue<int, float>();
			cost[startIndex] = 0;
			open.Enqueue(startIndex, Distance(start.node, end.node));
			int current;
			float priority;
			while (open.TryDequeue(out current, out priority))
			{
				if (closed[current])
				{
					continue;
				}
				closed[current] = true;
				if (current == endIndex)
				{
					break;
				}
				GraphNode node = nodes[current];
				for (int i = 0; i < 8; i++)
				{
					GraphNode next = CanStep(node, i);
					if (next == null || closed[Index(next)])
					{
						continue;
					}
					int n = Index(next);
					float g = cost[current] + Distance(node, next);
					if (g < cost[n])
					{
						cost[n] = g;
						parent[n] = current;
						open.Enqueue(n, g + Distance(next, end.node));
					}
				}
			}
			if (!closed[endIndex])
			{
				p.Fail("Searched all reachable nodes, but could not find the target");
				return;
			}

			List<GraphNode> route = new List<GraphNode>();
			for (int i = endIndex; i != -1; i = parent[i])
			{
				route.Add(nodes[i]);
			}
			route.Reverse();
			List<Vector3> points = new List<Vector3> { start.clampedPosition };
			for (int i = 1; i < route.Count - 1; i++)
			{
				GraphNode a = route[i - 1], b = route[i], c = route[i + 1];
				if (b.x - a.x != c.x - b.x || b.z - a.z != c.z - b.z)
				{
					points.Add((Vector3)b.position);
				}
			}
			points.Add(end.clampedPosition);
			p.Succeed(points);
		}

		#endregion

		#region Grid helpers

		private int Index(GraphNode node)
		{
			return node.z * width + node.x;
		}

		private Vector3 CellCentre(int x, int z, float y)
		{
			return new Vector3(origin.x + (x + 0.5f) * cellSize, y, origin.z + (z + 0.5f) * cellSize);
		}

		private static float Height(GraphNode node)
		{
			return node.position.y / (float)Int3.Precision;
		}

		private static float Distance(GraphNode a, GraphNode b)
		{
			return Vector3.Distance((Vector3)a.position, (Vector3)b.position);
		}

		private Vector3 ClampToNode(GraphNode node, Vector3 p)
		{
			Vector3 c = (Vector3)node.position;
			float h = cellSize * 0.5f;
			return new Vector3(Mathf.Clamp(p.x, c.x - h, c.x + h), c.y, Mathf.Clamp(p.z, c.z - h, c.z + h));
		}

		/// <summary>
		/// Cells whose centres lie in the bounds grown by grow on X and Z (x0 > x1 when none).
		/// </summary>
		private void CellRange(Bounds b, float grow, out int x0, out int z0, out int x1, out int z1)
		{
			x0 = Math.Max(0, Mathf.CeilToInt((b.min.x - grow - origin.x) / cellSize - 0.5f));
			z0 = Math.Max(0, Mathf.CeilToInt((b.min.z - grow - origin.z) / cellSize - 0.5f));
			x1 = Math.Min(width - 1, Mathf.FloorToInt((b.max.x + grow - origin.x) / cellSize - 0.5f));
			z1 = Math.Min(depth - 1, Mathf.FloorToInt((b.max.z + grow - origin.z) / cellSize - 0.5f));
		}

		private GraphNode Neighbour(GraphNode node, int direction)
		{
			int x = node.x + dx[direction], z = node.z + dz[direction];
			if (x < 0 || z < 0 || x >= width || z >= depth)
			{
				return null;
			}
			return nodes[z * width + x];
		}

		private bool Joined(GraphNode a, GraphNode b)
		{
			return b.Walkable && Math.Abs(a.position.y - b.position.y) <= walkableClimb * Int3.Precision;
		}

		/// <summary>
		/// The neighbour in a direction when a step there is allowed, else null.
		/// </summary>
		private GraphNode CanStep(GraphNode node, int direction)
		{
			GraphNode next = Neighbour(node, direction);
			if (next == null || !Joined(node, next))
			{
				return null;
			}
			if (direction >= 4)
			{
				GraphNode sideX = Neighbour(node, dx[direction] > 0 ? 0 : 2);
				GraphNode sideZ = Neighbour(node, dz[direction] > 0 ? 1 : 3);
				if (!Joined(node, sideX) || !Joined(node, sideZ))
				{
					return null;
				}
			}
			return next;
		}

		#endregion
	}
}
