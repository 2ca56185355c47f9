/*
 * Holds the Text component into which a tooltip writes its note body.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Nullpoint.UI
{
    public class TooltipGUIController : MonoBehaviour
    {
        public Text NoteText;
    }
}
