/*
 * Connects an entity to the fog-of-war manager. Activate obtains an agent marker at the entity's
 * position, and OnDeath leaves a death marker there that scales down and is then destroyed. Both
 * do nothing when no FogOfWarManager instance exists.
 */
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Managers;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Modules
{
    public class FOWAgentModule : BaseModule<CompoundEntity>
    {
        public FogOfWarAgentMarker marker;

        public float deathMarkerScaleDelay = 3f;
        public float deathMarkerScaleRate = 1f;

        /// <summary>
        /// Tries to gather an agent marker for this agent.
        /// </summary>
        public void Activate(){
            if(FogOfWarManager.Instance != null){
                marker = FogOfWarManager.Instance.RequestAgentMarker(Entity.Position);
            }
        }

        public void OnDeath(){
            if(FogOfWarManager.Instance != null)
            {
                FogOfWarMarker deathMarker = FogOfWarManager.Instance.RequestAgentDeathMarker(Entity.Position);
                // Starts the death marker at the full marker diameter; with a radius of 5 the quad
                // is scaled to 10 on each axis.
                deathMarker.quad.transform.localScale = FogOfWarManager.Instance.AgentMarkerRadius * 2f * Vector3.one;
                deathMarker.Scale(0, deathMarkerScaleRate, deathMarkerScaleDelay, OnScaleDownComplete);
            }
        }

        void OnScaleDownComplete(FogOfWarMarker m){
            DestroyImmediate(m.gameObject);
        }
    }
}
