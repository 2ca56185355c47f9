/*
 * Ends the map experience by asking the game's menu manager to show the success screen.
 */
using RENNOTIA.Nullpoint.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RENNOTIA.Nullpoint.UI
{
    public class LeaveMapButtonController : MonoBehaviour
    {
        public void EndExperience()
        {
            GameManager.current.MenuManager.InitializeSuccessScreen();
        }
    }
}
