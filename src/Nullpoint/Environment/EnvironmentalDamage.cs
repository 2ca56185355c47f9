/*
 * Damages destructible entities that enter this trigger, once per entry. The entity must pass the
 * aggro mask; the hit uses a fixed amount, with this object's position and transform as the
 * source. The collider is cached on first use, and the editor draws its bounds as a translucent
 * red box.
 */
using System;
using UnityEngine;
using RENNOTIA.Nullpoint.Entities;
using RENNOTIA.Nullpoint.Data;


namespace RENNOTIA.Nullpoint.Environment {
    [RequireComponent(typeof(Collider))]
    public class EnvironmentalDamage : MonoBehaviour {
        private Collider col;
        /// <summary>
        /// Fetched when the cached field is empty; OnValidate also refreshes it when the component
        /// changes in the editor.
        /// </summary>
        public Collider Collider {
            get {
                if (col == null) {
                    col = GetComponent<Collider>();
                }
                return col;
            }
        }

        public Visibility aggroMask;

        /// <summary>
        /// Applied once each time an entity enters; staying inside deals no further damage.
        /// </summary>
        public float damagePerCollision = 1f;

        private void OnValidate() {
            col = GetComponent<Collider>();
        }

        private void OnTriggerEnter(Collider other) {
            var ce = other.GetComponent<DestructableEntity>();
            if (ce != null && ce.EvaluateMask(aggroMask)) {
                // A new DamageData is built per hit, with damage effects off, the bleed-out flag
                // false, and the aggro mask reused as the damage layers.
                var dmg = new DamageData();
                dmg.damage = damagePerCollision;
                dmg.origin = transform.position;
                dmg.sourceTransform = transform;
                dmg.fromBleedOut = false;
                dmg.showDamageFX = false;
                dmg.damageLayers = aggroMask;
                ce.healthMod.RemoveHealth(dmg);
            }
        }

        private void OnDrawGizmos() {
            Gizmos.color = new Color(1, 0, 0, 0.25f);
            // extents are half sizes, so doubling them gives the full box.
            Gizmos.DrawCube(Collider.bounds.center, Collider.bounds.extents * 2f);
        }
    }
}
