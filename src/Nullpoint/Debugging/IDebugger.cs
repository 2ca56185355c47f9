/*
 * Declares a debugger contract whose only member toggles its visibility.
 */
#region INCLUDES
using System;

using Formatter = RENNOTIA.Core.INotifyFormatter;
using UnityObject = UnityEngine.Object;
#endregion

#region NAMESPACE
namespace RENNOTIA.Nullpoint.Debugging
{
    public interface IDebugger
    {
        void ToggleVisibility();
    }
}
#endregion
