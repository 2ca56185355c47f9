using System.Collections.Generic;
using System.Reflection;
using RENNOTIA.Core;
using UnityEngine;

namespace RENNOTIA.DebugConsole
{
    /// <summary>
    /// Runs the console commands picked from the command bar. The outcome goes to the console's
    /// output when a console exists, otherwise to the log.
    /// </summary>
    public class CommandBarController : MonoBehaviour
    {
        private static readonly Notify Log = NotifyManager.GetInstance<CommandBarController>();

        public IList<MethodInfo> Commands { get { return ConsoleController.Commands; } }

        public CommandSuccess Run(string command)
        {
            if (ConsoleController.current != null)
            {
                return ConsoleController.current.Execute(command);
            }
            return ConsoleController.Run(command, line => Log.Debug(this, line));
        }
    }
}
