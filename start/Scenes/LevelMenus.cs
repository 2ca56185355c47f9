using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.UI;
using UnityEngine;
using static Nullpoint.Start.Scenes.SceneBuilding;

namespace Nullpoint.Start.Scenes
{
	/// <summary>
	/// The level scene's pause, reset and success menus (a MenuLoader each, with its prefab under UI/Menus), the HUD
	/// button that ends the run, and the debug manager that builds the debug console.
	/// </summary>
	public static class LevelMenus
	{
		public static void Build(GameObject root, GameObject canvas, MenuGUIManager menus, GameManager game)
		{
			Set(menus, "_pauseLoader", Loader("PauseLoader", menus.gameObject, "UI/Menus/PauseMenu"),
				"_resetLoader", Loader("ResetLoader", menus.gameObject, "UI/Menus/ResetMenu"),
				"_successLoader", Loader("SuccessLoader", menus.gameObject, "UI/Menus/SuccessMenu"));
			Button("LeaveMap", canvas, Add<LeaveMapButtonController>(canvas).EndExperience);
			game.GameDebugManager = Node("GameDebugManager", root).AddComponent<GameDebugManager>();
		}
	}
}
