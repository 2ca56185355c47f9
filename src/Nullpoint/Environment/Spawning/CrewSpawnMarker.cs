/*
 * Spawns one crew agent at the marker's position and facing, requires it to carry
 * CrewAgentBehaviors, and keeps it in trackedSpawn so no second one is made while it exists.
 */
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Behavior;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment.Spawning
{
    public class CrewSpawnMarker : DynamicSpawnMarker<CrewAgentBehaviors>
	{
        private static readonly Notify Log = NotifyManager.GetInstance<CrewSpawnMarker>();

		protected override void Spawn(SpawnerData selectedData)
		{
			// Unity's bool check on a destroyed component is false, so a marker destroyed before
			// the event fires does nothing.
			if (!this) { return; }

			if (this.transform.parent == null || this.transform.gameObject.activeInHierarchy) 
			{
				if (this.trackedSpawn != null)
				{
					return;
				}

				this.trackedSpawn = selectedData.Instantiate();
				handleComponent = this.trackedSpawn.GetComponent<CrewAgentBehaviors>();
				if (handleComponent == null)
				{
					Log.Error(this, "Spawned object requires a component of type CrewAgentBehaviors.");
					Destroy(trackedSpawn);
					return;
				}
				this.trackedSpawn.transform.position = this.transform.position;
				this.trackedSpawn.transform.forward = this.transform.forward;

                Managers.LevelDirector.Instance.LogSpawn(selectedData.token);
			}
		}
    }
}
