/*
 * Declares a virtual curve-drawing hook whose base version draws nothing, so subclasses supply the
 * rendering.
 */
namespace LanleVan.Framework.Graph
{
    using UnityEngine;

    public class DrawAdapter
    {
        public virtual void DrawCurve(Vector3 start, Vector3 end, Vector3 startTangent, Vector3 endTangent, Color color,
            float width)
        {
        }
    }
}
