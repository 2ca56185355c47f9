/*
 * Handles UI drops onto an object with a CompoundEntity and an InventoryModule by passing the
 * event and the entity's inventory to InventorySlotGUI.SharedOnDrop; the entity is cached in
 * Awake.
 */
using RENNOTIA.Nullpoint.Inventory;
using UnityEngine;
using UnityEngine.EventSystems;

namespace RENNOTIA.Nullpoint.UI
{
	[RequireComponent(typeof(CompoundEntity))]
	[RequireComponent(typeof(InventoryModule))]
	public class CrewDropHandler : MonoBehaviour, IDropHandler
	{
		private void Awake()
		{
			_compoundEntity = GetComponent<CompoundEntity>();
		}

		public void OnDrop(PointerEventData eventData)
		{
			InventorySlotGUI.SharedOnDrop(this, eventData, _compoundEntity.inventory, null, null);
		}

		#region PRIVATE_MEMBERS
		private CompoundEntity _compoundEntity;
		#endregion
	}
}
