/*
 * Makes a visible entity a hover-and-click target for the cursor system. Pointer enter reports the
 * entity and its cursor type to CursorManager, while pointer exit or disabling withdraws it. A
 * click passes the cursor type to the input controller as an interaction. The _entered flag pairs
 * each accepted enter with exactly one withdrawal.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using RENNOTIA.Nullpoint.Entities;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.GameInput;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.UI;

namespace RENNOTIA.Nullpoint.Modules
{
    [RequireComponent(typeof(VisibleEntity))]
    public class WorldUIModule : BaseModule<VisibleEntity>, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// Cursor to show when the cursor is hovering over this object.
        /// </summary>
        public CursorType Cursor;

        private int _initialLayer;
        private bool _entered = false;

        protected override void Awake()
        {
            base.Awake();
            // The layer is recorded so that an exit can tell a layer change from a genuine pointer
            // exit.
            _initialLayer = gameObject.layer;
        }

        void OnEnable()
        {
            NullpointInputModule.Instance.ForceActivationThisFrame();
        }

        void OnDisable()
        {
            if (_entered)
            {
                _entered = false;
                CursorManager.current.OnTargetDisable(transform);
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Outside the Primary state the enter is ignored and _entered stays false, so the
            // later exit reports nothing.
            if (CursorManager.current.state != CursorManager.State.Primary)
            {
                return;
            }

            // entering a world-ui gameobject
            _entered = true;
            CursorManager.current.OnPointerEnter(transform, Cursor);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (_entered)
            {
                _entered = false;
                if (gameObject.layer != _initialLayer)
                {
                    // we are still hovering, but due to layer switch we exit this world-ui element.
                    CursorManager.current.OnTargetDisable(transform);
                }
                else
                {
                    // we are exiting cleanly
                    CursorManager.current.OnPointerExit(transform, eventData.position);
                }
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            GameManager.current.InputController.OnClickInteract(Cursor);
        }
    }
}
