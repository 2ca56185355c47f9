using UnityEngine;
using System.Collections.Generic;

namespace RENNOTIA.Nullpoint.Environment
{
        /// <summary>
        /// Abstract base class for IEOs which allow multiple agents to interact with it.
        /// </summary>
        /// <seealso cref="RENNOTIA.Nullpoint.Environment.IEO" />
        public abstract class MultiAgentIEO : IEO
        {
                /// <summary>
                /// The position that Users can interact with this IEO.
                /// </summary>
                public override Vector3 InteractPosition
                {
                        get
                        {
                                return this.transform.position;
                        }
                }

                /// <summary>
                /// All of the Users of this IEO.
                /// </summary>
                public List<CompoundEntity> Users
                {
                        get
                        {
                                // Returns a copy, so callers can iterate or change it without
                                // altering who is interacting.
                                return new List<CompoundEntity>(users);
                        }
                }

                /// <summary>
                /// The entities using the IEO
                /// </summary>
                protected List<CompoundEntity> users;

                /// <summary>
                /// The number of agents that can simultaneously interact with this IEO.
                /// </summary>
                [Tooltip("The number of agents that can simultaneously interact with this IEO.")]
                [SerializeField]
                private int capacity = 1;

                /// <summary>
                /// The type of IEO. Used for behavior checks.
                /// </summary>
                public override IEOType ieoType
                {
                        get
                        {
                                return IEOType.Multi;
                        }
                }

                /// <summary>
                /// Determine whether the entity is currently interacting with this IEO.
                /// </summary>
                /// <param name="entity">The entity.</param>
                /// <returns>
                /// true, if the IEO is actively interacting with the entity.
                /// </returns>
                public override bool IsInteracting(CompoundEntity entity)
                {
                        return users.Contains(entity);
                }

                /// <summary>
                /// Gets the maximum number of entities that can simultaneously interact with this IEO.
                /// </summary>
                /// <value>
                /// The interaction capacity.
                /// </value>
                public int Capacity
                {
                        get { return capacity; }
                }

                /// <summary>
                /// Handle registration of the multi entity array.
                /// </summary>
                protected override void Awake()
                {
                        base.Awake();
                        // Capacity only presizes the list here; nothing in this class refuses an
                        // entity once the list is full.
                        users = new List<CompoundEntity>(capacity);
                }

                /// <summary>
                /// Determines whether this instance is full.
                /// </summary>
                /// <returns>
                ///   <c>true</c> if this instance is full; otherwise, <c>false</c>.
                /// </returns>
                public bool IsFull()
                {
                        // Uses equality, so a count that somehow passes capacity would no longer
                        // report full.
                        return users.Count == capacity;
                }

                /// <summary>
                /// Called when something causes the interaction to be cancelled for all users.
                /// </summary>
                public virtual void Cancel()
                {
                        // Clears every user without notifying them individually; subclasses that
                        // track per-user state override this.
                        users.Clear();
                }

                /// <summary>
                /// Called when something causes the interaction between the provided entity and
                /// this IEO to cancel.
                /// </summary>
                /// <param name="entity">The UserEntity that cancelled interaction.</param>
                public override void Cancel(CompoundEntity entity)
                {
                        users.Remove(entity);
                }

                /// <summary>
                /// Called when the interaction with the provided entity is revoked: it stops
                /// being a user.
                /// </summary>
                /// <param name="entity">The entity.</param>
                public override void BreakInteraction(CompoundEntity entity)
                {
                        users.Remove(entity);
                }
        }
}
