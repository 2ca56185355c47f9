// Stand-in for A* Pathfinding's AstarPath: the scene's pathfinding component (grid scan, nearest-node queries, graph updates, path queue).
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

/// <summary>
/// The scene's pathfinder, reached through active. Its data holds one recast graph that Scan builds
/// and UpdateGraphs changes at once. Paths started in a frame are searched and returned in this
/// component's next Update, in the order they were queued.
/// </summary>
public class AstarPath : MonoBehaviour
{
	public static AstarPath active;

	public AstarData astarData = new AstarData();

	private readonly List<Path> queue = new List<Path>();

	private RecastGraph graph
	{
		get { return astarData.recastGraph; }
	}

	private void Awake()
	{
		active = this;
		if (graph.floorMask.value == 0)
		{
			graph.floorMask = LayerMask.GetMask("Floor");
		}
		if (graph.obstacleMask.value == 0)
		{
			graph.obstacleMask = LayerMask.GetMask("Wall", "Wall (Rendered)", "NavMesh Blocker");
		}
	}

	private void OnDestroy()
	{
		if (active == this)
		{
			active = null;
		}
	}

	public void Scan()
	{
		graph.Scan();
	}

	/// <summary>
	/// The nearest node of any kind.
	/// </summary>
	public NNInfo GetNearest(Vector3 position)
	{
		return graph.GetNearest(position, NNConstraint.None);
	}

	public NNInfo GetNearest(Vector3 position, NNConstraint constraint)
	{
		return graph.GetNearest(position, constraint);
	}

	public void UpdateGraphs(GraphUpdateObject o)
	{
		graph.UpdateArea(o);
	}

	/// <summary>
	/// Queues a path for the active pathfinder; pushToFront puts it before the paths already waiting.
	/// </summary>
	public static void StartPath(Path p, bool pushToFront = false)
	{
		p.state = PathState.PathQueue;
		active.queue.Insert(pushToFront ? 0 : active.queue.Count, p);
	}

	private void Update()
	{
		// Paths queued by the callbacks wait for the next frame.
		Path[] batch = queue.ToArray();
		queue.Clear();
		foreach (Path p in batch)
		{
			p.state = PathState.Processing;
			graph.Search((ABPath)p);
			p.Return();
		}
	}
}
