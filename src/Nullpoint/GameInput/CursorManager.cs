/*
 *	CursorManager.cs
 *	This should be placed on a blank gameobject that will house all player cursor variabels.
 *
 *  Outside cursors are used to determine whether player is hovering over a target and to access type information by
 * various GUIs, like selection indicators.
 */

using UnityEngine;
using System;

using RENNOTIA.Core;
using RENNOTIA.Messenger;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.SimpleSelect;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Combat;

namespace RENNOTIA.Nullpoint.GameInput
{
	/// <summary>
	/// Holds the hovered target and the hardware cursor image. Targets report enter, exit and
	/// disable events here, and commands read the target back through GetCursorTarget.
	/// </summary>
	public class CursorManager : MonoBehaviour
	{
        public enum State { Primary, Secondary, Menu }
        
		/// <summary>
		/// Set in Start, so lookups made during another object's Awake see null.
		/// </summary>
		public static CursorManager current;

        #region PUBLIC TAGS
        public const string TAG_PLAYER   = "Player";
        public const string TAG_ENEMY    = "Enemy";
        public const string TAG_INTERACT = "Interact";
        public const string TAG_PICKUP   = "Pickup";
		public const string TAG_DESTRUCTABLE = "Destructable";
        #endregion

		// Textures that represent cursor variations
		public Texture2D Cursor_Default;
		public Texture2D Cursor_Attack;
		public Texture2D Cursor_Interact;
        public Texture2D Cursor_Pickup;
		public Texture2D Cursor_Unavailable;

		// The Hotspots for different cursor types
		public Vector2 Default_hotSpot = Vector2.zero;
		public Vector2 Attack_hotSpot = Vector2.zero;
		public Vector2 Interact_hotSpot = Vector2.zero;
        public Vector2 Pickup_hotSpot = Vector2.zero;
		public Vector2 Unavailable_hotSpot = Vector2.zero;

		// Cursor rendering settings
		public CursorMode softwareCursor = CursorMode.Auto;
		public LayerMask EntityMask;

		// Mag filter
		public float magnetismDistance = 15.0f;
      
        #region PRIVATE FIELDS
		
		// Global Cursor State
		private CursorType Type;

		// Trackers
		private Camera cam;

		// Used by Selector to manage if player is hovering over a cursor hotspot
		private Transform  _cursorTarget;
        /// <summary>
        /// A target stays active for a short time after the pointer leaves it. See
        /// magnetismDistance in ProcessCursorHover.
        /// </summary>
        private bool       _overCursorTarget;
        private Vector2    _lastPositiveMouseOver = Vector2.zero;
        #endregion
    
        #region Public Properties
        public State state { get; set; }
        #endregion

        #region CORE FUNCTIONS
        void Start() {
			current = this;
			Type = CursorType.Default;
			Cursor.SetCursor(Cursor_Default, Default_hotSpot, softwareCursor);

            cam = Camera.main;
		}

		/// <summary>
		/// The block state is checked every frame before hover. In Menu or Secondary state the
		/// hover target is not dropped by distance.
		/// </summary>
		void Update() {
            CheckBlockSelections();
            
            if(state == State.Primary) {
                ProcessCursorHover();
            }
        }

        /*
         *  Some view states like primary, should not block selections.
         * Whereas groups menus and character menus should by blocking change.
         */
        private void CheckBlockSelections() {
            // Runs only on the transition into the blocked state. It resets the cursor and forgets
            // the target once.
            if(state == State.Menu) {
                if (!Selections.IsChangeBlocked()) {
                    Selections.SetBlockChange(true);
                    SetCursorType(CursorType.Default);
                    _cursorTarget = null;
                }
            }
            else {
                if (Selections.IsChangeBlocked()) {
                    Selections.SetBlockChange(false);
                }
            }
        }

        #endregion

        #region PRIVATE METHODS

        //invoked from cursor target object
        public void OnPointerEnter(Transform entityTransform, CursorType cursor) {
            _overCursorTarget = true;

            // Re-entering the same target refreshes the over flag without resetting the cursor
            // image.
            if (entityTransform == _cursorTarget) {
                return;
            }

            _cursorTarget = entityTransform;
            SetCursorType(cursor);      
        }
        
        //invoked from cursor target object
        public void OnPointerExit(Transform entityTransform, Vector2 eventPosition) {
            // An exit from a target other than the current one is ignored, so moving quickly
            // between overlapping targets keeps the newest one.
            if (entityTransform != _cursorTarget) {
                return;
            }

            _overCursorTarget = false;
            _lastPositiveMouseOver = eventPosition;
        }

        // Called if/once cursor target object is disabled for any reason;
        // disables the cursor.
        public void OnTargetDisable(Transform entityTransform) {
            if(entityTransform != _cursorTarget) {
                return;
            }

            _overCursorTarget = false;
            _cursorTarget = null;
			SetCursorType(CursorType.Default);
        }

        // Sets the cursor state based on whether player is hovering over cursor hotspot
        void ProcessCursorHover()
        {
            int numSelectableUnits = Selections.GetSelectionCount();

            if (_cursorTarget != null)
            {
                // The target is dropped when nothing is selected, or when the pointer has left it
                // and moved more than magnetismDistance pixels from the exit point. With the
                // default of 15, an exit at (100,100) keeps the target until the pointer passes
                // roughly (115,100).
                if(numSelectableUnits == 0 || ( !_overCursorTarget && 
                    (Vector2.Distance(Input.mousePosition, _lastPositiveMouseOver) > magnetismDistance) )) {
                    _cursorTarget = null;
					SetCursorType(CursorType.Default);
                }
            }
        }
        #endregion

        #region Functions
        
		public Transform GetCursorTarget() {
			return _cursorTarget;
		}

        /// <summary>
        /// Returns null when there is no target or the target lacks a component of type T.
        /// </summary>
        public T GetCursorTarget<T>() where T : MonoBehaviour {
            if(_cursorTarget == null) {
                return null;
            }

            return _cursorTarget.GetComponent<T>();
        }
		
		private void SetCursorType(CursorType newType) {
			// Sets the game's mouse cursor type
			// hotspot = pixel location of crosshair

			if (newType != Type) {
                switch(newType) {
                    case CursorType.Default:
                        Type = CursorType.Default;
                        Cursor.SetCursor(Cursor_Default, Default_hotSpot, softwareCursor);
                        break;
                    
                    case CursorType.Attack:
                        Type = CursorType.Attack;
                        Cursor.SetCursor(Cursor_Attack, Attack_hotSpot, softwareCursor);
                        break;
                    
                    case CursorType.Interact:
                        Type = CursorType.Interact;
                        Cursor.SetCursor(Cursor_Interact, Interact_hotSpot, softwareCursor);
                        break;
                    
                    case CursorType.Pickup:
                        Type = CursorType.Pickup;
                        Cursor.SetCursor(Cursor_Pickup, Pickup_hotSpot, softwareCursor);
                        break;
                    
                    case CursorType.Unavailable:
                        Type = CursorType.Unavailable;
                        Cursor.SetCursor(Cursor_Unavailable, Unavailable_hotSpot, softwareCursor);
                        break;
                }
			}
		}

		public CursorType GetCursorType() {
			return Type;
		}
        #endregion
    }
}
