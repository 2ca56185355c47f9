/*
 * Publishes the most recently awoken instance as a static current, which Tooltip uses as the
 * parent for its copies.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.UI
{
    public class TooltipGUIManager : MonoBehaviour
    {
        [HideInInspector]
        public static TooltipGUIManager current;

        private void Awake()
        {
            current = this;
        }
    }
}
