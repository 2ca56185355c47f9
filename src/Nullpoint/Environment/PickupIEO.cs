using UnityEngine;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Modules;

namespace RENNOTIA.Nullpoint.Environment
{
    /// <summary>
    /// Abstract class for pickup IEOs to dynamically transition items from the environment to an inventory.
    /// </summary>
    /// <seealso cref="RENNOTIA.Nullpoint.Environment.IEO" />
    public abstract class PickupIEO : IEO
    {
        /// <summary>
        /// Overwritten in Awake by the component on this object, so an inspector assignment only
        /// matters if none is found there.
        /// </summary>
        public PickupGUIModule guiModule;

        /// <summary>
        /// The object hidden when the pickup is fully taken; may be a parent rather than this
        /// object.
        /// </summary>
        public GameObject root;

        /// <summary>
        /// Gets the item this IEO represents.
        /// </summary>
        public abstract Item Item { get; }

        /// <summary>
        /// Drop the item that this IEO represents.
        /// </summary>
        public abstract void Drop();

        /// <summary>
        /// Mark this IEO as equipped.
        /// </summary>
        public abstract void Equip();

        /// <summary>
        /// Generates the item state.
        /// </summary>
        /// <returns></returns>
        public abstract ItemState GenerateItemState();

        /// <summary>
        /// Gets the display name of the item this IEO represents.
        /// </summary>
        /// <returns>The item name.</returns>
        public virtual string GetItemName()
        {
            // Assumes an item is assigned; an empty pickup throws here.
            return Item.Name;
        }

        /// <summary>
        /// Gets the world position that Users interact with this IEO at.
        /// </summary>
        public override Vector3 InteractPosition
        {
            get { return transform.position; }
        }

        /// <summary>
        /// Gets the IEOType of this IEO.
        /// </summary>
        /// <value>
        /// The type of the ieo.
        /// </value>
        public override IEOType ieoType
        {
            get { return IEOType.Pickup; }
        }

        /// <summary>
        /// Sets whether interaction with this IEO is currently enabled,
        /// keeping its registration with the level director in sync.
        /// </summary>
        public override bool Interactive
        {
            get
            {
                return interactive;
            }
            protected set
            {
                // Tracking changes only on an actual transition, so repeated sets never track or
                // untrack twice.
                if (interactive != value)
                {
                    interactive = value;
                    if (interactive)
                    {
                        LevelDirector.Instance.Track<PickupIEO>(this);
                    }
                    else
                    {
                        LevelDirector.Instance.UnTrack<PickupIEO>(this);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the entity using this IEO.
        /// </summary>
        /// <value>
        /// The user.
        /// </value>
        public CompoundEntity User { get; protected set; }

        /// <summary>
        /// Determine whether the entity is currently interacting with this IEO.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <returns>
        /// true, if the IEO is actively interacting with the entity.
        /// </returns>
        public override bool IsInteracting(CompoundEntity entity)
        {
            return User == entity;
        }

        /// <summary>
        /// Handle event information regarding the registration of this Pickup IEO.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            guiModule = GetComponent<PickupGUIModule>();
            // Pickups that start interactive register with the director here, since the setter
            // fires only on later changes.
            if (Interactive)
            {
                LevelDirector.Instance.Track<PickupIEO>(this);
            }
        }

        /// <summary>
        /// Handle event information regarding the unregistration of this pickup IEO.
        /// </summary>
        protected virtual void OnDestroy()
        {
            // Untracks only while still interactive, which matches the setter having already
            // untracked disabled pickups.
            if (Interactive && !LevelDirector.ShuttingDown)
            {
                LevelDirector.Instance.UnTrack<PickupIEO>(this);
            }
        }
    }

    /// <summary>
    /// Abstract class for IEOs which can transition the Item it represents to and from an inventory.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <seealso cref="RENNOTIA.Nullpoint.Environment.IEO" />
    public abstract class PickupIEO<T> : PickupIEO where T : Item
    {
        public T item;

        public override Item Item
        {
            get
            {
                return item;
            }
        }

        /// <summary>
        /// Determines whether this instance can be interacted with by the provided UserEntity.
        /// </summary>
        /// <param name="entity">UserEntity interacting with this IEO.</param>
        /// <returns>
        /// True if interaction is successful.
        /// </returns>
        public override bool Interact(CompoundEntity entity)
        {
            if (!Interactive)
            {
                return false;
            }

            // Only one entity can claim a pickup at a time; subclasses release the claim once the
            // transfer resolves.
            if (User != null)
            {
                return false;
            }

            User = entity;
            if (Claimed != null)
            {
                Claimed(entity);
            }
            return true;
        }

        /// <summary>
        /// Breaks the interaction.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public override void BreakInteraction(CompoundEntity entity)
        {
            // A stranger breaking the interaction leaves the current user in place and logs an
            // error.
            if (User == entity)
            {
                User = null;
            }
            else
            {
                Log.Error(this, string.Format("Attempting to break interaction between the IEO '{0}' and the Entity '{1}', but it is not the current user!", name, entity.name));
            }
        }

        /// <summary>
        /// Cancels the interaction between this IEO and the provided Entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public override void Cancel(CompoundEntity entity)
        {
            // Unlike BreakInteraction, a cancel from a non-user is silently ignored.
            if (User == entity)
            {
                User = null;
            }
        }
    }
}
