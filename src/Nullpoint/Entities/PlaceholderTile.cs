/*
 * Declares enums for game type, tileset and level generator, each with None as its zero default.
 */
#region INCLUDES

using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Serialization;
#endregion

#region NAMESPACE
namespace RENNOTIA.Nullpoint.Entities
{
    public enum GameType { None, Substrate, SuperStructure }
    public enum TilesetType { None, Shell01, Shell02, Shell03 }
    public enum GeneratorType { None, Dungen, SaveGame }
}
#endregion
