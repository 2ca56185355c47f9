/*
 * Saves a monster as a compound entity whose prefab is looked up by its token under the Monster
 * resource type.
 */
using System.Collections.Generic;
using RENNOTIA.Nullpoint.Audio;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Entities;
using RENNOTIA.Nullpoint.Data;
using UnityEngine;
namespace RENNOTIA.Nullpoint.Serialization {
	public class MonsterSave : CompoundEntitySave {
		public MonsterSave() : base() { }

		protected override GameObject GetPrefab(SerializationManager manager) {
			return manager.ObjectByToken(ResourceTypes.Monster,
				Token) as GameObject;
		}

		#region Serialization

		/// <summary>
		/// Copies the token first, then runs the shared compound entity serialization with the
		/// reference lookup.
		/// </summary>
		public void Serialize(MonsterId monsterId, Dictionary<Object, int> referenceLookup) {
			Token = monsterId.Token;
			Serialize(monsterId.CompoundEntity, referenceLookup);
		}

		#endregion // Serialization
	}
}
