/*
 * Stores a level transition's pose, resource token and destination level index, and restores it by
 * instantiating the prefab found by token. The index is then written back onto the spawned
 * LevelTransitionIEO.
 */
using RENNOTIA.Nullpoint.Audio;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Data;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Serialization {
	[System.Serializable]
	public class LevelTransitionSave : EnvironmentSave {
		public int LevelIndex;

		public LevelTransitionSave() : base() { }

		public void Serialize(LevelTransitionIEO ieo) {
			this.Position = ieo.transform.position;
			this.EulerRotation = ieo.transform.eulerAngles;
			this.Token = ieo.Token;
			this.LevelIndex = ieo.LevelIndex;
		}

		public void Deserialize(SerializationManager manager) {
			// The prefab comes from the manager by token, and the new copy is placed at the saved
			// position and rotation.
			var source = (GameObject)manager.ObjectByToken(
				ResourceTypes.LevelTransitionToken, Token);
			var ieoGO = Object.Instantiate(
				source,
				Position,
				Quaternion.Euler(EulerRotation));
			if (!ieoGO) {
				// Throws if instantiation yields nothing or the instance has no LevelTransitionIEO
				// anywhere in its children.
				throw new NullpointSerializationException(manager,
				"Failed to generate instance for {0} : {1}",
				ResourceTypes.LevelTransitionToken,
				Token);
			}

			var transitionIEO = ieoGO.GetComponentInChildren<LevelTransitionIEO>();
			if (!transitionIEO) {
				throw new NullpointSerializationException(manager,
				"Failed to locate LevelTransitionIEO component for {0} : {1}",
				ResourceTypes.LevelTransitionToken,
				Token);
			}

			transitionIEO.LevelIndex = LevelIndex;
		}
	}
}
