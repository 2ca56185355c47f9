/*
 * Restores a saved module onto a compound entity: the generic form finds the matching module type
 * and hands it the typed save.
 */
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Entities;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Serialization {
	public abstract class ModuleSave : BaseSave {
		public abstract void Deserialize( SerializationManager manager, CompoundEntity entity );
	}

	/// <summary>
	/// The self-referencing TSave constraint lets a subclass declared as ModuleSave&lt;X, Self&gt;
	/// pass itself to its module as its own type.
	/// </summary>
	public abstract class ModuleSave<TModule, TSave> : ModuleSave
		where TModule : Component, ISaveModule<TSave>
		where TSave : ModuleSave<TModule, TSave> {

		#region Deserialization

		public override void Deserialize(SerializationManager manager, CompoundEntity entity) {
			var module = entity.GetModule<TModule>();
			// Throws with the entity's node path when the module is missing.
			if(!module) {
				throw new NullpointSerializationException(
					entity,
					"Unable to locate Module {0} on {1}", 
					typeof(TModule).Name, entity.gameObject.GetNodePath());
			}

			module.Deserialize(manager, this as TSave);
		}

		#endregion // Deserialization
	}
}
