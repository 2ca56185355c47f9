/*
 * Declares a params-array delegate, a visibility callback, and enums for log verbosity and command
 * outcome, where Unknown is -1.
 */
namespace RENNOTIA.DebugConsole
{   
    public delegate void VariableParamHandler<T>(params T[] args);
    public delegate bool CommandBarInfoVisibilityCallback();

    public enum UnityLogVerbosity { Debug = 1, Warning = 2, Error = 3 }
    public enum CommandSuccess { Unknown = -1, Failed = 0, Success = 1 }
}
