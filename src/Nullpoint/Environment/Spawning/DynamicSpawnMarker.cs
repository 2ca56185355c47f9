/*
 * Gives subclasses fields for the spawned object and its T component.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment.Spawning
{
    public abstract class DynamicSpawnMarker<T> : SpawnMarker where T : MonoBehaviour
    {
        protected GameObject trackedSpawn;
        protected T handleComponent;
    }
}
