/*
 * Defines bit flags for hearable categories that combine with bitwise OR; for example, Crew|AI is
 * 0x03.
 */
using RENNOTIA.Core;
using System;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Hearing
{
    [Flags]
    public enum Hearable
    {
        Crew = 0x01,
        AI = 0x02,
        Pickup = 0x04,
        Interactive = 0x8,
        Destructable = 0x10,
        SystemInternal = 0x20
    }
}
