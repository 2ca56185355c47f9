using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace RENNOTIA.Nullpoint.SimpleSelect
{
    /// <summary>
    /// Makes an entity pickable by the player: by click, portrait or drag rectangle. The selection
    /// itself is kept by <see cref="Selections"/>; this component only reports its part of it.
    /// </summary>
    public class Selectable : MonoBehaviour, IPointerClickHandler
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

        /// <summary>
        /// A left click picks this one alone; with a multi-select key held it joins the selection,
        /// or leaves it if it was already in.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsSelectable)
            {
                return;
            }

            if (Selections.IsMultiPressed() && IsSelected())
            {
                Selections.RemoveSelection(this);
            }
            else
            {
                Selections.AddSelection(this, !Selections.IsMultiPressed());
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
