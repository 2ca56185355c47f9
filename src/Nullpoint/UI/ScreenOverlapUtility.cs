/*
 * Reports, as combinable flags, which corners of a RectTransform lie outside the screen's pixel
 * bounds.
 */
using System;
using UnityEngine;

namespace RENNOTIA.Nullpoint.UI
{
    public static class ScreenOverlapUtility
    {
        /// <summary>
        /// Buffer shared by every call, which avoids allocating a new array each time.
        /// </summary>
        static readonly Vector3[] _worldCorners = new Vector3[4];

        public static Overlaps CheckOnScreenOverlaps( RectTransform rectTransform )
        {
            var overlaps = Overlaps.None;
            // Not guaranteed to be viewport corners... I'm not sure under what circumstances it would fail.
            rectTransform.GetWorldCorners( _worldCorners );
            for ( int i = 0; i < _worldCorners.Length; i++ )
            {
                var corner = _worldCorners[ i ];
                // Corner i sets bit i, and GetWorldCorners returns bottom-left, top-left,
                // top-right, bottom-right, matching the enum. Example: a rect past the right edge
                // sets bits 2 and 3, which equals East.
                if ( corner.x < 0 || corner.x > Screen.width || corner.y < 0 || corner.y > Screen.height )
                    overlaps |= (Overlaps)( 1 << i );
            }

            return overlaps;
        }

        [Flags]
        public enum Overlaps
        {
            None        = 0,
            BottomLeft  = 1 << 0,
            TopLeft     = 1 << 1,
            TopRight    = 1 << 2,
            BottomRight = 1 << 3,
            East        = TopRight | BottomRight,
        }
    }
}
