/*
 * Saves a pickup as its transform and the item state it generates. On load it drops that item at
 * the saved pose.
 */
using System.ComponentModel;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Inventory;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Serialization {
	public class PickupSave : EntitySave {
		[DefaultValue( null )]
		public ItemState ItemState;

		public PickupSave() { }

		#region Serialization
		public void Serialize(PickupIEO ieo) {
			Position = ieo.transform.position;
			EulerRotation = ieo.transform.eulerAngles;
			ItemState = ieo.GenerateItemState();
		}
		#endregion // Serialization

		#region Deserialization

		public override void Deserialize(SerializationManager manager) {
			// ItemState must be set, which Serialize guarantees.
			ItemState.Drop(Position, Quaternion.Euler(EulerRotation), true);
		}
		#endregion //Deserialization

	}
}
