/*
 * Exception type carrying only a message; adds nothing beyond Exception.
 */
using System;

namespace RENNOTIA.Nullpoint.Actions
{
    public class IllegalActionTransitionException : Exception
    {
        public IllegalActionTransitionException(string message) : base(message)
        {
        }
    }
}
