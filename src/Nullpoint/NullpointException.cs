using System;

namespace RENNOTIA.Nullpoint
{
    /// <summary>
    /// A fault in the game's own flow or state.
    /// </summary>
    public class NullpointException : Exception
    {
        public NullpointException(string message, params object[] formatArgs)
            : base(string.Format(message, formatArgs))
        {
        }
    }

    /// <summary>
    /// A fault in the game's content: scenes, prefabs and assets set up wrongly.
    /// </summary>
    public class NullpointContentException : NullpointException
    {
        public NullpointContentException(string message, params object[] formatArgs)
            : base(message, formatArgs)
        {
        }
    }

    /// <summary>
    /// A fault in loading or using the game's menus.
    /// </summary>
    public class NullpointGUIException : NullpointException
    {
        public NullpointGUIException(string message, params object[] formatArgs)
            : base(message, formatArgs)
        {
        }
    }
}
