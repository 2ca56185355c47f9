// Stand-in for DunGen's TilePlacementData, the studio's save additions: placement read from and written to the game's TileSave.
using RENNOTIA.Nullpoint.Serialization;

namespace DunGen
{
	public partial class TilePlacementData
	{
		/// <summary>
		/// Placement of a tile loaded from a save; its doorway lists start empty and are filled by the loader.
		/// </summary>
		public TilePlacementData(Tile tile, TileSave save)
		{
			PathDepth = save.PathDepth;
			NormalizedPathDepth = save.NormalizedPathDepth;
			BranchDepth = save.BranchDepth;
			NormalizedBranchDepth = save.NormalizedBranchDepth;
			IsOnMainPath = save.IsOnMainPath;
			Bounds = save.Bounds;
		}

		public void Serialize(TileSave save)
		{
			save.PathDepth = PathDepth;
			save.NormalizedPathDepth = NormalizedPathDepth;
			save.BranchDepth = BranchDepth;
			save.NormalizedBranchDepth = NormalizedBranchDepth;
			save.IsOnMainPath = IsOnMainPath;
			save.Bounds = Bounds;
		}
	}
}
