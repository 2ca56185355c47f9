namespace RENNOTIA.Nullpoint.Environment.Spawning
{
    /// <summary>
    /// Non-generic marker of the components a Randomizer can drive, whatever their value type.
    /// </summary>
    public interface IRandomizable
    {
    }

    /// <summary>
    /// T is limited to value types, so Randomize always receives a copy.
    /// </summary>
    public interface IRandomizable<T> : IRandomizable
        where T : struct
    {
        void Randomize(T value);
    }
}
