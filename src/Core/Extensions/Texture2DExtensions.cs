namespace RENNOTIA.Core.Extensions
{
	using UnityEngine;

	/// <summary>
    /// Adds instance functions to the Texture2D class.
    /// </summary>
	public static class Texture2DExtensions
	{
		/// <summary>
        /// Fills the specified instance with the supplied color
        /// </summary>
        /// <param name='instance'>
        /// Instance.
        /// </param>
        /// <param name='color'>
        /// Color.
        /// </param>
		public static void Fill(this Texture2D instance, Color color)
        {
            // Unity's overloaded == also treats a destroyed texture as null, so a destroyed
            // texture throws here too.
            if (instance == null)
            {
                throw new System.NullReferenceException();
            }

            // SetPixel is called once per pixel, so a 256x256 texture takes 65,536 calls.
            for (int x = 0; x < instance.width; ++x)
            {
                for (int y = 0; y < instance.height; ++y)
                {
                    instance.SetPixel(x, y, color);
                }
            }
            
            // SetPixel only changes the CPU-side copy. Apply uploads it, and without it the fill
            // never shows when rendered.
            instance.Apply();
        }

        /// <summary>
        /// Fills the specified instance with the supplied color
        /// </summary>
        /// <param name='instance'>
        /// Instance.
        /// </param>
		public static void Fill(this Texture2D instance, float r, float g, float b, float a)
		{
			Fill(instance, new Color(r, g, b, a));
		}
	}
}
