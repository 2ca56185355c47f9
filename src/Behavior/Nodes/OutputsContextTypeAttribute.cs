using System;

namespace RENNOTIA.Behavior.Nodes
{
    /// <summary>
    /// The type of context a node hands to the node after it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class OutputsContextTypeAttribute : Attribute
    {
        /// <param name="contextType">Read only by the Unity editor, which is not part of this build.</param>
        public OutputsContextTypeAttribute(Type contextType)
        {
        }
    }
}
