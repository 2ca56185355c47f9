using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Core;
using UnityEngine;
using static Nullpoint.Start.Scenes.SceneBuilding;

namespace Nullpoint.Start.Scenes
{
	/// <summary>
	/// A tester scene: the level scene with a TesterBootstrap that starts the flow in the tester entry of its starting
	/// state, with the tester save (a blank one for a DunGen level, on the flow below). The bootstrap wakes after the
	/// GameManager. The second scene leaves the starting state unset, which the bootstrap refuses.
	/// </summary>
	public static class TesterScene
	{
		public const string Name = "Tester";
		public const string WithoutStateName = "TesterWithoutState";

		public static void Build() { Build(GameState.Substrate); }

		public static void BuildWithoutState() { Build(GameState.None); }

		private static void Build(GameState startingState)
		{
			LevelScene.Build();
			GameObject bootstrap = Node("TesterBootstrap", null, false);
			Add<TesterBootstrap>(bootstrap, "_startingStateOverride", startingState, "_flowToken", "Substrate_Shell01");
			bootstrap.SetActive(true);
		}
	}
}
