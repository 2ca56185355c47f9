// Stand-in for DunGen's RuntimeDungeon: the scene component holding the dungeon generator.
using UnityEngine;

namespace DunGen
{
	public class RuntimeDungeon : MonoBehaviour
	{
		public DungeonGenerator Generator = new DungeonGenerator();
	}
}
