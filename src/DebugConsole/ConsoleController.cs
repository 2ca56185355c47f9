/*
 * Finds console commands by reflection, splits a typed line into a name and its arguments,
 * converts the arguments, invokes the matching method and sends each outcome line to a callback.
 * The static Run works without an instance. An instance keeps a bounded list of lines, raises
 * LineWritten for each one, and Execute sends its output there. The instance that woke last
 * becomes current.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace RENNOTIA.DebugConsole
{
    /// <summary>
    /// Holds the console's output and runs typed command lines: a command is a method marked
    /// with <see cref="CommandDescriptionAttribute"/>, called by its name followed by its
    /// arguments separated by spaces. "help" lists the commands.
    /// </summary>
    public class ConsoleController : MonoBehaviour
    {
        const string HELP_COMMAND = "help";

        /// <summary>
        /// Set in each Awake, and reset to null only when the instance it holds is destroyed.
        /// </summary>
        public static ConsoleController current;

        static List<MethodInfo> _commands;

        /// <summary>
        /// With 100, the 101st line written removes the first.
        /// </summary>
        [SerializeField] int _maxLines = 100;

        readonly List<string> _lines = new List<string>();

        /// <summary>
        /// Raised with each line written to the output.
        /// </summary>
        public event Action<string> LineWritten;

        public IList<string> Lines { get { return _lines; } }

        /// <summary>
        /// Every method of the game's assembly that carries a CommandDescription, sorted by name;
        /// gathered once on first use.
        /// </summary>
        public static IList<MethodInfo> Commands
        {
            get
            {
                if (_commands == null)
                {
                    // DeclaredOnly stops an inherited method from being listed again under each
                    // derived type. NonPublic and Instance let private and instance methods count
                    // as commands.
                    const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly;
                    // Only the assembly that declares the attribute is scanned. The sort ignores
                    // case, matching the case-insensitive lookup in Run.
                    _commands = typeof(CommandDescriptionAttribute).Assembly.GetTypes()
                        .SelectMany(t => t.GetMethods(flags))
                        .Where(m => m.IsDefined(typeof(CommandDescriptionAttribute), false))
                        .OrderBy(m => m.Name, StringComparer.OrdinalIgnoreCase)
                        .ToList();
                }
                return _commands;
            }
        }

        public static string GetDescription(MethodInfo command)
        {
            return ((CommandDescriptionAttribute)command.GetCustomAttributes(typeof(CommandDescriptionAttribute), false)[0]).Description;
        }

        /// <summary>
        /// Runs one command line, writing what happens to <paramref name="output"/>. An instance
        /// method runs on the first active object of its declaring type.
        /// </summary>
        public static CommandSuccess Run(string line, Action<string> output)
        {
            // Runs of spaces count as one separator, so "spawn  3" gives two words and an argument
            // cannot contain a space.
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return CommandSuccess.Unknown;
            }

            if (string.Equals(words[0], HELP_COMMAND, StringComparison.OrdinalIgnoreCase))
            {
                foreach (MethodInfo method in Commands)
                {
                    output(string.Concat(method.Name, string.Concat(method.GetParameters().Select(p => " <" + p.Name + ">").ToArray()), " - ", GetDescription(method)));
                }
                return CommandSuccess.Success;
            }

            // Overloads are told apart only by parameter count: the first command in name order
            // that matches the name (ignoring case) and the argument count is chosen.
            MethodInfo command = Commands.FirstOrDefault(m => string.Equals(m.Name, words[0], StringComparison.OrdinalIgnoreCase) && m.GetParameters().Length == words.Length - 1);
            if (command == null)
            {
                output(string.Format("Unknown command '{0}' with {1} argument(s); type '{2}' for the list.", words[0], words.Length - 1, HELP_COMMAND));
                return CommandSuccess.Unknown;
            }

            object target = null;
            if (!command.IsStatic)
            {
                // FindObjectOfType returns an active loaded object of that type; which one is
                // returned when several exist is not fixed.
                target = UnityEngine.Object.FindObjectOfType(command.DeclaringType);
                if (target == null)
                {
                    output(string.Format("{0}: no {1} is active.", command.Name, command.DeclaringType.Name));
                    return CommandSuccess.Failed;
                }
            }

            try
            {
                ParameterInfo[] parameters = command.GetParameters();
                object[] args = new object[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    Type type = parameters[i].ParameterType;
                    // Enum members are parsed by name, ignoring case. Other types are converted
                    // with the invariant culture, so "1.5" reads as 1.5 whatever the locale. A
                    // word that cannot be converted throws and is reported by the catch.
                    args[i] = type.IsEnum ? Enum.Parse(type, words[i + 1], true) : Convert.ChangeType(words[i + 1], type, CultureInfo.InvariantCulture);
                }

                object result = command.Invoke(target, args);
                // A null result, including a void method's, gives "<name> done."; any other result
                // gives, for example, "count: 3".
                output(result == null ? command.Name + " done." : command.Name + ": " + result);
                return CommandSuccess.Success;
            }
            catch (Exception e)
            {
                // Invoke wraps exceptions thrown inside the command in TargetInvocationException,
                // so the inner one is unwrapped. Exceptions from parsing arguments are not
                // wrapped.
                Exception cause = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                output(string.Format("{0} failed: {1}", command.Name, cause.Message));
                return CommandSuccess.Failed;
            }
        }

        void Awake()
        {
            current = this;
        }

        void OnDestroy()
        {
            if (current == this)
            {
                current = null;
            }
        }

        /// <summary>
        /// Echoes the line, then runs it.
        /// </summary>
        public CommandSuccess Execute(string line)
        {
            WriteLine("> " + line);
            // Passing WriteLine as the output stores each result line after the echo and raises
            // LineWritten for it.
            return Run(line, WriteLine);
        }

        public void WriteLine(string line)
        {
            _lines.Add(line);
            if (_lines.Count > _maxLines)
            {
                _lines.RemoveAt(0);
            }

            if (LineWritten != null)
            {
                LineWritten(line);
            }
        }
    }
}
