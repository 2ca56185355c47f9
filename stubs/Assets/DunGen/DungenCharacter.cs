// Stand-in for DunGen's DungenCharacter: tells when its character walks from one tile into another.
using UnityEngine;

namespace DunGen
{
	public delegate void CharacterTileChangedEvent(DungenCharacter character, Tile previousTile, Tile newTile);

	/// <summary>
	/// Each frame, once the character has left its tile's bounds (seen from above), the placed tile
	/// whose bounds hold it becomes its tile and OnTileChanged is raised; previousTile is null the
	/// first time.
	/// </summary>
	public class DungenCharacter : MonoBehaviour
	{
		public event CharacterTileChangedEvent OnTileChanged;

		private Tile currentTile;

		private void Update()
		{
			Vector3 position = transform.position;
			if (currentTile != null && Holds(currentTile, position))
			{
				return;
			}
			foreach (Tile tile in Tile.Active)
			{
				if (tile != currentTile && Holds(tile, position))
				{
					Tile previous = currentTile;
					currentTile = tile;
					if (OnTileChanged != null)
					{
						OnTileChanged(this, previous, tile);
					}
					return;
				}
			}
		}

		private static bool Holds(Tile tile, Vector3 position)
		{
			if (tile.Placement == null)
			{
				return false;
			}
			Bounds b = tile.Placement.Bounds;
			return position.x >= b.min.x && position.x <= b.max.x && position.z >= b.min.z && position.z <= b.max.z;
		}
	}
}
