// The start: does Unity's part as the host. It registers the scene builders, loads the first scene (Bootstrap; or the one
// "--scene <name>" names, e.g. the tester scene "Tester") and runs frames by a script, one event a line ('#' starts a
// comment); every event but "run" and "show" is followed by one frame; before a button goes down or up the pointer
// moves there from where it is as a mouse does (see MoveTo), so a click or drag takes the frames it takes:
//   run <N>                            run N frames (1/60 s each)
//   key down|up <KeyCode>              press or release a key (Unity's KeyCode names: Escape, Space, A, Alpha1, ...)
//   mouse down|up <button> <x> <y>     press or release a mouse button at a screen point (pixels from the bottom left)
//   click <path> [button]              click a UI object by its hierarchy path, e.g. MainMenu/Canvas/Default/NewCycle;
//                                      a name ending in [N] is the Nth active child of that name, e.g. List/Row(Clone)[2]/Load
//   click world <x> <y> <z> [button]   click what a ray from the main camera (without one: straight down) hits there
//   click gui <text>                   the next GUI.Button or GUILayout.Button whose text begins with text is clicked
//   drag <path> <path>                 press on one UI object, drag onto the other and release there
//   drag world <x y z> <x y z> [button] press on what the main camera sees at one point, drag to the other, release there
//   type <text>                        type text into the selected InputField (a click on a field selects it) if it is
//                                      active and interactable; else press and release the keys of its characters (e.g.
//                                      into the debug console)
//   slide <path> <fraction>            drag the Slider at path to that fraction (0..1) of its length
//   show <path>                        print the text of each active Text under the UI object at path, in hierarchy order
//   quit                               quit the game
// Buttons are left, right, middle (or 0, 1, 2); left if not given. The run ends at the script's end or when the game quits;
// the exit code is 1 if the game logged an exception or the script has an error.
using System;
using System.Collections.Generic;
using System.IO;
using Nullpoint.Start.Scenes;
using RENNOTIA.Nullpoint;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Button = UnityEngine.EventSystems.PointerEventData.InputButton;

namespace Nullpoint.Start
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			// --scene starts with another scene than Boot, e.g. the tester scene.
			string first = BootScene.Name;
			if (args.Length == 3 && args[0] == "--scene")
			{
				first = args[1];
				args = new[] { args[2] };
			}
			if (args.Length != 1)
			{
				Console.Error.WriteLine("usage: dotnet run --project start -- [--scene <name>] <script>");
				return 2;
			}
			string[] lines = File.ReadAllLines(args[0]);
			bool failed = false;
			Application.logMessageReceived += (condition, stackTrace, type) => failed |= type == LogType.Exception;
			RegisterScenes();
			SceneManager.LoadScene(first);
			Console.WriteLine("Saves in " + Application.persistentDataPath);
			for (int i = 0; i < lines.Length && !PlayerLoop.QuitRequested; i++)
			{
				string line = lines[i].Split('#')[0].Trim();
				if (line.Length == 0) continue;
				Console.WriteLine("-- frame " + PlayerLoop.FrameCount + ": " + line);
				try
				{
					Event(line);
				}
				catch (Exception e) when (e is ArgumentException || e is FormatException || e is InvalidOperationException)
				{
					Console.Error.WriteLine(args[0] + ":" + (i + 1) + ": " + e.Message);
					return 1;
				}
			}
			Console.WriteLine(PlayerLoop.QuitRequested ? "-- the game quit" : "-- end of script");
			return failed ? 1 : 0;
		}

		/// <summary>The builders of the scenes the game's flow loads.</summary>
		public static void RegisterScenes()
		{
			SceneManager.RegisterSceneBuilder(BootScene.Name, BootScene.Build);
			SceneManager.RegisterSceneBuilder(MainMenuScene.Name, MainMenuScene.Build);
			SceneManager.RegisterSceneBuilder(LevelScene.Name, LevelScene.Build);
			SceneManager.RegisterSceneBuilder(TesterScene.Name, TesterScene.Build);
			SceneManager.RegisterSceneBuilder(TesterScene.WithoutStateName, TesterScene.BuildWithoutState);
			SceneManager.RegisterSceneBuilder(LevelScene.SaveGameName, LevelScene.BuildSaveGame);
			SceneManager.RegisterSceneBuilder(ShipScene.Name, ShipScene.Build);
			SceneManager.RegisterSceneBuilder(ShipScene.SaveGameName, ShipScene.BuildSaveGame);
		}

		public static void Frames(int count)
		{
			for (int i = 0; i < count && !PlayerLoop.QuitRequested; i++)
			{
				PlayerLoop.Step();
				ReportState();
			}
		}

		private static int s_State;

		/// <summary>Prints the state of the game's flow when it changes.</summary>
		private static void ReportState()
		{
			if (!NullpointApp.App || !NullpointApp.App.GameStateMachine) return;
			Animator flow = NullpointApp.App.GameStateMachine.GetComponent<Animator>();
			int state = flow.GetCurrentAnimatorStateInfo(0).fullPathHash;
			if (state == s_State) return;
			s_State = state;
			RuntimeAnimatorController.Layer layer = flow.runtimeAnimatorController.layers[0];
			foreach (string path in StatePaths(layer.stateMachine, ""))
			{
				if (Animator.StringToHash(layer.name + "." + path) == state) Console.WriteLine("-- state " + path);
			}
		}

		private static IEnumerable<string> StatePaths(RuntimeAnimatorController.StateMachine machine, string prefix)
		{
			foreach (RuntimeAnimatorController.State state in machine.states) yield return prefix + state.name;
			foreach (RuntimeAnimatorController.StateMachine sub in machine.stateMachines)
			{
				foreach (string path in StatePaths(sub, prefix + sub.name + ".")) yield return path;
			}
		}

		/// <summary>Runs one script line.</summary>
		public static void Event(string line)
		{
			string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			switch (w[0])
			{
				case "run":
					Frames(int.Parse(w[1]));
					return;
				case "key":
					Input.SetKey(Enum.Parse<KeyCode>(w[2], true), w[1] == "down");
					break;
				case "mouse":
					Vector3 point;
					GameObject under = MoveTo(() => new Vector2(float.Parse(w[3]), float.Parse(w[4])), null, out point);
					Input.SetMouseButton((int)ButtonOf(w, 2), w[1] == "down");
					if (w[1] == "down") Events().PointerDown(under, Input.mousePosition, point, ButtonOf(w, 2));
					else Events().PointerUp(under, Input.mousePosition, point, ButtonOf(w, 2));
					break;
				case "click" when w.Length > 1 && w[1] == "world":
					var at = new Vector3(float.Parse(w[2]), float.Parse(w[3]), float.Parse(w[4]));
					GameObject hit = MoveTo(() => Camera.main != null ? Camera.main.WorldToScreenPoint(at) : Input.mousePosition, null, out point);
					if (Camera.main == null) hit = Hit(new Ray(at + Vector3.up * 1000f, Vector3.down), out point);
					Events().PointerClick(hit, Input.mousePosition, point, ButtonOf(w, 5));
					break;
				case "click" when w.Length > 2 && w[1] == "gui":
					GUI.Click(string.Join(" ", w, 2, w.Length - 2));
					break;
				case "click":
					GameObject target = Find(w[1]);
					MoveTo(() => target.transform.position, target, out point);
					Events().PointerClick(target, Input.mousePosition, Vector3.zero, ButtonOf(w, 2));
					break;
				case "drag" when w.Length > 1 && w[1] == "world":
					var from = new Vector3(float.Parse(w[2]), float.Parse(w[3]), float.Parse(w[4]));
					var to = new Vector3(float.Parse(w[5]), float.Parse(w[6]), float.Parse(w[7]));
					Events().PointerDown(MoveTo(() => Camera.main.WorldToScreenPoint(from), null, out point), Input.mousePosition, point, ButtonOf(w, 8));
					Frames(1);
					Events().PointerUp(MoveTo(() => Camera.main.WorldToScreenPoint(to), null, out point), Input.mousePosition, point, ButtonOf(w, 8));
					break;
				case "drag":
					GameObject pressed = Find(w[1]), dropped = Find(w[2]);
					Events().PointerDown(MoveTo(() => pressed.transform.position, pressed, out point), Input.mousePosition, Vector3.zero, Button.Left);
					Frames(1);
					Events().PointerUp(MoveTo(() => dropped.transform.position, dropped, out point), Input.mousePosition, Vector3.zero, Button.Left);
					break;
				case "type":
					GameObject selected = Events().currentSelectedGameObject;
					InputField field = selected != null ? selected.GetComponent<InputField>() : null;
					string text = line.Substring(line.IndexOf("type", StringComparison.Ordinal) + 4).Trim();
					if (field != null && field.IsActive() && field.IsInteractable()) field.Type(text);
					else
					{
						foreach (char c in text.ToLowerInvariant())
						{
							Input.SetKey((KeyCode)c, true);
							Input.SetKey((KeyCode)c, false);
						}
					}
					break;
				case "show":
					foreach (Text shown in Find(w[1]).GetComponentsInChildren<Text>())
					{
						if (shown.IsActive()) Console.WriteLine(shown.text);
					}
					return;
				case "slide":
					Slider slider = Find(w[1]).GetComponent<Slider>();
					if (slider == null) throw new ArgumentException("no Slider at " + w[1]);
					slider.normalizedValue = float.Parse(w[2], System.Globalization.CultureInfo.InvariantCulture);
					break;
				case "quit":
					Application.Quit();
					return;
				default:
					throw new ArgumentException("unknown event: " + line);
			}
			Frames(1);
		}

		/// <summary>Pixels the pointer moves at most in a frame.</summary>
		private const float Step = 20f;

		/// <summary>
		/// Moves the pointer as a mouse moves: from where it is to the point (asked again each frame, as the camera may move)
		/// in steps of at most Step pixels, a frame each, each a move over what is under it (on the point: target, if given);
		/// the frame of the last step, on the point, is its rest before a button goes down. Returns what is under it there.
		/// </summary>
		private static GameObject MoveTo(Func<Vector2> to, GameObject target, out Vector3 point)
		{
			Vector2 at;
			GameObject under;
			do
			{
				at = Vector2.MoveTowards(Input.mousePosition, to(), Step);
				Input.SetMousePosition(at);
				point = Vector3.zero;
				under = target != null && at == to() ? target : Hit(Camera.main != null ? Camera.main.ScreenPointToRay(at) : null, out point);
				Events().PointerMove(under, at, point);
				Frames(1);
			} while (at != to());
			return under;
		}

		private static Button ButtonOf(string[] w, int index)
		{
			if (w.Length <= index) return Button.Left;
			int number;
			return int.TryParse(w[index], out number) ? (Button)number : Enum.Parse<Button>(w[index], true);
		}

		private static GameObject Find(string path)
		{
			GameObject found = path.Contains('[') ? FindNth(path) : GameObject.Find(path);
			if (found == null) throw new ArgumentException("no active object at " + path);
			return found;
		}

		/// <summary>Walks the path from its root; a name ending in [N] takes the Nth active child of that name.</summary>
		private static GameObject FindNth(string path)
		{
			string[] names = path.Split('/');
			GameObject current = GameObject.Find(names[0]);
			for (int i = 1; i < names.Length && current != null; i++)
			{
				string name = names[i];
				int nth = 1;
				int bracket = name.LastIndexOf('[');
				if (bracket > 0 && name.EndsWith("]"))
				{
					nth = int.Parse(name.Substring(bracket + 1, name.Length - bracket - 2));
					name = name.Substring(0, bracket);
				}
				Transform parent = current.transform;
				current = null;
				for (int c = 0; c < parent.childCount && current == null; c++)
				{
					GameObject child = parent.GetChild(c).gameObject;
					if (child.name == name && child.activeInHierarchy && --nth == 0) current = child;
				}
			}
			return current;
		}

		private static EventSystem Events()
		{
			if (EventSystem.current == null) throw new InvalidOperationException("the scene has no EventSystem");
			return EventSystem.current;
		}

		/// <summary>The object the ray hits first, if any, and where: on the layers of the main camera's PhysicsRaycaster, if it has one.</summary>
		private static GameObject Hit(Ray? ray, out Vector3 point)
		{
			RaycastHit hit;
			point = Vector3.zero;
			PhysicsRaycaster raycaster = Camera.main != null ? Camera.main.GetComponent<PhysicsRaycaster>() : null;
			int mask = raycaster != null ? raycaster.finalEventMask : Physics.DefaultRaycastLayers;
			if (ray == null || !Physics.Raycast(ray.Value, out hit, float.PositiveInfinity, mask)) return null;
			point = hit.point;
			return hit.collider.gameObject;
		}
	}
}
