/*
 * Spawns like its base, then destroys its own GameObject when oneShot is set, whether or not the
 * roll spawned anything.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment.Spawning
{
    public abstract class StaticSpawnMarker : SpawnMarker
    {
        [Tooltip("If True, this Component's GameObject will be deactivated immediately following the call to Spawn.")]
        [SerializeField]
        protected bool oneShot = true;

        protected override void Spawn()
        {
            base.Spawn();

            if (this.oneShot)
            {
                Destroy(this.gameObject);
            }
        }
    }
}
