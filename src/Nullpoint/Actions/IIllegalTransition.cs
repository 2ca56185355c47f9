namespace RENNOTIA.Nullpoint.Actions
{
    /// <summary>
    /// Marks an action that may not directly follow an action of type T; checked by
    /// CommandAction.ValidateTransition.
    /// </summary>
    public interface IIllegalTransition<T> where T : CommandAction
    {
    }
}
