namespace Nullpoint.Start.Scenes
{
	/// <summary>
	/// The ship's scenes (a SuperStructure level): the level scene's objects, with the DunGen generator laying the ship's
	/// flow, or (once the ship's level is saved) the generator that rebuilds it from the save.
	/// </summary>
	public static class ShipScene
	{
		public const string Name = "SuperStructure_Ship";
		public const string SaveGameName = "SuperStructure_Ship_SaveGame";

		public static void Build()
		{
			LevelScene.Build(Name, LevelScene.AddDungenGenerator);
		}

		public static void BuildSaveGame()
		{
			LevelScene.Build(SaveGameName, LevelScene.AddSaveGameGenerator);
		}
	}
}
