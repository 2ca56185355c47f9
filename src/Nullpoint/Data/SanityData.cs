/*
 * Event data for a sanity loss: the amount lost, the entity that caused it, whether it came from a
 * tick, and a critical flag that defaults to false.
 */
using System;

namespace RENNOTIA.Nullpoint.Data
{
    [Serializable]
    public class SanityData
    {
        public float sanityLost;
        public VisibleEntity source;
        public bool fromTick;
        public bool critical;

        public SanityData(float sanityLost, VisibleEntity source, bool fromTick, bool critical = false)
        {
            this.sanityLost = sanityLost;
            this.source = source;
            this.fromTick = fromTick;
            this.critical = critical;
        }
    }
}
