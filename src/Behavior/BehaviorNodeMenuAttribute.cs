using System;

namespace RENNOTIA.Behavior
{
    /// <summary>
    /// Where a node type is listed in the graph editor's menu, e.g. "Action/Attack Target".
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class BehaviorNodeMenuAttribute : Attribute
    {
        /// <param name="menuPath">Read only by the Unity editor, which is not part of this build.</param>
        public BehaviorNodeMenuAttribute(string menuPath)
        {
        }
    }
}
