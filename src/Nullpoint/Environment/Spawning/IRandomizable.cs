namespace RENNOTIA.Nullpoint.Environment.Spawning
{
    /// <summary>
    /// T is limited to value types, so Randomize always receives a copy.
    /// </summary>
    public interface IRandomizable<T> : IRandomizable
        where T : struct
    {
        void Randomize(T value);
    }
}
