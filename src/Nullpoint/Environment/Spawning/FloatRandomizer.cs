/*
 * Passes the target a random float between min and max, using Random.value as the lerp factor.
 */
using RENNOTIA.Core;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment.Spawning
{
    public class FloatRandomizer : Randomizer<float>
    {
        public override void Randomize()
        {
            this.randomizable.Randomize(Mathf.Lerp(this.min, this.max, Random.value));
        }
    }
}
