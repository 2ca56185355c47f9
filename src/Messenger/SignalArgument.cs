namespace RENNOTIA.Messenger
{
    /// <summary>
    /// What a listener receives with a signal: the data given to Broadcast, unchanged (null,
    /// or a boxed value the listener casts back).
    /// </summary>
    public class SignalArgument
    {
        public SignalArgument(object data)
        {
            Data = data;
        }

        public object Data { get; private set; }
    }
}
