/*
 * Icon that follows the cursor. Each LateUpdate places it at the mouse position plus offset, and
 * its Image is enabled or disabled together with this component.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.GameInput;

namespace RENNOTIA.Nullpoint.UI
{
    public class UseOnIcon : MonoBehaviour
    {
        public Vector3 offset;

        RectTransform rectTransform;
        public Image image;

        // Use this for initialization
        void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
            image = GetComponent<Image>();
        }
        
        public void SetImage( Sprite sprite )
        {
            image.sprite = sprite;
        }

        void OnEnable()
        {
            image.enabled = true;
        }
        
        void OnDisable()
        {
            image.enabled = false;
        }

        // Update is called once per frame
        void LateUpdate(  )
        {
            // The mouse position is in screen pixels, so offset is in pixels too.
            rectTransform.position = Input.mousePosition + offset;
        }
    }
}
