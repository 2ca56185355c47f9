using System;

namespace RENNOTIA.Behavior.Nodes
{
    /// <summary>
    /// The type of context a node hands to the node after it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class OutputsContextTypeAttribute : Attribute
    {
        public OutputsContextTypeAttribute(Type contextType)
        {
            ContextType = contextType;
        }

        public Type ContextType { get; private set; }
    }
}
