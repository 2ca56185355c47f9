using System;
using UnityEngine;

namespace RENNOTIA.Nullpoint.SimpleSelect
{
    /// <summary>
    /// Makes an entity pickable by the player: by click, portrait or drag rectangle. The selection
    /// itself is kept by <see cref="Selections"/>; this component only reports its part of it.
    /// </summary>
    public class Selectable : MonoBehaviour
    {
        [SerializeField] bool _selectable = true;

        CompoundEntity _entity;

        /// <summary>
        /// Raised when this joins the selection.
        /// </summary>
        public event Action SelectedEvent;

        /// <summary>
        /// Raised when this leaves the selection.
        /// </summary>
        public event Action DeselectedEvent;

        public CompoundEntity Entity
        {
            get
            {
                if (_entity == null)
                {
                    _entity = GetComponent<CompoundEntity>();
                }
                return _entity;
            }
        }

        /// <summary>
        /// False while the entity may not be picked, e.g. once it is dead, insane or not yet in
        /// the crew.
        /// </summary>
        public bool IsSelectable
        {
            get { return _selectable && isActiveAndEnabled; }
        }

        public bool IsSelected()
        {
            return Selections.Contains(this);
        }

        /// <summary>
        /// Making it unselectable also takes it out of the selection, even while changes are
        /// blocked.
        /// </summary>
        public void SetSelectable(bool selectable)
        {
            _selectable = selectable;
            if (!selectable)
            {
                Selections.Drop(this);
            }
        }

        internal void RaiseSelected()
        {
            if (SelectedEvent != null)
            {
                SelectedEvent();
            }
        }

        internal void RaiseDeselected()
        {
            if (DeselectedEvent != null)
            {
                DeselectedEvent();
            }
        }

        void OnEnable()
        {
            Selections.Register(this);
        }

        void OnDisable()
        {
            Selections.Unregister(this);
        }
    }
}
