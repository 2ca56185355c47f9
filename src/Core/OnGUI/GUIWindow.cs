using System;
using UnityEngine;

namespace RENNOTIA.Core.OnGUI
{
    /// <summary>
    /// A draggable immediate-mode window with collapse and close buttons in its title bar; the
    /// owner draws the content through the draw callback, which receives whether the window is
    /// expanded and the area below the title bar.
    /// </summary>
    public class GUIWindow : MonoBehaviour
    {
        static int _nextId = 0x4E50;

        int _id;
        string _title;
        Rect _rect;
        Action<bool, Rect> _draw;
        GUISkin _skin;
        Action _onClose;
        bool _expanded = true;

        /// <summary>
        /// 'skin' may be null to keep the current skin; 'onClose' runs when the close button is
        /// pressed.
        /// </summary>
        public void Init(string title, Rect rect, Action<bool, Rect> draw, GUISkin skin, Action onClose)
        {
            _id = _nextId++;
            _title = title;
            _rect = rect;
            _draw = draw;
            _skin = skin;
            _onClose = onClose;
        }

        void OnGUI()
        {
            if (_draw == null)
            {
                return;
            }

            GUISkin previous = GUI.skin;
            if (_skin != null)
            {
                GUI.skin = _skin;
            }
            _rect = GUI.Window(_id, _rect, DrawWindow, _title);
            GUI.skin = previous;
        }

        void DrawWindow(int id)
        {
            float size = OnGUIUtils.BUTTON_HEIGHT;
            if (GUI.Button(new Rect(_rect.width - size * 2 - 4, 0, size, size), _expanded ? "-" : "+"))
            {
                _expanded = !_expanded;
            }
            if (GUI.Button(new Rect(_rect.width - size - 2, 0, size, size), "x") && _onClose != null)
            {
                _onClose();
                return;
            }

            _draw(_expanded, new Rect(0, size, _rect.width, _rect.height - size));
        }
    }
}
