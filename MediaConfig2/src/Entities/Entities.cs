/*
 * Enums shared across the app: global event kinds and a process's running state.
 */
namespace MediaConfig2.Entities
{
    public enum GlobalEvents
    {
        ProcessExecution,
        ProcessExecutionCompleted,
        ShowFFmpegVersion,
        MediaFileLoaded
    }

    public enum RunningProcessMode
    {
        NotStarted = 0,
        Execution,
        Pause
    }
}
