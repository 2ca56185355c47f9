/*
 * Defines the vignette editor's clipboard. It copies nodes together with their positions, reports
 * whether paste data exists, and draws a preview. Pasting or duplicating goes through a data
 * controller and yields a paste result.
 */
using System.Collections.Generic;
using UnityEngine;
using LanleVan.Vignette.Graph;

namespace LanleVan.Vignette.VignettitorCore
{
    public interface IVignetteClipboard
    {
        /// <summary>
        /// Renders UI description about the contents of the clipboard
        /// </summary>
        void DrawClipboardPreview();
        bool HasPasteData();

        void Copy(List<VignetteNode> nodes, List<Vector2> positions);
        VignettePasteResult Paste(VignettitorDataController dataController);
        VignettePasteResult Duplicate(List<VignetteNode> nodes, List<Vector2> positions, VignettitorDataController dataController);
    }
}
