using UnityEngine;

namespace RENNOTIA.DebugConsole
{
    /// <summary>
    /// Shows or hides the debug panels on this object when a touch with enough fingers begins.
    /// </summary>
    public class ToggleHandlerTouchInput : MonoBehaviour
    {
        [SerializeField] int _fingers = 3;
        bool _wasTouching;

        void Update()
        {
            bool touching = Input.touchCount >= _fingers;
            if (touching && !_wasTouching)
            {
                ToggleHandlerKeyboard.TogglePanels(gameObject);
            }
            _wasTouching = touching;
        }
    }
}
