namespace RENNOTIA.Nullpoint.Actions
{
    /// <summary>
    /// Marker for deploy-related actions (implemented by ReloadAction); no code reads it.
    /// </summary>
    public interface IDeployAction
    {
    }
}
