/*
 * Lists the two input controller kinds, crew and ship, with Crew as zero.
 */
#region INCLUDES
using UnityEngine;
using UnityEngine.Analytics;
#endregion

#region NAMESPACE
namespace RENNOTIA.Nullpoint.GameInput
{
    public enum InputControllerType { Crew, Ship }
}
#endregion
