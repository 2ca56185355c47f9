using RENNOTIA.Nullpoint.UI;
using UnityEngine;
using static Nullpoint.Start.Scenes.SceneBuilding;

namespace Nullpoint.Start.Scenes
{
	/// <summary>
	/// The level scene's new-survivor menu: its MenuLoader, with the prefab UI/Menus/NewSurvivorMenu (the naming dialog a
	/// recruited crew member opens).
	/// </summary>
	public static class LevelCrew
	{
		public static void Build(MenuGUIManager menus)
		{
			Set(menus, "_newSurvivorLoader", Add<MenuLoader>(Node("NewSurvivorLoader", menus.gameObject),
				"_menuPrefab", Resources.Load<GameObject>("UI/Menus/NewSurvivorMenu")));
		}
	}
}
