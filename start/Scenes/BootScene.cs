using RENNOTIA.Nullpoint;

namespace Nullpoint.Start.Scenes
{
	/// <summary>The first scene: the object whose Bootstrap makes the app and starts the game's flow.</summary>
	public static class BootScene
	{
		public const string Name = "Boot";

		public static void Build()
		{
			SceneBuilding.Node("Bootstrap", null).AddComponent<Bootstrap>();
		}
	}
}
