/*
 * Base class for menus that shows or hides the menu together with an optional click blocker.
 * Dismiss does nothing when the menu is already inactive, and in that case the blocker is left as
 * it is.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.UI
{
    public class MenuGUIController : MonoBehaviour
    {
        public GameObject ClickBlocker { get; set; }

        public void Activate()
        {
            gameObject.SetActive(true);
            if (ClickBlocker)
            {
                ClickBlocker.SetActive(true);
            }
        }

        public void Activate(Vector3 rectPos)
        {
            Activate();
            // The menu is positioned after it is activated, at the given world position.
            transform.position = rectPos;
        }

        public virtual void Dismiss()
        {
            if (!gameObject.activeSelf) return;
            gameObject.SetActive(false);
            if (ClickBlocker)
            {
                ClickBlocker.SetActive(false);
            }
        }
    }
}
