/*
 * Lets items dragged from inventory slots be dropped onto a crew portrait, passing the drop to
 * InventorySlotGUI.SharedOnDrop with that member's inventory as the target; the controller
 * reference is cached in Awake.
 */
using RENNOTIA.Nullpoint.Combat;
using RENNOTIA.Nullpoint.Items;
using UnityEngine;
using UnityEngine.EventSystems;

namespace RENNOTIA.Nullpoint.UI {
	[RequireComponent(typeof(PortraitController))]
	public class PortraitDropHandler : MonoBehaviour, IDropHandler {

		PortraitController _portraitController;

		private void Awake() {
			_portraitController = GetComponent<PortraitController>();
		}

		public void OnDrop(PointerEventData eventData) {
			InventorySlotGUI.SharedOnDrop(this, eventData, _portraitController.myCrewEntity.inventory, null, null);
		}
	}

}
