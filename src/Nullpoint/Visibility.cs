/*
 * Defines combinable visibility flags with the same bit values as Hearable; for example,
 * Interactive|Destructable is 0x18.
 */
#region INCLUDES
using RENNOTIA.Core;
using System;
using UnityEngine;
#endregion

#region NAMESPACE
namespace RENNOTIA.Nullpoint
{
    [Flags]
    public enum Visibility
    {
        Crew            = 0x01,
        AI              = 0x02,
        Pickup          = 0x04,
        Interactive     = 0x08,
        Destructable    = 0x10,
        SystemInternal  = 0x20
    }
}
#endregion
