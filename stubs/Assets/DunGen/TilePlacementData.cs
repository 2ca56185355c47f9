// Stand-in for DunGen's TilePlacementData: where a tile sits in the generated layout.
using System.Collections.Generic;
using UnityEngine;

namespace DunGen
{
	/// <summary>
	/// Depth along the main path and along its branch (also normalised to 0..1), world bounds and
	/// the tile's doorways split into used and unused.
	/// </summary>
	public partial class TilePlacementData
	{
		public int PathDepth;
		public float NormalizedPathDepth;
		public int BranchDepth;
		public float NormalizedBranchDepth;
		public bool IsOnMainPath;
		public Bounds Bounds;
		public List<Doorway> UsedDoorways = new List<Doorway>();
		public List<Doorway> UnusedDoorways = new List<Doorway>();

		public TilePlacementData()
		{
		}
	}
}
