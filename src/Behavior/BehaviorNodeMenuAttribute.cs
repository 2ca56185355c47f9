using System;

namespace RENNOTIA.Behavior
{
    /// <summary>
    /// Where a node type is listed in the graph editor's menu, e.g. "Action/Attack Target".
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class BehaviorNodeMenuAttribute : Attribute
    {
        public BehaviorNodeMenuAttribute(string menuPath)
        {
            MenuPath = menuPath;
        }

        public string MenuPath { get; private set; }
    }
}
