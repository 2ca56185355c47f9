using RENNOTIA.Nullpoint.Data;
using System;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Modules
{
    /// <summary>
    /// Produces a sanity penalty that shrinks with distance from this entity and broadcasts it to
    /// listeners.
    /// </summary>
    public class SanityBleederModule : BaseModule<VisibleEntity>
    {
        [Tooltip("Amount of Sanity that will be deducted per tick while this Entity is within LOS")]
        [SerializeField]
        private float maxSanityPenalty = 0;

        [Tooltip("Distance modifier for sanity")]
        [SerializeField]
        private float maxDistance = 0f;

        [SerializeField]
        private AnimationCurve influenceCurve = null;

        public Action<SanityData> SanityEvent;

        protected override void Awake() {
            base.Awake();
        }

        public float CalculateSanityPenalty(Vector3 worldPosition)
        {
            float distance = Vector3.Distance(Entity.Position.position, worldPosition);
            // Distance as a fraction of maxDistance; a maxDistance of 0 makes this infinity or
            // NaN.
            float influence = distance / maxDistance;

            // Past the radius there is no penalty, for example distance 12 with maxDistance 10.
            if (influence >= 1)
            {
                return 0;
            }

            // The curve is sampled at closeness: with maxDistance 10 and distance 2 it reads the
            // curve at 0.8.
            return maxSanityPenalty * influenceCurve.Evaluate(1 - influence);
        }

        /// <summary>
        /// Visualize the sanity radius
        /// </summary>
        void OnDrawGizmosSelected()
        {
            //Display our maximum influence radius
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(transform.position, maxDistance);
        }

        /// <summary>
        /// Notifies other interested classes in our current sanity penlaty that we dispatch this frame
        /// </summary>
        /// <param name="penalty">The current penalty we are inflicting this update</param>
        public void DispatchSanityEvent(float penalty)
        {
            SanityData data = new SanityData(penalty, Entity, true);

            if (SanityEvent != null)
            {
                SanityEvent(data);
            }
        }

        /// <summary>
        /// Clears event registration to prevent memory leaks when this module is removed
        /// NOTE: Currently cannot happen since modules are only added in the Awake function,
        /// and since modules must be added by the compoundEntity, we cannt cleanup since we
        /// don't subscribe to onRemoveModule events.
        /// </summary>
        public void Disable()
        {
            SanityEvent = null;
        }
    }
}
