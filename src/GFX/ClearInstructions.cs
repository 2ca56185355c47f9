/*
 * Bundles the arguments of GL.Clear so a clear can be stored, serialized and replayed through
 * Invoke.
 */
using UnityEngine;


namespace RENNOTIA.GFX
{
	[System.Serializable]
	public struct ClearInstructions
	{
		public bool clearDepth;
		public bool clearColor;
		public Color backgroundColor;
		/// <summary>
		/// Value written to the depth buffer when clearDepth is set; the constructor defaults it to
		/// 1.
		/// </summary>
		public float depth;

		public ClearInstructions(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f)
		{
			this.clearDepth = clearDepth;
			this.clearColor = clearColor;
			this.backgroundColor = backgroundColor;
			this.depth = depth;
		}

		/// <summary>
		/// Each preset builds a new value, so changing a returned copy leaves the presets
		/// unchanged.
		/// </summary>
		public static ClearInstructions DontClear { get { return new ClearInstructions(false, false, Color.clear); } }

		public static ClearInstructions ToBlack { get { return new ClearInstructions(true, true, Color.black); } }

		public static ClearInstructions ToWhite { get { return new ClearInstructions(true, true, Color.white); } }

		/// <summary>
		/// OnlyDepth0 and OnlyDepth1 clear depth alone, to 0 and 1 respectively, leaving colour
		/// untouched.
		/// </summary>
		public static ClearInstructions OnlyDepth0 { get { return new ClearInstructions(true, false, Color.clear, 0f); } }

		public static ClearInstructions OnlyDepth1 { get { return new ClearInstructions(true, false, Color.clear, 1f); } }

		public static void Invoke(ClearInstructions instructions)
		{
			GL.Clear(instructions.clearDepth, instructions.clearColor, instructions.backgroundColor, instructions.depth);
		}
	}
}
