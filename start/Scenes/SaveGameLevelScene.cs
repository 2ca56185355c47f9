using RENNOTIA.Nullpoint.Core;

namespace Nullpoint.Start.Scenes
{
	/// <summary>
	/// The scene of a saved Shell01 level (its settings carry GeneratorType.SaveGame): the level scene's objects with the
	/// generator that rebuilds the level from the save in place of the DunGen one.
	/// </summary>
	public static class SaveGameLevelScene
	{
		public const string Name = "Substrate_Shell01_SaveGame";

		public static void Build()
		{
			LevelScene.Build(Name, generatorObject => generatorObject.AddComponent<SaveGameLevelGenerator>());
		}
	}
}
