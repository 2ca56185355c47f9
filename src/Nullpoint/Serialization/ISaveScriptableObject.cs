namespace RENNOTIA.Nullpoint.Serialization
{
    /// <summary>
    /// Marks a save that is a Unity ScriptableObject rather than a plain class.
    /// </summary>
    public interface ISaveScriptableObject {}
}
