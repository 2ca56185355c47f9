using System;

namespace RENNOTIA.Nullpoint.Modules
{
    [Flags]
    public enum Visibility : byte
    {
        None     = 0,

        /// <summary>
        /// Bit flags: ground and air for player and non-player viewers can be combined; Any sets
        /// all eight bits.
        /// </summary>
        PCGround = 1 << 0,
        NPCGround= 1 << 1,

        PCAir    = 1 << 2,
        NPCAir   = 1 << 3,

        Any      = 0xff,
    }

}
