/*
 * A menu entry holding an icon, label text and a MenuAction; Execute runs that action.
 */
using RENNOTIA.Nullpoint.Core;
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Nullpoint.UI
{
    public class MenuGUIOption : MonoBehaviour
    {
        public MenuAction action;
        public Image      Icon;
        public Text       OptionText;

        public void Execute()
        {
            action.Execute();
        }
    }
}
