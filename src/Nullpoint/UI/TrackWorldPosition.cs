/*
 * Keeps a UI element over a world transform. Each LateUpdate projects the target with the world
 * camera. The screen point is converted into the parent rect's local space through the canvas
 * camera and applied as anchoredPosition. Moves under one unit on screen or in the anchor are
 * skipped. The component disables itself when the target, parent or world camera is missing. Track
 * sets a new target, re-enables the component and updates it at once.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.UI
{
    [RequireComponent( typeof(RectTransform) )]
    public class TrackWorldPosition : MonoBehaviour
    {
        /// <summary>
        /// Squared thresholds. Example: a shift of (0.6, 0.6) squares to 0.72, which is under 1, so
        /// it is ignored.
        /// </summary>
        const float MIN_SCREEN_MOVE_SQR           = 1f;
        const float MIN_ANCHOR_MOVE_SQR           = 1f;
        [SerializeField] Camera                 _worldCamera;
        [SerializeField] Transform              _worldTransform;
        [SerializeField] Camera                 _canvasCamera;
        RectTransform      _rectTransform;
        RectTransform      _parent;
        // Added to prevent jitter w/ child UI elements.
        Vector2            _lastCalculatedScreenPos;
        // Added to prevent jitter w/ child UI elements.
        Vector2            _lastCalculatedAnchor;
        
        void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
            _parent = _rectTransform.parent as RectTransform;
            // Falls back to the main camera when none is assigned.
            if ( !_worldCamera )
                _worldCamera = Camera.main;

            if ( !_worldTransform || !_parent || !_worldCamera )
                enabled = false;
        }

        void OnTransformParentChanged()
        {
            // The local-point conversion depends on the parent, so the cached parent must follow
            // reparenting.
            _parent = _rectTransform.parent as RectTransform;
        }

        void LateUpdate()
        {
            if ( !_worldTransform || !_parent || !_worldCamera )
            {
                enabled = false;
                return;
            }
                
            var screenPos = _worldCamera.WorldToScreenPoint( _worldTransform.position );
            // Optimize lots of UI overhead.
            if ( ( _lastCalculatedScreenPos - (Vector2)screenPos ).sqrMagnitude < MIN_SCREEN_MOVE_SQR )
                return;
            
            // Stored before the conversion, so the same screen point isn't converted again even if
            // the conversion fails.
            _lastCalculatedScreenPos = screenPos;
            // When the point can't be mapped onto the parent rect's plane, the element keeps its
            // old position.
            if ( RectTransformUtility.ScreenPointToLocalPointInRectangle( _parent, screenPos, _canvasCamera, out var anchoredPosition ) )
            {
                if ( ( _lastCalculatedAnchor - anchoredPosition ).sqrMagnitude < MIN_ANCHOR_MOVE_SQR )
                    return;
                _rectTransform.anchoredPosition = anchoredPosition;
                _lastCalculatedAnchor = anchoredPosition;
            }
        }

        public void Track( Transform worldTransform )
        {
            _worldTransform = worldTransform;
            enabled = _worldTransform && _parent && _worldCamera;
            // Runs right away so the element moves without waiting a frame. If a reference is
            // missing, LateUpdate disables the component again and returns.
            LateUpdate();
        }
    }
}
