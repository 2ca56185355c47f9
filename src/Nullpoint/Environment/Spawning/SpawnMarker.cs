/*
 * Base for markers that spawn one SpawnerData entry per roll. In a DunGen level Awake finds the
 * enclosing Tile and, if spawnOnLevelGenerate is set, hooks Spawn into LevelGenerator.Initialized,
 * which OnDestroy removes. The parameterless Spawn picks an entry and hands it to the abstract
 * Spawn(SpawnerData), where subclasses instantiate and place it.
 */
using System.Collections.Generic;
using DunGen;
using RENNOTIA.Nullpoint.Core;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment.Spawning
{
    public abstract class SpawnMarker : VisibleEntity
    {
		[Tooltip("If True, this Component will hook into the LevelGenerator's Initialize event to call Spawn.")]
		[SerializeField]
		bool spawnOnLevelGenerate = true;
		/// <summary>
		/// Counts rolls that led to a Spawn(SpawnerData) call; Awake hooks the level event only
		/// while it is zero.
		/// </summary>
		private int spawnCount = 0;
        public List<SpawnerData> data;
        private Tile tile;

        protected override void Awake()
        {
            base.Awake();
            if (!GameManager.current.IsDungen)
            {
                return;
            }
            this.tile = this.GetComponentInParent<Tile>();
            if (spawnOnLevelGenerate && spawnCount == 0)
            {
                LevelGenerator.Initialized += Spawn;
            }
        }

        protected virtual void OnDestroy()
        {
            // Same flag as in Awake, so only a marker that could have hooked the event unhooks it,
            // keeping a destroyed marker from being called on a later initialization.
            if (GameManager.current.IsDungen)
            {
                LevelGenerator.Initialized -= this.Spawn;
            }
        }

        protected abstract void Spawn(SpawnerData selectedData);

        protected virtual void Spawn()
        {
            // A marker with no parent always proceeds; a parented one only when active in the
            // hierarchy.
            if (this.transform.parent == null || this.transform.gameObject.activeInHierarchy)
            {
                // if the holder for this marker is disabled, accept the failure.

                // two steps; probability check, and determine highest data to spawn

                float val = Random.value;

                List<SpawnerData> successfulProbs = new List<SpawnerData>();

                // An entry passes when the single roll is at or below its probability, and the
                // highest passing probability wins: with 0.2, 0.7 and 0.9, a roll of 0.5 picks 0.9
                // and a roll of 0.95 passes nothing. Probability 1 always passes, as Random.value
                // never exceeds 1.
                for (int i = 0; i < this.data.Count; ++i)
                {
                    // Rolling probability
                    if (val <= this.data[i].probability)
                    {
                        // Success
                        successfulProbs.Add(this.data[i]);
                    }
                    // Else failure
                }

                // With no passing entry nothing spawns and spawnCount stays unchanged.
                if (successfulProbs.Count > 0)
                {
                    if (successfulProbs.Count == 1)
                    {
                        Spawn(successfulProbs[0]);
                    }
                    else
                    {
                        // Find highest
                        SpawnerData selectedData = successfulProbs[0];

                        for (int i = 1; i < successfulProbs.Count; ++i)
                        {
                            // Strict > keeps the earliest of entries with equal probability.
                            selectedData = successfulProbs[i].probability > selectedData.probability ? successfulProbs[i] : selectedData;
                        }

                        Spawn(selectedData);
                    }
					spawnCount++;
                }
            }
        }

        private void OnDrawGizmos()
        {
            Vector3 units = new Vector3(0.5f, 0.0f, 0.5f);
            Gizmos.color = Color.red;
            Gizmos.DrawWireCube(this.transform.position, units);
            Gizmos.color = Color.red;
            Gizmos.DrawLine(this.transform.position, this.transform.position + (units * 0.5f));
            Gizmos.DrawLine(this.transform.position, this.transform.position + (units * -0.5f));
            Gizmos.DrawLine(this.transform.position, this.transform.position + Vector3.Scale(units, new Vector3(-0.5f, 0, 0.5f)));
            Gizmos.DrawLine(this.transform.position, this.transform.position + Vector3.Scale(units, new Vector3(0.5f, 0, -0.5f)));
        }
    }
}
