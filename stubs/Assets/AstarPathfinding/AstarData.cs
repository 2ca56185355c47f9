// Stand-in for A* Pathfinding's AstarData: the graphs an AstarPath holds (here its one recast graph).
using System;

namespace Pathfinding
{
	[Serializable]
	public class AstarData
	{
		public RecastGraph recastGraph = new RecastGraph();
	}
}
