using System.Diagnostics;
using System.Text;

namespace MediaConfig2.UiComponents
{
    /// <summary>
    /// Runs one FFmpeg tool from SettingsProvider.FFmpegPath off the UI thread. Each non-empty line
    /// of its error output (where FFmpeg writes its progress) is reported as ErrorOutputEvent; the
    /// result is a ProcessResultData with the standard output, or the last error line on failure.
    /// </summary>
    public class FfmpegProcess : UiThreadBase
    {
        public const int ErrorOutputEvent = 1;

        private readonly string _tool;
        private readonly string _arguments;
        private readonly Encoding? _outputEncoding;

        public FfmpegProcess(string tool, string arguments, Encoding? outputEncoding)
        {
            _tool = tool;
            _arguments = arguments;
            _outputEncoding = outputEncoding;
        }

        protected override object OnExecute()
        {
            var startInfo = new ProcessStartInfo(SettingsProvider.FFmpegPath + _tool, _arguments)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = _outputEncoding
            };

            using (var process = Process.Start(startInfo))
            {
                // FFmpeg gets no keyboard commands from here.
                process.StandardInput.Close();
                var output = process.StandardOutput.ReadToEndAsync();
                string? lastLine = null;
                string line;
                // ReadLine also ends a line at '\r', which FFmpeg puts after each progress line.
                while ((line = process.StandardError.ReadLine()) != null)
                {
                    if (line.Trim().Length > 0)
                    {
                        lastLine = line;
                        HandleEvent(ErrorOutputEvent, line);
                    }
                }

                process.WaitForExit();
                return process.ExitCode == 0
                    ? new ProcessResultData(ProcessExecutionResult.Success, output.Result)
                    : new ProcessResultData(ProcessExecutionResult.Failed, lastLine);
            }
        }
    }
}
