namespace RENNOTIA.Messenger
{
    /// <summary>
    /// Base of the marker classes that name a signal. A signal type carries no members; its type
    /// alone picks the listeners that <see cref="SignalDispatcher"/> calls.
    /// </summary>
    public abstract class InternalSignal
    {
    }
}
