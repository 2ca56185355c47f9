// Stand-in for DunGen's TileSet: an asset listing tile prefabs with their weights.
using UnityEngine;

namespace DunGen
{
	public class TileSet : ScriptableObject
	{
		public GameObjectChanceTable TileWeights = new GameObjectChanceTable();
	}
}
