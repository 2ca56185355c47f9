// Stand-in for DunGen's DungeonFlow: the asset describing a level's layout (main path, branches, tile sets).
using System.Collections.Generic;
using UnityEngine;

namespace DunGen.Graph
{
	/// <summary>
	/// A main path of Length tiles, from a start tile through TileSets tiles to a goal tile. From each
	/// main path tile but the goal, BranchCount branches of BranchingDepth tiles from BranchTileSets.
	/// </summary>
	public class DungeonFlow : ScriptableObject
	{
		public IntRange Length = new IntRange(5, 8);
		public List<TileSet> StartTileSets = new List<TileSet>();
		public List<TileSet> TileSets = new List<TileSet>();
		public List<TileSet> GoalTileSets = new List<TileSet>();
		public List<TileSet> BranchTileSets = new List<TileSet>();
		public IntRange BranchCount = new IntRange(0, 1);
		public IntRange BranchingDepth = new IntRange(1, 2);
	}
}
