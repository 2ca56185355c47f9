using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.Nullpoint.SimpleSelect
{
    /// <summary>
    /// The player's current selection of <see cref="Selectable"/>s, in the order they were picked.
    /// While change is blocked (a menu is open) the player's additions, removals, clears and drags
    /// are ignored.
    /// </summary>
    public static class Selections
    {
        /// <summary>
        /// Every enabled Selectable, the candidates of a drag rectangle.
        /// </summary>
        static readonly List<Selectable> _all = new List<Selectable>();
        static readonly List<Selectable> _selected = new List<Selectable>();

        static bool _blockChange;

        /// <summary>
        /// When true a drag selects while it moves; otherwise only when it ends.
        /// </summary>
        static bool _immediateSelect = false;

        static Rect _dragRect;

        public static Selectable[] GetSelected()
        {
            return _selected.ToArray();
        }

        public static int GetSelectionCount()
        {
            return _selected.Count;
        }

        public static bool IsChangeBlocked()
        {
            return _blockChange;
        }

        public static void SetBlockChange(bool block)
        {
            _blockChange = block;
        }

        public static bool IsImmediateSelect()
        {
            return _immediateSelect;
        }

        /// <summary>
        /// Shift or Control held: a pick adds to or toggles within the selection instead of
        /// replacing it.
        /// </summary>
        public static bool IsMultiPressed()
        {
            return Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)
                || Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
        }

        /// <summary>
        /// A click on empty ground clears the selection unless a multi-select key is held.
        /// </summary>
        public static bool EmptyClickClears()
        {
            return !IsMultiPressed();
        }

        public static void AddSelection(Selectable selectable, bool clearOthers)
        {
            AddSelection(new[] { selectable }, clearOthers);
        }

        /// <summary>
        /// Adds the active ones of 'selectables' (destroyed entries are skipped); with
        /// 'clearOthers' everything else leaves the selection first.
        /// </summary>
        public static void AddSelection(Selectable[] selectables, bool clearOthers)
        {
            if (_blockChange)
            {
                return;
            }

            if (clearOthers)
            {
                for (int i = _selected.Count - 1; i >= 0; i--)
                {
                    if (System.Array.IndexOf(selectables, _selected[i]) < 0)
                    {
                        Drop(_selected[i]);
                    }
                }
            }

            foreach (Selectable selectable in selectables)
            {
                if (selectable != null && selectable.isActiveAndEnabled && !_selected.Contains(selectable))
                {
                    _selected.Add(selectable);
                    selectable.RaiseSelected();
                }
            }
        }

        public static void RemoveSelection(Selectable selectable)
        {
            if (!_blockChange)
            {
                Drop(selectable);
            }
        }

        public static void ClearSelection()
        {
            if (_blockChange)
            {
                return;
            }

            for (int i = _selected.Count - 1; i >= 0; i--)
            {
                Drop(_selected[i]);
            }
        }

        /// <summary>
        /// Keeps the screen rectangle spanned by 'from' and 'to' for DrawGUI; with 'apply' the
        /// selectables whose position shows inside it on the main camera become the selection
        /// (added to it while a multi-select key is held).
        /// </summary>
        public static void DragSelection(Vector2 from, Vector2 to, bool apply)
        {
            _dragRect = new Rect(Mathf.Min(from.x, to.x), Mathf.Min(from.y, to.y), Mathf.Abs(to.x - from.x), Mathf.Abs(to.y - from.y));
            Camera cam = Camera.main;
            if (!apply || cam == null || _blockChange)
            {
                return;
            }

            List<Selectable> inside = new List<Selectable>();
            foreach (Selectable selectable in _all)
            {
                Vector3 point = cam.WorldToScreenPoint(selectable.transform.position);
                if (point.z > 0f && _dragRect.Contains(new Vector2(point.x, point.y)) && selectable.IsSelectable)
                {
                    inside.Add(selectable);
                }
            }
            AddSelection(inside.ToArray(), !IsMultiPressed());
        }

        /// <summary>
        /// Draws the rectangle of the last drag (GUI space has y downwards).
        /// </summary>
        public static void DrawGUI()
        {
            GUI.Box(new Rect(_dragRect.xMin, Screen.height - _dragRect.yMax, _dragRect.width, _dragRect.height), GUIContent.none);
        }

        internal static bool Contains(Selectable selectable)
        {
            return _selected.Contains(selectable);
        }

        /// <summary>
        /// Takes 'selectable' out of the selection whether or not change is blocked.
        /// </summary>
        internal static void Drop(Selectable selectable)
        {
            if (_selected.Remove(selectable))
            {
                selectable.RaiseDeselected();
            }
        }

        internal static void Register(Selectable selectable)
        {
            _all.Add(selectable);
        }

        internal static void Unregister(Selectable selectable)
        {
            _all.Remove(selectable);
            Drop(selectable);
        }
    }
}
