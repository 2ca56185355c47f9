using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Nullpoint.Start.Scenes.SceneBuilding;

namespace Nullpoint.Start.Scenes
{
	/// <summary>
	/// The main menu: the controller with its panels (default, new cycle, load cycle, options), the popup, and an
	/// EventSystem with a plain input module (the game's module needs a level's GameManager).
	/// </summary>
	public static class MainMenuScene
	{
		public const string Name = "MainMenu";

		public static void Build()
		{
			GameObject root = Node(Name, null, false);
			GameObject canvas = Node("Canvas", root);
			canvas.AddComponent<Canvas>();
			CanvasGroup group = canvas.AddComponent<CanvasGroup>();
			canvas.AddComponent<Animator>().runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("UI/MainMenu");
			MainMenuController menu = canvas.AddComponent<MainMenuController>();

			GameObject main = Node("Default", canvas);
			Button resume = Button("Continue", main, menu.ContinueCycle);
			Button("NewCycle", main, menu.PanelNewCycle);
			Button("LoadCycle", main, menu.PanelLoadCycle);
			Button("Options", main, menu.PanelOptions);
			Button("Quit", main, menu.Quit);

			GameObject newCycle = Node("NewCycle", canvas);
			InputField cycleName = Node("Name", newCycle).AddComponent<InputField>();
			InputField seed = Node("Seed", newCycle).AddComponent<InputField>();
			Button("Confirm", newCycle, menu.NewCycle);
			Button("Back", newCycle, menu.PanelDefault);

			GameObject loadCycle = Node("LoadCycle", canvas);
			Button("Back", loadCycle, menu.PanelDefault);
			GameObject row = Node("Row", Node("List", loadCycle));
			LoadCycleElement element = row.AddComponent<LoadCycleElement>();
			GameObject crew = Node("Crew", row);
			var portraits = new Image[4];
			for (int i = 0; i < portraits.Length; i++) portraits[i] = Node("Portrait" + i, crew).AddComponent<Image>();
			Set(element, "_name", Label("Name", row), "_seed", Label("Seed", row), "_shell", Label("Shell", row),
				"_lastSaved", Label("LastSaved", row), "_crewImages", portraits);
			Persistent(Button("Load", row, null), element, "Load");
			Persistent(Button("Delete", row, null), element, "Delete");
			Add<LoadCyclePanel>(loadCycle, "_parent", menu, "_elementPrototype", row,
				"_portraitLibrary", Resources.Load<CrewPortraitLibrary>("Data/Crew/Portraits"));

			GameObject options = Node("Options", canvas);
			Node("Volume", options).AddComponent<Slider>().onValueChanged.AddListener(menu.SetVolume);
			Button("ControlMap", options, menu.InvokeControlMap);
			Button("Back", options, menu.PanelDefault);

			// The controls map that the options panel opens; its Close button dismisses it.
			GameObject controlMap = Node("ControlMap", canvas, false);
			Button("Close", controlMap, controlMap.AddComponent<ControlMapGUIController>().Dismiss);

			GameObject popupObject = Node("Popup", canvas);
			MainMenuPopup popup = popupObject.AddComponent<MainMenuPopup>();
			Text sub = Label("Sub", popupObject);
			Button left = Button("Left", popupObject, popup.LeftButton);
			Button right = Button("Right", popupObject, popup.RightButton);
			Set(popup, "_heading", Label("Heading", popupObject), "_main", Label("Main", popupObject), "_sub", sub,
				"_subLayout", sub.gameObject.AddComponent<LayoutElement>(), "_leftButton", left,
				"_leftButtonText", Label("Text", left.gameObject), "_rightButton", right,
				"_rightButtonText", Label("Text", right.gameObject));

			Set(menu, "_mainCanvasGroup", group, "_continue", resume.gameObject, "_default", main, "_newCycle", newCycle,
				"_loadCycle", loadCycle, "_options", options, "_controlMap", controlMap, "_newCycleName", cycleName, "_newCycleSeed", seed, "_popup", popup);

			GameObject events = Node("EventSystem", root);
			events.AddComponent<EventSystem>();
			events.AddComponent<StandaloneInputModule>();

			root.SetActive(true);
		}
	}
}
