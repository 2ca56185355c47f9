/*
 * Passes the target a random int from min to max inclusive; the +1 offsets the exclusive int upper
 * bound of Random.Range, so min 2, max 4 yields 2, 3 or 4.
 */
using RENNOTIA.Core;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment.Spawning
{
    public class IntRandomizer : Randomizer<int>
    {
        public override void Randomize()
        {
            this.randomizable.Randomize(Random.Range(this.min, this.max + 1));
        }
    }
}
