namespace RENNOTIA.Nullpoint.Serialization
{
    /// <summary>
    /// Marks a module save that belongs to the level being played only; it is dropped from the
    /// entity's saves when the game leaves that level.
    /// </summary>
    public interface ISaveCurrentLevelOnly {}
}
