/*
 * Lists the cursor kinds, with Default as the zero value.
 */
#region INCLUDES
using UnityEngine;
#endregion

#region NAMESPACE
namespace RENNOTIA.Nullpoint.GameInput
{
    public enum CursorType { Default, Attack, Interact, Pickup, Unavailable }
}
#endregion
