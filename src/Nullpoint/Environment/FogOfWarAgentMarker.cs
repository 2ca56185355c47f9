/*
 * Keeps a fog-of-war marker on a followed transform. Awake sizes its quad to twice the manager's
 * agent radius, and LateUpdate copies the target's X, Z and rotation while pinning the height to
 * the fog plane.
 */
using UnityEngine;
using RENNOTIA.Nullpoint.Managers;

namespace RENNOTIA.Nullpoint.Environment
{
    public class FogOfWarAgentMarker : FogOfWarMarker
    {
        public Transform target;

        protected override void Awake()
        {
            base.Awake();
            quad.transform.localScale = 2 * FogOfWarManager.Instance.AgentMarkerRadius * Vector3.one;
        }

        void LateUpdate()
        {
            transform.position = new Vector3(target.position.x, FogOfWarManager.Instance.fogPlaneHeight, target.position.z);
            transform.rotation = target.rotation;
        }
    }

}
