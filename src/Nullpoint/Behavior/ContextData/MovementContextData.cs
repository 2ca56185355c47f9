using UnityEngine;

using RENNOTIA.Nullpoint.Behavior;

namespace RENNOTIA.Nullpoint.Behavior.ContextData
{
    /// <summary>
    /// Context data for entity movement
    /// </summary>
    public class MovementContextData : IPositionalContextData
    {
        /// <summary>
        /// The last known position of the target entity
        /// </summary>
        public Vector3 lastKnownPosition;

        /// <summary>
        /// The last known velocity of the target entity
        /// </summary>
        public Vector3 velocity;

        public Transform targetTransform;

        public VisibleEntity targetEntity;

        /// <summary>
        /// Constructor with position and velocity
        /// </summary>
        /// <param name="lastKnownPosition">Last known position of entity</param>
        /// <param name="velocity">Last known velocity</param>
        public MovementContextData(Vector3 lastKnownPosition, Vector3 velocity)
        {
            this.lastKnownPosition = lastKnownPosition;
            this.velocity = velocity;
        }

        /// <summary>
        /// Constructor with the entity with compiled position data
        /// </summary>
        /// <param name="entity">The entity that will be compiled into position data</param>
        public MovementContextData(CompoundEntity entity)
        {
            targetEntity = entity;
            targetTransform = entity.Position;
            lastKnownPosition = entity.Position.position;
            // Needs entity.controller; an entity without one throws here.
            velocity = entity.controller.velocity;
        }

        public Vector3 GetPosition()
        {
            return lastKnownPosition;
        }
    }
}
