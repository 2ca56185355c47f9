// Stand-in for DunGen's Doorway: a tile's connection point, facing out of the tile along its forward axis.
using System.Collections.Generic;
using UnityEngine;

namespace DunGen
{
	/// <summary>
	/// When the doorway is joined to another, AddWhenNotInUse objects are removed; when it stays
	/// unused, AddWhenInUse objects are. A joined pair of doorways gets one door, from the
	/// DoorPrefabs of either.
	/// </summary>
	public class Doorway : MonoBehaviour
	{
		public List<GameObject> AddWhenInUse = new List<GameObject>();
		public List<GameObject> AddWhenNotInUse = new List<GameObject>();
		public List<GameObject> DoorPrefabs = new List<GameObject>();

		public Doorway ConnectedDoorway { get; set; }

		public Tile Tile { get; set; }
	}
}
