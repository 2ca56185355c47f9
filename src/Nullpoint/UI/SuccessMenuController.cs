/*
 * Menu whose buttons fire state-machine triggers. ResetExperience goes to the substrate state, and
 * GotoMainMenu goes to the main screen.
 */
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RENNOTIA.Nullpoint.UI
{
    public class SuccessMenuController : MenuGUIController
    {
        public void ResetExperience()
        {
            GameStateMachine.Instance.SetTrigger( GameTrigger.GotoSubstrate );
        }

        public void GotoMainMenu()
        {
            GameStateMachine.Instance.SetTrigger( GameTrigger.GotoMainScreen );
        }
    }
}
