/*
 * Builds FfmpegProcess runs of ffmpeg or ffprobe, turns the ProcessResultData each one returns
 * into what the caller needs, and hands it to caller callbacks or, for GetVersion, to a Task. The
 * list queries (codecs, formats, muxers, muxer help) share Run, which passes the raw text output
 * straight through. GetMediaFileData swaps ffprobe's JSON text for a MediaFileData built by
 * CreateMediaFileData. Convert turns error lines that contain "time=" into ProgressEntity values
 * through GetProgress, and fires broker events before the run and once after it ends.
 */
using System.Text;
using System.Text.RegularExpressions;
using MediaConfig2.Entities;
using MediaConfigComponents.Components;
using MediaConfigComponents.Entities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WinControls.Components;

namespace MediaConfig2.UiComponents
{
    /// <summary>
    /// Every call to FFmpeg goes through here. The handlers run on the calling (UI) thread once the
    /// process has ended.
    /// </summary>
    public static class MediaFileModel
    {
        /// <summary>
        /// Result is the version from "ffmpeg version X Copyright ..."; Failed also when ffmpeg
        /// cannot be started.
        /// </summary>
        public static Task<ProcessResultData> GetVersion()
        {
            // The callback pair is turned into a Task, and the error path also sets a result, so
            // the task ends with Failed instead of faulting.
            var completion = new TaskCompletionSource<ProcessResultData>();
            new FfmpegProcess("ffmpeg", "-version", null).Execute(null,
                result =>
                {
                    var data = (ProcessResultData)result;
                    // Without RegexOptions.Multiline, ^ matches only at the start of the whole
                    // output. If the first line does not match, Groups[1].Value is an empty
                    // string, not null, and the result is still Success.
                    var version = data.ExecutionResult == ProcessExecutionResult.Success
                        ? Regex.Match((string)data.Result, @"^ffmpeg version (\S+)").Groups[1].Value
                        : null;
                    completion.SetResult(new ProcessResultData(data.ExecutionResult, version));
                },
                exception => completion.SetResult(new ProcessResultData(ProcessExecutionResult.Failed, null)));
            return completion.Task;
        }

        public static void GetCodecs(EventHandler<ProcessResultData> onLoaded, EventHandler<ProcessErrorData> onError)
        {
            Run("-hide_banner -codecs", onLoaded, onError);
        }

        public static void GetContainers(EventHandler<ProcessResultData> onLoaded, EventHandler<ProcessErrorData> onError)
        {
            Run("-hide_banner -formats", onLoaded, onError);
        }

        public static void GetMuxers(EventHandler<ProcessResultData> onLoaded)
        {
            Run("-hide_banner -muxers", onLoaded, null);
        }

        public static void GetMuxerDetails(string name, EventHandler<ProcessResultData> onLoaded)
        {
            // The muxer name is put into the arguments without quotes.
            Run($"-hide_banner -h muxer={name}", onLoaded, null);
        }

        /// <summary>
        /// Probes the file with ffprobe; on Success, Result is its MediaFileData.
        /// </summary>
        public static void GetMediaFileData(string path, EventHandler<ProcessResultData> onLoaded, EventHandler<ProcessErrorData> onError)
        {
            var arguments = $"-v error -print_format json -show_format -show_streams \"{path}\"";
            // The path is quoted so that spaces in it survive. The standard output is decoded with
            // the given encoding instead of the process default.
            new FfmpegProcess("ffprobe", arguments, Encoding.GetEncoding(1251)).Execute(null,
                result =>
                {
                    var data = (ProcessResultData)result;
                    if (data.ExecutionResult == ProcessExecutionResult.Success)
                    {
                        // On Success, Result changes from raw JSON text to the parsed
                        // MediaFileData. On Failed, it stays the last error line.
                        data = new ProcessResultData(data.ExecutionResult, CreateMediaFileData(path, (string)data.Result));
                    }

                    onLoaded(null, data);
                },
                exception => onError(null, new ProcessErrorData(exception)));
        }

        /// <summary>
        /// Dates are kept as the text ffprobe wrote, so tags such as creation_time stay as they were.
        /// </summary>
        public static MediaFileData CreateMediaFileData(string path, string json)
        {
            // The same JToken is stored on the MediaFileData as info, next to the values read from
            // it.
            var info = JsonConvert.DeserializeObject<JToken>(json, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
            return new MediaFileData(path, MediaDataComponents.GetStreams(info), MediaDataComponents.GetFormatData(info),
                MediaDataComponents.GetRootMediaTags(info), info);
        }

        /// <summary>
        /// Runs ffmpeg with the generated arguments. Each progress line is shown against the file's
        /// duration; ProcessExecution and ProcessExecutionCompleted bracket the run.
        /// </summary>
        public static void Convert(MediaFileData file, string arguments, Action<ProgressEntity> onProgress,
            EventHandler<ProcessResultData> onCompleted, EventHandler<ProcessErrorData> onError)
        {
            // Complete can be reached from both the result path and the error path. This flag lets
            // ProcessExecutionCompleted fire only on the first call.
            var running = true;
            void Complete()
            {
                if (running)
                {
                    running = false;
                    EventBroker.Fire((int)EventBroker.Events.ProcessExecutionCompleted, new EventArgsBase(file.Path));
                }
            }

            // This is fired before the process is started, so listeners see the start before any
            // progress.
            EventBroker.Fire((int)EventBroker.Events.ProcessExecution, new EventArgsBase(file.Path));
            new FfmpegProcess("ffmpeg", arguments, null).Execute(
                (eventType, data) =>
                {
                    // Lines without "time=", such as stream and header details, give no progress.
                    if (((string)data).Contains("time="))
                    {
                        onProgress(GetProgress(new FfmpegProgressData((string)data), file.Duration));
                    }
                },
                result =>
                {
                    // Completion is announced before onCompleted runs, so broker listeners learn
                    // the run is over first.
                    Complete();
                    onCompleted(null, (ProcessResultData)result);
                },
                exception =>
                {
                    Complete();
                    onError(null, new ProcessErrorData(exception));
                });
        }

        /// <summary>
        /// The percentage is the encoded time against the duration, at most 100; 0 when either is
        /// unknown.
        /// </summary>
        public static ProgressEntity GetProgress(FfmpegProgressData progress, TimeSpan? duration)
        {
            var percentage = 0;
            if (progress.Time.HasValue && duration.HasValue && duration.Value.Ticks > 0)
            {
                // For example, 30 s encoded of 120 s gives 30*100/120 = 25, and 59 s gives 49
                // because long division truncates. 130 s of 120 s would give 108 and is capped to
                // 100.
                percentage = (int)Math.Min(100, progress.Time.Value.Ticks * 100 / duration.Value.Ticks);
            }

            return new ProgressEntity(percentage, progress.Time, duration, progress.Speed, progress.Frame, progress.Size);
        }

        private static void Run(string arguments, EventHandler<ProcessResultData> onLoaded, EventHandler<ProcessErrorData>? onError)
        {
            // GetMuxers and GetMuxerDetails pass no error handler, so their exceptions are
            // dropped.
            new FfmpegProcess("ffmpeg", arguments, null).Execute(null,
                result => onLoaded(null, (ProcessResultData)result),
                exception => onError?.Invoke(null, new ProcessErrorData(exception)));
        }
    }
}
