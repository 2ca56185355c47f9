using System;
using DunGen;
using DunGen.Graph;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Data.Visualization;
using RENNOTIA.Nullpoint.Entities;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.GameInput;
using RENNOTIA.Nullpoint.Hearing;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Scenes;
using RENNOTIA.Nullpoint.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Nullpoint.Start.Scenes.SceneBuilding;

namespace Nullpoint.Start.Scenes
{
	/// <summary>
	/// The level scene: the GameManager and what it references, the level generator with its DunGen flows, the crew
	/// manager, A*, the camera, input and the GUI managers the level's code looks up. GameManager comes first, since
	/// the others read GameManager.current when they wake.
	/// </summary>
	public static class LevelScene
	{
		public const string Name = "Substrate_Shell01";

		/// <summary>The flow tokens the generator knows; each flow is the asset Dungeon/Flows/&lt;token&gt;.</summary>
		private static readonly string[] FlowTokens = { "Substrate_Shell01", ShipScene.Name };

		/// <summary>The scene of a saved Shell01 level (its settings carry GeneratorType.SaveGame).</summary>
		public const string SaveGameName = "Substrate_Shell01_SaveGame";

		public static void Build()
		{
			Build(Name, AddDungenGenerator);
		}

		public static void BuildSaveGame()
		{
			Build(SaveGameName, AddSaveGameGenerator);
		}

		/// <summary>A level scene by its name, with the generator that addGenerator puts on the given object.</summary>
		public static void Build(string name, Func<GameObject, LevelGenerator> addGenerator)
		{
			GameObject root = Node(name, null, false);
			Add<SceneRoot>(root, "_entity", Array.Find(SceneEntity.All(), e => e.sceneName == name));

			GameObject gameObject = Node("GameManager", root);
			GameManager game = gameObject.AddComponent<GameManager>();

			FogOfWarManager fog = Node("FogOfWarManager", root).AddComponent<FogOfWarManager>();
			Node("HearingManager", root).AddComponent<HearingManager>();
			Node("SnapshotZoneManager", root).AddComponent<SnapshotZoneManager>();
			Add<TutorialManager>(Node("TutorialManager", root), "TutorialObjects", Node("TutorialObjects", root));
			Node("AstarPath", root).AddComponent<AstarPath>();

			// Clicks that miss the level land on the kill plane, whose handler gives the move orders.
			GameObject killPlane = Node("KillPlane", root);
			killPlane.layer = Layer.KillPlane;
			killPlane.transform.position = new Vector3(0, -20, 0);
			BoxCollider killBox = killPlane.AddComponent<BoxCollider>();
			killBox.size = new Vector3(2000, 1, 2000);
			killBox.isTrigger = true;
			killPlane.AddComponent<KillPlane>();
			killPlane.AddComponent<MoveInputHandler>();

			// The camera carries the fog effect, the minimap's camera, the crew occlusion and the RTS controls.
			GameObject camera = Node("Main Camera", root);
			camera.tag = "MainCamera";
			Camera mainCamera = camera.AddComponent<Camera>();
			fog.effect = camera.AddComponent<FogOfWarEffect>();
			MinimapCamera minimapCamera = camera.AddComponent<MinimapCamera>();
			camera.AddComponent<CrewOcclusionManager>();
			RtsCamera rts = camera.AddComponent<RtsCamera>();
			camera.AddComponent<RtsCameraMouse>();
			camera.AddComponent<RtsCameraKeys>();
			SanityVisualizer sanity = camera.AddComponent<SanityVisualizer>();
			// Pointer events reach entities, doors, pickups and the kill plane; floors and walls pass them on to the kill plane.
			camera.AddComponent<PhysicsRaycaster>().eventMask = LayerMask.GetMask("Entity", "Door", "Pickup", "Kill Plane");

			GameObject canvas = Node("Canvas", root);
			canvas.AddComponent<Canvas>();
			GameObject minimapImage = Node("Minimap", canvas);
			minimapImage.AddComponent<RawImage>();
			Minimap minimap = Add<Minimap>(minimapImage, "handle", minimapCamera);
			minimap.enabled = false;
			minimapCamera.minimap = minimap;
			GameObject overhead = Node("Overhead", canvas);
			MenuGUIManager menus = Add<MenuGUIManager>(Node("Menus", canvas), "_overheadMount", overhead.AddComponent<RectTransform>());
			GUIPortraitManager portraits = Add<GUIPortraitManager>(Node("Portraits", canvas), "PortraitContainer", Node("PortraitContainer", canvas));
			Node("Tooltips", canvas).AddComponent<TooltipGUIManager>();
			Node("DragAnchor", canvas).AddComponent<DragAnchor>();

			// The input controllers in InputControllerType order; GameManager turns on the one in use.
			CursorManager cursor = Add<CursorManager>(Node("CursorManager", root), "EntityMask", (LayerMask)LayerMask.GetMask("Entity"));
			FormationMold formation = Resources.Load<FormationMold>("Prefabs/Formations/DefaultFormation");
			GameObject controllers = Node("InputControllers", root);
			var inputControllers = new InputController[]
			{
				Node("CrewInputController", controllers).AddComponent<CrewInputController>(),
				Node("ShipInputController", controllers).AddComponent<ShipInputController>()
			};
			foreach (InputController controller in inputControllers)
			{
				Set(controller, "MovementMask", (LayerMask)LayerMask.GetMask("Floor", "Kill Plane"), "EntityMask", (LayerMask)LayerMask.GetMask("Entity"),
					"DefaultFormation", formation, "_cursorManager", cursor);
			}

			GameObject events = Node("EventSystem", root);
			events.AddComponent<EventSystem>();
			Add<NullpointInputModule>(events,
				"_multiSelectModifiers", new[] { KeyCode.LeftShift, KeyCode.RightShift },
				"_controlMappingModifiers", new[] { KeyCode.LeftControl, KeyCode.RightControl },
				"_pauseKeys", new[] { KeyCode.Escape },
				"_lockKeys", new[] { KeyCode.Y },
				"_debuggerKeys", new[] { KeyCode.BackQuote },
				"_walkRunKeys", new[] { KeyCode.R },
				"_deployKeys", new[] { KeyCode.D },
				"_reloadKeys", new[] { KeyCode.E },
				"_forceAttackKeys", new[] { KeyCode.A },
				"_holdFireKeys", new[] { KeyCode.H },
				"_shipStateToggleKeys", new[] { KeyCode.Tab });

			CrewGearLibrary gear = Resources.Load<CrewGearLibrary>("Data/Crew/Gear");
			Add<CrewManager>(Node("CrewManager", root), "Crew_Template_Prefab", Resources.Load<GameObject>("Prefabs/Crew/CrewMember"),
				"Name_Lib", Resources.Load<CrewNameLibrary>("Data/Crew/Names"), "Portrait_Lib", Resources.Load<CrewPortraitLibrary>("Data/Crew/Portraits"),
				"Texture_Lib", Resources.Load<CrewTextureLibrary>("Data/Crew/Textures"), "HeadGear_Lib", gear, "ChestGear_Lib", gear);

			LevelGenerator generator = addGenerator(Node("LevelGenerator", root));

			MapModeManager mapModes = Add<MapModeManager>(gameObject, "_levelMapMode", MapModeAsset("Level Map Mode"), "_shipMapMode", MapModeAsset("Ship Map Mode"));
			Set(game, "Generator", generator, "MainCam", mainCamera, "PortraitManager", portraits, "MenuManager", menus, "SanityVisualizer", sanity,
				"PauseManager", gameObject.AddComponent<PauseManager>(), "MapModeManager", mapModes, "RTSCamControls", rts,
				"ShipManager", gameObject.AddComponent<ShipManager>(), "SceneHandle", gameObject.AddComponent<SceneHandle>(),
				"InputControllers", inputControllers);
			LevelMenus.Build(root, canvas, menus, game); // pause, reset and success menus; debug console
			LevelInventory.Build(canvas, menus, portraits, inputControllers); // portraits with inventories, item and storage menus
			Set(menus, "_newSurvivorLoader", Loader("NewSurvivorLoader", menus.gameObject, "UI/Menus/NewSurvivorMenu"), // the naming dialog of a recruit
				"_workshopLoader", Loader("WorkshopLoader", menus.gameObject, "UI/Menus/WorkshopMenu"));
			Combat.Build(); // the layer collision matrix projectiles rely on
			LevelSenses.Build(camera, fog, sanity, minimap); // fog of war marker, sanity audio, minimap material

			root.SetActive(true);
		}

		/// <summary>The DunGen generator with the flows it knows.</summary>
		internal static LevelGenerator AddDungenGenerator(GameObject generatorObject)
		{
			DungeonFlow[] flows = Array.ConvertAll(FlowTokens, token => Resources.Load<DungeonFlow>("Dungeon/Flows/" + token));
			RuntimeDungeon dungeon = generatorObject.AddComponent<RuntimeDungeon>();
			dungeon.Generator.DungeonFlow = flows[0]; // the default flow, for a level without settings
			return Add<DungenLevelGenerator>(generatorObject, "Generator", dungeon, "_flowTokens", FlowTokens, "_flows", flows);
		}

		/// <summary>The generator that rebuilds the level from the save, in place of the DunGen one.</summary>
		internal static LevelGenerator AddSaveGameGenerator(GameObject generatorObject)
		{
			return generatorObject.AddComponent<SaveGameLevelGenerator>();
		}

		private static MapMode MapModeAsset(string name)
		{
			MapMode mapMode = ScriptableObject.CreateInstance<MapMode>();
			mapMode.name = name;
			return mapMode;
		}
	}
}
