/*
 * Base for markers of entities present when the level starts; its only behavior here is an editor
 * gizmo.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment.Spawning
{
    public abstract class InitialEntityMarker : VisibleEntity
    {
        private void OnDrawGizmos()
        {
            // Draws a flat 0.5 by 0.5 blue square on the XZ plane with lines from its center to
            // its four corners, each scaled offset being (±0.25, 0, ±0.25).
            Vector3 units = new Vector3(0.5f, 0.0f, 0.5f);
            Gizmos.color = Color.blue;
            Gizmos.DrawWireCube(this.transform.position, units);
            Gizmos.color = Color.blue;
            Gizmos.DrawLine(this.transform.position, this.transform.position + (units * 0.5f));
            Gizmos.DrawLine(this.transform.position, this.transform.position + (units * -0.5f));
            Gizmos.DrawLine(this.transform.position, this.transform.position + Vector3.Scale(units, new Vector3(-0.5f, 0, 0.5f)));
            Gizmos.DrawLine(this.transform.position, this.transform.position + Vector3.Scale(units, new Vector3(0.5f, 0, -0.5f)));
        }
    }
}
