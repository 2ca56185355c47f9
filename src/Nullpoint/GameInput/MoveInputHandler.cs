/*
 * Routes pointer events from the object it sits on into selection and move commands. A left-button
 * drag draws and applies a box selection through Selections. Right-button presses, drags and
 * releases go to the game's InputController as move input. A click either runs the interaction for
 * the current cursor type or clears the selection. Middle-button events are ignored, and any other
 * button value throws ArgumentOutOfRangeException.
 */
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.SimpleSelect;
using UnityEngine;
using UnityEngine.EventSystems;

namespace RENNOTIA.Nullpoint.GameInput
{
    public class MoveInputHandler : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IEndDragHandler, IDragHandler
    {
        /// <summary>
        /// Set on every left-button drag event and cleared when the drag ends; while it is true,
        /// OnGUI draws the selection rectangle.
        /// </summary>
        private bool _selectionDragging = false;
        public void OnPointerClick(PointerEventData eventData)
        {
            // Read once so the left and right cases both act on the same cursor type.
            var cursorType = CursorManager.current.GetCursorType();
            // With a non-default cursor, a left click runs that cursor's interaction; with the
            // default cursor, it clears the selection only when Selections says empty clicks
            // should clear it.
            switch (eventData.button)
            {
                // Left Click
                case PointerEventData.InputButton.Left:
                        // First check any-click commands.
                        if (cursorType != CursorType.Default)
                            GameManager.current.InputController.OnClickInteract(cursorType);
                        else if (Selections.EmptyClickClears())
                            Selections.ClearSelection();
                        break;

                // Right Click
                case PointerEventData.InputButton.Right:
                    // A default-cursor right click does nothing here; move input comes only
                    // through the pointer down, drag and up handlers.
                    if (cursorType != CursorType.Default)
                        GameManager.current.InputController.OnClickInteract(cursorType);

                    break;

                // Middle Click
                case PointerEventData.InputButton.Middle:
                    break;

                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }


        public void OnPointerDown(PointerEventData eventData)
        {
            switch (eventData.button)
            {
                // Left Click
                case PointerEventData.InputButton.Left:
                    break;

                // Right Click
                case PointerEventData.InputButton.Right:
                    // A right-button press starts move input; the release reaches OnMovePointerUp
                    // through OnPointerUp, or through OnEndDrag when the press became a drag.
                    GameManager.current.InputController.OnMovePointerDown(eventData);
                    break;

                // Middle Click
                case PointerEventData.InputButton.Middle:
                    break;

                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            switch (eventData.button)
            {
                case PointerEventData.InputButton.Left:
                    break;

                case PointerEventData.InputButton.Right:
                    GameManager.current.InputController.OnMovePointerUp(eventData);
                    break;

                case PointerEventData.InputButton.Middle:
                    break;

                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            switch (eventData.button)
            {
                case PointerEventData.InputButton.Left:
                    _selectionDragging = true;
                    // Passes the drag's start and current screen positions; IsImmediateSelect
                    // decides whether the selection is applied on every drag event or only at drag
                    // end.
                    Selections.DragSelection(eventData.pressPosition, eventData.position, Selections.IsImmediateSelect());
                    break;

                case PointerEventData.InputButton.Right:
                    GameManager.current.InputController.OnMoveDrag(eventData);
                    break;

                case PointerEventData.InputButton.Middle:
                    break;

                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            switch (eventData.button)
            {
                case PointerEventData.InputButton.Left:
                    _selectionDragging = false;
                    // When selection is not immediate, the final rectangle is applied here, once,
                    // with true.
                    if(!Selections.IsImmediateSelect())
                        Selections.DragSelection(eventData.pressPosition, eventData.position, true);
                    break;

                case PointerEventData.InputButton.Right:
                    // A right drag's end is reported as a pointer-up, so move input sees the same
                    // release as a plain click.
                    GameManager.current.InputController.OnMovePointerUp(eventData);
                    break;

                case PointerEventData.InputButton.Middle:
                    break;
            
                default:
                throw new System.ArgumentOutOfRangeException();
            }
        }

        private void OnGUI()
        {
            // OnGUI can run several times per frame, so the box is drawn only while a left drag is
            // in progress.
            if (_selectionDragging) Selections.DrawGUI();
        }
    }
}
