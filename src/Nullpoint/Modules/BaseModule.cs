using RENNOTIA.Core;
using RENNOTIA.Behavior;
using RENNOTIA.Nullpoint.Actions;
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Nullpoint.Modules {

    /// <summary>
    /// Please use the generic form from now on.
    /// 
    /// This class limits the scope of understanding of the Module.
    /// This makes it harder to write Modules for larger entities, such as Destructibles.
    /// 
    /// Ex: public class BaseModule<T> : MonoBehaviour where T : Entity
    /// </summary>
    [System.Obsolete("Please use the Generic form of BaseModule instead. It limits the modules scope of understanding at the Entity level.")]
    public abstract class BaseModule : BaseModule<CompoundEntity> {
    }

    /// <summary>
    /// Base for components that reach their entity through Entity, typed as T.
    /// </summary>
    public abstract class BaseModule<T> : MonoBehaviour where T : VisibleEntity {
        #region Properties

        /// <summary>
        /// An easily identifiable name for logging and debug purposes.
        /// </summary>
        public string RichTextName {
            get { return Entity.RichTextName; }
        }

        /// <summary>
        /// A reference to a CompoundEntity on the GameObject this Module 
        /// is Attached To.
        /// 
        /// This should never be null because this Module requires that the
        /// GameObject its Attached to have an attached CompoundEntity.
        /// </summary>
        public T Entity {
            get;
            protected set;
        }

        #endregion

        #region Methods

        protected virtual void Awake() {
            // Entity is set in Awake, so subclasses that override Awake have to call base.Awake
            // before using it.
            Entity = GetComponent<T>();
        }

        #endregion
    }

}
