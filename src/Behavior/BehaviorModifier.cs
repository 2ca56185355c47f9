using System;
using RENNOTIA.Nullpoint;

namespace RENNOTIA.Behavior
{
    /// <summary>
    /// A lasting change an owner applies each frame while it is active. Saved as part of its
    /// owner's module and bound again through Deserialize.
    /// </summary>
    public abstract class BehaviorModifier
    {
        [NonSerialized]
        protected IModifyBehavior owner;

        [NonSerialized]
        private bool active;

        public bool Active
        {
            get { return active; }
        }

        public virtual void Activate(IModifyBehavior owner)
        {
            this.owner = owner;
            active = true;
        }

        public void Deactivate()
        {
            active = false;
        }

        public abstract void Update();

        /// <summary>
        /// The modifier is done: it stops and leaves its owner.
        /// </summary>
        protected void Complete()
        {
            Deactivate();
            owner.RemoveModifier(this);
        }

        public virtual void Deserialize(IModifyBehavior instantiatedOwner, CompoundEntity entity)
        {
            owner = instantiatedOwner;
        }
    }
}
