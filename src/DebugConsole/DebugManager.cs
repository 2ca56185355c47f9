using UnityEngine;

namespace RENNOTIA.DebugConsole
{
    /// <summary>
    /// Scene component that brings up the debug console and command bar; both survive scene
    /// loads, so a later manager finds them and builds no second pair.
    /// </summary>
    public class DebugManager : MonoBehaviour
    {
        protected virtual void Awake()
        {
            if (ConsoleController.current != null)
            {
                return;
            }

            VisualBuilder.CreateConsole();
            VisualBuilder.CreateCommandBar();
        }
    }
}
