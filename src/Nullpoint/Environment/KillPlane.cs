using UnityEngine;
using RENNOTIA.Nullpoint.Modules;

namespace RENNOTIA.Nullpoint.Environment {
    /// <summary>
    /// The trigger plane under the level: any living entity whose hit box falls into it is killed
    /// outright. Clicks that land on it mean "off the level" to the input code.
    /// </summary>
    [RequireComponent(typeof(Collider))]
    public class KillPlane : MonoBehaviour {
        public static KillPlane current;

        private void Awake() {
            current = this;
        }

        private void OnDestroy() {
            if (current == this) {
                current = null;
            }
        }

        private void OnTriggerEnter(Collider other) {
            HitBoxModule hitBox = other.GetComponent<HitBoxModule>();
            if (hitBox != null && hitBox.Entity != null && hitBox.Entity.healthMod != null && !hitBox.Entity.healthMod.IsDead()) {
                hitBox.Kill(this);
            }
        }
    }
}
