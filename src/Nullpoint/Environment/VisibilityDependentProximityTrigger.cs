/*
 * Narrows ProximityTrigger so EnterVolume and ExitVolume fire only for colliders whose GameObject
 * carries a VisibleEntity that passes EvaluateMask against visibilityMask.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment
{
    public class VisibilityDependentProximityTrigger : ProximityTrigger
    {
        [Tooltip("Events will only be dispatched if a VisibleEntity with a Visibility layer contained in this mask enters/exits this volume.")]
        [EnumFlags]
        public Visibility visibilityMask;

        protected override void OnTriggerEnter(Collider col)
        {
            // GetComponent looks only on the collider's own GameObject, so a collider on a child
            // of the entity is ignored.
            VisibleEntity entity = col.GetComponent<VisibleEntity>();
            if (entity != null && entity.EvaluateMask(this.visibilityMask))
            {
                base.OnTriggerEnter(col);
            }
        }

        protected override void OnTriggerExit(Collider col)
        {
            VisibleEntity entity = col.GetComponent<VisibleEntity>();
            if (entity != null && entity.EvaluateMask(this.visibilityMask))
            {
                base.OnTriggerExit(col);
            }
        }
    }
}
