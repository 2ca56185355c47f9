/*
 * Lists when a GUI element is shown: never, only when selected, or always.
 */
#region INCLUDES
using RENNOTIA.AssetManagment;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Entities;
using UnityEngine;
using UnityEngine.UI;

#endregion

#region NAMESPACE
namespace RENNOTIA.Nullpoint.UI
{
    public enum GUIElementDisplayType { Never, WhenSelected, Always }
}
#endregion
