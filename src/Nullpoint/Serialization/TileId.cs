using DunGen;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Modules;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace RENNOTIA.Nullpoint.Serialization
{
	/// <summary>
	/// A tag that uniquely tags a <see cref="Tile"/> specialization that is saveable.
	/// </summary>
	[RequireComponent(typeof(Tile))]
	public class TileId : MonoBehaviour
	{
		/// <summary>
		/// Unique id of this <see cref="Tile"/>.
		/// </summary>
		[NullpointPicker(typeof(Data.TileToken), ResourceTypes.TileToken, "Select Tile Token", false, "Assets/Data/Tile Tokens")]
		public string Token;

		/// <summary>
		/// The <see cref="Tile"/> component at instantiation.
		/// </summary>
		public DunGen.Tile Tile => _tile;

		/// <summary>
		/// All <see cref="LocalPropSetId"/>'s in <see cref="Tile"/> <see cref="GameObject"/>.
		/// </summary>
		public LocalPropSetId[] LocalPropSetIds => _localPropSetIds;

		/// <summary>
		/// All <see cref="DoorwayId"/>'s in <see cref="Tile"/> <see cref="GameObject"/>.
		/// </summary>
		public DoorwayId[] DoorwayIds => _doorwayIds;

		#region PRIVATE_METHODS
		#region MONOBEHAVIOR
		/// <summary>
		/// Throws at Awake so a tile prefab without a token fails as soon as it spawns, not later
		/// at save time.
		/// </summary>
		private void Awake()
		{
			if(string.IsNullOrEmpty(Token))
			{
				throw new MissingReferenceException("Token is unset");
			}

			_tile = GetComponent<DunGen.Tile>();

			// Children are cached once here; prop sets or doorways added after Awake are not seen
			// by save or load.
			_localPropSetIds = GetComponentsInChildren<LocalPropSetId>();
			_doorwayIds = GetComponentsInChildren<DoorwayId>();

			LevelDirector.Instance.Track(this);
		}

		private void OnDestroy()
		{
			// During shutdown the director may already be gone, so untracking is skipped.
			if(!LevelDirector.ShuttingDown)
			{
				LevelDirector.Instance.UnTrack(this);
			}
		}
		#endregion

		private DunGen.Tile _tile;
		private LocalPropSetId[] _localPropSetIds;
		private DoorwayId[] _doorwayIds;
		#endregion
	}
}
