/**
 * Controller that handles the Crew menu. Child of the Character Menu.
 * There is one Crew Menu per Crewman, controlled by the CharacterMenu.
 */

using UnityEngine;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Modules;
using UnityEngine.UI;
using RENNOTIA.Nullpoint.Combat;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.SimpleSelect;
using RENNOTIA.Nullpoint.GameInput;

namespace RENNOTIA.Nullpoint.UI
{
    /// <summary>
    /// Shows one crewman's details and keeps the crew viewer transform following that crewman while
    /// the menu is open.
    /// </summary>
    public class CrewMenuGUIController : MenuGUIController 
    {
        #region INSPECTOR FIELDS
        [SerializeField] private SurvivorDetailUI _survivorDetailUI = null;
        [SerializeField] private Transform _crewViewer;
        [SerializeField] private Vector3 _crewViewerOffset = Vector3.zero;
        #endregion

        #region PRIVATE FIELDS

        private Transform _crewTransform;
        #endregion
        #region CORE
        //Functions that run first when a menu is opened
        private void OnEnable() {
            // Menu state makes CursorManager block selection changes and stop hover tracking while
            // the menu is open.
            if (CursorManager.current) {
                CursorManager.current.state = CursorManager.State.Menu;
            }
        }
        //Functions that run when a menu is closed
        private void OnDisable() {
            if (CursorManager.current) {
                // Closing always returns to Primary, even if the cursor was in Secondary before
                // the menu opened.
                CursorManager.current.state = CursorManager.State.Primary;
            }
        }
        #endregion
        #region PUBLIC FUNCTIONS

        // Used to update the menu. Activates the menu as well.
        public void Activate(CompoundEntity  crewEntity)
        {
            // Stored before Activate so that Update already has a target to follow once the menu
            // is enabled.
            _crewTransform = crewEntity.transform;
            Activate();

            _survivorDetailUI.SetEntity(crewEntity);
        }
        private void Update() {
            if (_crewTransform) {
                _crewViewer.position = _crewTransform.TransformPoint(_crewViewerOffset);
                // Turned 180 degrees about Y so that the viewer faces the crewman.
                _crewViewer.rotation = _crewTransform.rotation * Quaternion.Euler(0, 180, 0);
            }
        }
        #endregion
    }
}
