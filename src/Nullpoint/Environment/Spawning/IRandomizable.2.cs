namespace RENNOTIA.Nullpoint.Environment.Spawning
{
    /// <summary>
    /// Non-generic marker of the components a Randomizer can drive, whatever their value type.
    /// </summary>
    public interface IRandomizable
    {
    }
}
