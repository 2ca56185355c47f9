/*
 * Bundles a filter string and a scroll offset as a mutable struct, so edits to a copy never reach
 * the original.
 */
using UnityEngine;

namespace RENNOTIA.Core.OnGUI
{
    public struct FilteredButtonListState
    {
        public string filterText;
        public Vector2 scroll;
    }
}
