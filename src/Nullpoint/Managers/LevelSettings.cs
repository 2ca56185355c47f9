using System;
using RENNOTIA.Nullpoint.Entities;

namespace RENNOTIA.Nullpoint.Managers
{
    /// <summary>
    /// What a level is: its game, generator and tileset types (matched against SceneEntity) and
    /// the DunGen flow token to generate it with.
    /// </summary>
    [Serializable]
    public class LevelSettings
    {
        public TilesetType tilesetType;
        public GameType gameType;
        public GeneratorType generatorType;
        public string FlowToken;

        public LevelSettings()
        {
        }

        public LevelSettings(TilesetType tilesetType, GameType gameType, GeneratorType generatorType)
        {
            this.tilesetType = tilesetType;
            this.gameType = gameType;
            this.generatorType = generatorType;
        }

        public LevelSettings(LevelSettings other)
            : this(other.tilesetType, other.gameType, other.generatorType)
        {
            FlowToken = other.FlowToken;
        }
    }
}
