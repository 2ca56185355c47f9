/*
 * Proximity trigger that also spawns an effect prefab when a crew entity enters. The effect
 * appears at the instantiation point, optionally with its rotation, or at this object when no
 * point is set. A one-shot trigger deactivates itself after its first entry.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment {
    public class FXProximityTrigger : ProximityTrigger {

        public GameObject fxPrefab;
        public Transform instantiationPoint;
        [Tooltip("Copies the rotation of instantiationPoint on instantiation of the Prefab.")]
        public bool copyRotation;

        [SerializeField]
        private bool oneShot;


        protected override void OnTriggerEnter(Collider col) {
            base.OnTriggerEnter(col);

            var ce = col.GetComponent<CompoundEntity>();
            // Only an entity whose visibility equals Visibility.Crew spawns the effect.
            if (ce != null && ce.VisibilityLayer == Visibility.Crew) {
                var instance = Instantiate(fxPrefab);
                if(instantiationPoint != null) {
                    instance.transform.position = instantiationPoint.position;
                    if(copyRotation) {
                        instance.transform.rotation = instantiationPoint.rotation;
                    }

                } else {
                    // Without an instantiation point, the effect keeps the prefab's own rotation.
                    instance.transform.position = transform.position;
                }
            }

            // This runs for any collider, crew or not, so a oneShot trigger switches off on the
            // first entry of anything.
            if (oneShot) {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Only forwards to the base class.
        /// </summary>
        protected override void OnTriggerExit(Collider col) {
            base.OnTriggerExit(col);
        }

    }
}
