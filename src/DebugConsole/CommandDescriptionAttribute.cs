using System;

namespace RENNOTIA.DebugConsole
{
    /// <summary>
    /// Marks a method (static or instance, any access) as a debug console command; the console
    /// lists it by its method name with this description.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class CommandDescriptionAttribute : Attribute
    {
        public CommandDescriptionAttribute(string description)
        {
            Description = description;
        }

        public string Description { get; private set; }
    }
}
