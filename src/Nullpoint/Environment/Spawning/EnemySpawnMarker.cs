/*
 * Instantiates the selected enemy prefab at the marker's position and facing, names it with a
 * running count, records the marker as the agent's spawn location, and reports the spawn to the
 * LevelDirector.
 */
using RENNOTIA.Nullpoint.Combat;
using RENNOTIA.Nullpoint.Core;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment.Spawning
{
    public class EnemySpawnMarker : SpawnMarker
    {
        /// <summary>
        /// Static, so the count is shared by all enemy markers: the third enemy spawned by any of
        /// them gets the suffix (2).
        /// </summary>
        static int numSpawns = 0;
        protected override void Awake()
        {
            base.Awake();
        }

        protected override void Spawn(SpawnerData selectedData)
        {
            if (this.transform.parent == null || this.transform.parent.gameObject.activeSelf)
            {
                GameObject obj = selectedData.Instantiate();
                obj.name = selectedData.token.Prefab.name + " (" + numSpawns + ")";
                numSpawns++;
                obj.transform.position = this.transform.position;
                obj.transform.forward = this.transform.forward;
                CompoundEntity entity = obj.GetComponent<CompoundEntity>();
                if (entity != null)
                {
                    entity.agent.spawnLocation = this.transform;
                }
                Managers.LevelDirector.Instance.LogSpawn(selectedData.token);
            }
        }
    }
}
