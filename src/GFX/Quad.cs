/*
 * Serializable quad data: four corner positions plus matching texture coordinates, with a
 * constructor that places the corners from a Bounds and assigns the default full-texture mapping.
 */
using UnityEngine;

namespace RENNOTIA.GFX
{
	[System.Serializable]
	public struct Quad
	{
		public QuadSVPosition position;
		public QuadTexcoords texcoords;

		public Quad(Bounds bounds)
		{
			// A struct constructor has to assign a field before reading it, so position is first
			// set to zeros and only then are its corners written.
			this.position = new QuadSVPosition();

			position.bl = bounds.center - new Vector3(bounds.extents.x, bounds.center.y, bounds.extents.z);
			position.br = bounds.center + new Vector3(bounds.extents.x, -bounds.center.y, -bounds.extents.z);
			position.tr = bounds.center + new Vector3(bounds.extents.x, -bounds.center.y, bounds.extents.z);
			position.tl = bounds.center + new Vector3(-bounds.extents.x, -bounds.center.y, bounds.extents.z);
			this.texcoords = QuadTexcoords.Default;
		}
	}

	[System.Serializable]
	public struct QuadSVPosition
	{
		/// <summary>
		/// bottom-left
		/// </summary>
		public Vector3 bl;

		/// <summary>
		/// bottom-right
		/// </summary>
		public Vector3 br;

		/// <summary>
		/// top-right
		/// </summary>
		public Vector3 tr;

		/// <summary>
		/// top-left
		/// </summary>
		public Vector3 tl;

		public QuadSVPosition(Vector3 bl, Vector3 br, Vector3 tr, Vector3 tl)
		{
			this.bl = bl;
			this.br = br;
			this.tr = tr;
			this.tl = tl;
		}
	}

	[System.Serializable]
	public struct QuadTexcoords
	{
		public Vector2 bl;
		public Vector2 br;
		public Vector2 tr;
		public Vector2 tl;

		public QuadTexcoords(Vector2 bl, Vector2 br, Vector2 tr, Vector2 tl)
		{
			this.bl = bl;
			this.br = br;
			this.tr = tr;
			this.tl = tl;
		}

		/// <summary>
		/// Maps the whole texture once, (0,0) at bottom-left to (1,1) at top-right, in the same
		/// corner order as the positions.
		/// </summary>
		public static QuadTexcoords Default
		{
			get
			{
				return new QuadTexcoords(new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(1f, 1f), new Vector2(0f, 1f));
			}
		}
	}
}
