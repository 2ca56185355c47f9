namespace Nullpoint.Start.Scenes
{
	/// <summary>
	/// The ship's scene (a SuperStructure level): the level scene's objects, its DunGen generator laying the ship's flow.
	/// </summary>
	public static class ShipScene
	{
		public const string Name = "SuperStructure_Ship";

		public static void Build()
		{
			LevelScene.Build(Name, LevelScene.AddDungenGenerator);
		}
	}
}
