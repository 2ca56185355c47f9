using RENNOTIA.DebugConsole.UGUI;
using UnityEngine;

namespace RENNOTIA.DebugConsole
{
    /// <summary>
    /// Shows or hides the debug panels on this object when the toggle key goes down.
    /// </summary>
    public class ToggleHandlerKeyboard : MonoBehaviour
    {
        [SerializeField] KeyCode _toggleKey = KeyCode.BackQuote;

        void Update()
        {
            if (Input.GetKeyDown(_toggleKey))
            {
                TogglePanels(gameObject);
            }
        }

        /// <summary>
        /// Flips each panel's enabled state; a panel mirrors it onto its content.
        /// </summary>
        internal static void TogglePanels(GameObject owner)
        {
            foreach (UGUIVirtualPanel panel in owner.GetComponents<UGUIVirtualPanel>())
            {
                panel.enabled = !panel.enabled;
            }
        }
    }
}
