/*
 * Links a crew model part to the CompoundEntity found above it in the hierarchy, and registers or
 * unregisters that part with the crew occlusion manager.
 */
using UnityEngine;  
using RENNOTIA.Nullpoint;

namespace RENNOTIA.Nullpoint.Modules
{
    public class CrewOccludeeModule : BaseModule<CompoundEntity>
    {
        public bool occluded = false;
        public bool onScreen = false;

        protected override void Awake()
        {
            //required due to nested hierarchy
            Entity = GetComponentInParent<CompoundEntity>();
        }

        public void Register()
        {
            CrewOcclusionManager.Instance.TrackCrew(this);
        }

        public void Unregister()
        {
            CrewOcclusionManager.Instance.StopTracking(this);
        }
    }
}
