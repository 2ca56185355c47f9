/*
 * Lets other code show or hide a fog-of-war marker by toggling its enabled state, which
 * FogOfWarMarker mirrors onto its renderer. The marker is switched off in Start.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment
{
    public class FogOfWarProbe : MonoBehaviour
    {
        public FogOfWarMarker marker;

        void Start()
        {
            marker.enabled = false;
        }

        public void ShowMarker()
        {
            marker.enabled = true;
        }

        public void HideMarker()
        {
            marker.enabled = false;
        }
    }
}
