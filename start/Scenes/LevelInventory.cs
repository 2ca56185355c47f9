using RENNOTIA.Nullpoint.GameInput;
using RENNOTIA.Nullpoint.UI;
using UnityEngine;
using UnityEngine.UI;
using static Nullpoint.Start.Scenes.SceneBuilding;

namespace Nullpoint.Start.Scenes
{
	/// <summary>
	/// The level scene's item GUI: the crew portraits (each with its inventory), the item and storage menus (a
	/// MenuLoader each, with its prefab under UI/Menus), the mount of the pickup labels, the use-on icon of the input
	/// controllers and the empty screen area that takes items dropped to the ground.
	/// </summary>
	public static class LevelInventory
	{
		public static void Build(GameObject canvas, MenuGUIManager menus, GUIPortraitManager portraits, InputController[] controllers)
		{
			// The empty screen area: an item dropped on no other GUI element goes to the ground.
			Node("GroundDrop", canvas).AddComponent<GroundDropHandler>();

			portraits.PortraitPrefab = Resources.Load<GameObject>("Prefabs/UI/Portrait");
			Set(menus, "_itemLoader", Loader("ItemMenuLoader", menus.gameObject, "UI/Menus/ItemMenu"),
				"_storageLoader", Loader("StorageLoader", menus.gameObject, "UI/Menus/StorageMenu"),
				"_pickupMount", Node("PickupMount", canvas).AddComponent<RectTransform>());

			GameObject icon = Node("UseOnIcon", canvas);
			icon.AddComponent<RectTransform>();
			icon.AddComponent<Image>();
			UseOnIcon useOnIcon = icon.AddComponent<UseOnIcon>();
			useOnIcon.enabled = false;
			foreach (InputController controller in controllers) controller.useOnIcon = useOnIcon;
		}
	}
}
