using RENNOTIA.Behavior;
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Behavior;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Actions
{
    /// <summary>
    /// Marks an entity whose actions are traced: while an enabled ActionDebugger sits on the
    /// entity, LogTrace calls for its behaviors reach the log. Warnings and errors are always
    /// logged.
    /// </summary>
    public class ActionDebugger : MonoBehaviour
    {
        private static readonly Notify Log = NotifyManager.GetInstance<ActionDebugger>();

        public static bool IsTracked(BasicBehaviors behaviors)
        {
            if (!behaviors)
            {
                return false;
            }

            ActionDebugger debugger = behaviors.GetComponent<ActionDebugger>();
            return debugger && debugger.enabled;
        }

        public static void LogTrace(BasicBehaviors behaviors, Object source, string format, params object[] args)
        {
            if (IsTracked(behaviors))
            {
                Log.Trace(source, format, args);
            }
        }

        public static void LogWarning(BasicBehaviors behaviors, Object source, string format, params object[] args)
        {
            Log.Warning(source, format, args);
        }

        public static void LogError(BasicBehaviors behaviors, Object source, string format, params object[] args)
        {
            Log.Error(source, format, args);
        }

        /// <summary>
        /// The action's type name with the id of the node that made it, e.g. "IdleAction[12]".
        /// </summary>
        public static string GetAIBehaviorActionRichTextName(BehaviorAction action)
        {
            return string.Format("<color=#00BFFF>{0}</color>[{1}]", action.GetType().Name, action.Node != null ? action.Node.NodeID : -1);
        }

        public static string GetExitConditionRichTextName(BehaviorExitCondition exitCondition)
        {
            return string.Format("<color=#FFA500>{0}</color>", exitCondition.GetType().Name);
        }
    }
}
