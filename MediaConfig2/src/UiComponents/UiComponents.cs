/*
 * Enums for how a process run ended and log message severity.
 */
namespace MediaConfig2.UiComponents
{
    public enum ProcessExecutionResult
    {
        Success,
        Aborted,
        Failed
    }

    public enum LogLevel
    {
        Error,
        Debug,
        Warning,
        Info,
    }
}
