using RENNOTIA.Nullpoint.Behavior;
using UnityEngine;
using UnityEngine.Events;

namespace RENNOTIA.Nullpoint.Modules.IEO
{
    /// <summary>
    /// Base for items with a use action; listeners hook ItemUsed to react.
    /// </summary>
    public class ComplexItemHandleModule : BaseModule<VisibleEntity>
    {
        public UnityEvent ItemUsed = new UnityEvent();

        /// <summary>
        /// Called when the item is used (e.g. via use command)
        /// </summary>
        public virtual void UseItem()
        {
            ItemUsed.Invoke();
        }
    }
}
