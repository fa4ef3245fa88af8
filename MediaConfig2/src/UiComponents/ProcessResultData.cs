using System;

namespace MediaConfig2.UiComponents
{
    /// <summary>
    /// Outcome of an FFmpeg run: on Success, Result is what the run produced; on Failed, the last
    /// line that FFmpeg wrote to its error output.
    /// </summary>
    public class ProcessResultData : EventArgs
    {
        public ProcessExecutionResult ExecutionResult { get; private set; }
        public object Result { get; private set; }

        public ProcessResultData(ProcessExecutionResult executionResult, object result)
        {
            ExecutionResult = executionResult;
            Result = result;
        }
    }

    /// <summary>
    /// An FFmpeg run that could not be started or whose result could not be handled.
    /// </summary>
    public class ProcessErrorData : EventArgs
    {
        public Exception Exception { get; private set; }

        public ProcessErrorData(Exception exception)
        {
            Exception = exception;
        }
    }
}
