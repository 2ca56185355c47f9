/*
 * Pickup label whose text, mouse-over elements and visibility are set through write-only
 * properties; its CanvasGroup alpha is reset to 0 each time it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Nullpoint.UI
{
    [RequireComponent(typeof(CanvasGroup))]
    public class PickupGUIController : MonoBehaviour
    {
        [SerializeField][Header( "GUI Reference" )]
        private Text _displayText;

        [SerializeField]
        private GameObject _mouseOverElements;

        private CanvasGroup _canvasGroup;

        /// <summary>
        /// Unassigned references are skipped, so setting the text or mouse-over without a target
        /// does nothing.
        /// </summary>
        public string DisplayText { set { if( _displayText ) _displayText.text = value; } }
        public bool MouseOver { set { if( _mouseOverElements ) _mouseOverElements.SetActive( value ); } }
        public bool Visible { set { gameObject.SetActive( value ); } }

        private void Awake()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
        }

        private void OnEnable()
        {
            _canvasGroup.alpha = 0;
        }
    }
}
