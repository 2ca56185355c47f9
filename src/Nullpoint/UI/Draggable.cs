/*
 *  Draggable.cs
 *
 *  This is a way to control where items end up in a UI view that may not allow them to fit.
 *  
 *  Uses Unity Canvases, which is why it's under UGUI.
 *  The event system requires an object of type BaseEventData to track state rather than
 *  using things like OnMouseExit.
 * 
 *  There's a intermediary object between the character and persistent view that a character gets taken
 *  out of during the drag portion of the event. This is to have the drag render infront of everything essentially.
 *  But, it moves back when the event completes.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Core;

namespace RENNOTIA.Nullpoint.UI {
    /// <summary>
    /// Moves a UI element under a shared anchor while it is dragged, so it draws in front, then
    /// returns it to its old parent when the drag ends.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasGroup))]
    public class Draggable : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
        #region PUBLIC FIELDS
        
        /// <summary>
        /// Only one drag is tracked at a time. This is null when nothing is being dragged.
        /// </summary>
        public static Draggable ObjectBeingDragged;

        [Tooltip("If true, this draggable object will always snap back to its original position. " +
        "If false, the object will be able to be dragged around the screen normally.")]
        public bool SnapBack = true;
        #endregion

        #region PRIVATE FIELDS
        private static readonly Notify Log = NotifyManager.GetInstance<Draggable>();
        private static Transform _dragAnchorTransform;

        private Vector3 _startLocalPosition;
        private Transform _startParent;  
        private CanvasGroup _canvasGroup; //this is what moves the draggable, that doesn't need to be on the OBJ itself
        #endregion

        #region PUBLIC METHODS
        //For certain classes that need to be constructed before gameobjects are instatiated,
        public static void SetDragAnchor(DragAnchor anchor) {
            if(_dragAnchorTransform != null) {
                Log.Error(null, "Drag Anchor being set when it is already set.");
            }

            _dragAnchorTransform = anchor.transform;
        }
        #endregion

        #region CORE FUNCTIONS
        void Start() {
            _canvasGroup = GetComponent<CanvasGroup>();
        }

        /// <summary>
        /// Only the left button starts, moves or ends a drag, so a right-button drag never
        /// reparents the element.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData) {
            if(eventData.button != PointerEventData.InputButton.Left) { return; }

            GameManager.current.InputController.ClearUseOnMode();
            _startParent = transform.parent;
            _startLocalPosition = transform.localPosition; //localPosition will be the same if in anchor
            // worldPositionStays is true, so the element does not jump when it changes parent. A
            // DragAnchor must already be registered, otherwise it moves to the root.
            transform.SetParent(_dragAnchorTransform, true);
            ObjectBeingDragged = this;

            //this is done because there can be a Raycast queue issue
            //if it tries to hit the object on another drag anchor;
            //an alternative is matching the 'dragging layer' for certain objects, but this was more simple
            _canvasGroup.blocksRaycasts = false;
        }

        /*
         *  On Drag, the left mouse button must be in a DownClick state.
         */
        public void OnDrag(PointerEventData eventData) {
            if(eventData.button != PointerEventData.InputButton.Left) { return; }

            // Screen position is used directly as world position, which holds only on a
            // screen-space overlay canvas.
            transform.position = eventData.position;
        }

        public void OnEndDrag(PointerEventData eventData) {
            if(eventData.button != PointerEventData.InputButton.Left) { return; }

            //transform back into the anchor point
            transform.SetParent(_startParent, true);
            
            // Whether should snap back after being dragged
            if (SnapBack)
            {
                // The restore happens after reparenting so the saved local position applies to the
                // original parent.
                transform.localPosition = _startLocalPosition;
            }

            ObjectBeingDragged = null;
            _canvasGroup.blocksRaycasts = true;
        }
        #endregion
    }
}
