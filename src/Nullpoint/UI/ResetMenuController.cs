/*
 * Records the current save's game name and seed each time the menu is enabled. ResetExperience
 * starts a new game with those values, and GotoMainMenu fires the main-screen trigger.
 */
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RENNOTIA.Nullpoint.UI
{
    public class ResetMenuController : MenuGUIController
    {
        private string _previousGameName;
        private int _previousSeed;

        private void OnEnable()
        {
            // Captured on enable rather than at reset, so a reset reuses the game that was active
            // when the menu opened.
            _previousGameName = NullpointApp.App.Save.CurrentGameName;
            _previousSeed = NullpointApp.App.Save.CurrentGameSeed;
        }

        public void ResetExperience()
        {
            NullpointApp.App.Save.StartNewGame( _previousGameName, _previousSeed );
        }

        public void GotoMainMenu()
        {
            GameStateMachine.Instance.SetTrigger( GameTrigger.GotoMainScreen );
        }
    }
}
