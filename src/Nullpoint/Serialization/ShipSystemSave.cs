/*
 * Records a ship system module's token and then its entity's state through the inherited
 * compound-entity Serialize. Instances are not built from a prefab: GetPrefab throws, so any base
 * path that instantiates from a prefab fails for this type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Entities;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace RENNOTIA.Nullpoint.Serialization
{
	public class ShipSystemSave : CompoundEntitySave
	{
		protected override GameObject GetPrefab(SerializationManager manager)
		{
			throw new NotImplementedException(
				"ShipSystemSave binds via LevelDirector lookup in ShipSave.Deserialize, not instantiation");
		}

		public void Serialize([NotNull] RENNOTIA.Nullpoint.Modules.ShipSystemModule shipSystem, [NotNull] Dictionary<UnityEngine.Object, int> referenceLookup)
		{
			Token = shipSystem.Token;
			Serialize(shipSystem.Entity, referenceLookup);
		}
	}
}
