// Stand-in for DunGen's Tile: a placed room or corridor, its placement data, neighbours and trigger volume.
using System.Collections.Generic;
using UnityEngine;

namespace DunGen
{
	/// <summary>
	/// The root component of a tile prefab. Placement is set when the generator (or a save) places
	/// the tile; enabled tiles are listed in Active for DungenCharacter.
	/// </summary>
	public class Tile : MonoBehaviour
	{
		internal static readonly List<Tile> Active = new List<Tile>();

		public TilePlacementData Placement { get; set; }

		private void OnEnable()
		{
			Active.Add(this);
		}

		private void OnDisable()
		{
			Active.Remove(this);
		}

		/// <summary>
		/// The tiles joined to this one through its used doorways.
		/// </summary>
		public List<Tile> GetAdjactedTiles()
		{
			List<Tile> tiles = new List<Tile>();
			foreach (Doorway doorway in Placement.UsedDoorways)
			{
				Tile other = doorway.ConnectedDoorway != null ? doorway.ConnectedDoorway.Tile : null;
				if (other != null && !tiles.Contains(other))
				{
					tiles.Add(other);
				}
			}
			return tiles;
		}

		/// <summary>
		/// Adds a trigger box covering the placement bounds, sized in the tile's own axes, on the Ignore Raycast layer so
		/// that rays (line of fire, wander probes) pass through it.
		/// </summary>
		public void AddTriggerVolume()
		{
			gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
			BoxCollider box = gameObject.AddComponent<BoxCollider>();
			box.center = transform.InverseTransformPoint(Placement.Bounds.center);
			box.size = Placement.Bounds.size;
			box.isTrigger = true;
		}
	}
}
