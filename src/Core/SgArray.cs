using System;

namespace RENNOTIA
{
    /// <summary>
    /// Array helpers; IsIndexInBounds is also callable as an extension method.
    /// </summary>
    public static class SgArray
    {
        /// <summary>
        /// False for a null array.
        /// </summary>
        public static bool IsIndexInBounds<T>(this T[] array, int index)
        {
            return array != null && index >= 0 && index < array.Length;
        }

        /// <summary>
        /// Grows 'array' (creating it when null) to at least 'minSize' elements, keeping its
        /// contents; never shrinks it.
        /// </summary>
        public static void EnsureArrayMinSize<T>(ref T[] array, int minSize)
        {
            if (array == null)
            {
                array = new T[minSize];
            }
            else if (array.Length < minSize)
            {
                Array.Resize(ref array, minSize);
            }
        }
    }
}
