/*
 * End-to-end conversion tests that probe a sample, order and pick its streams in a
 * StreamsSelectorGrid, turn the picks into an ffmpeg argument string with
 * FfmpegCommandLineGenerator, run it through MediaFileModel.Convert and then probe the output. A
 * third test builds the file data from inline JSON and checks only the generated argument string,
 * with no process run. The Convert helper connects the callback-style conversion to the global
 * EventBroker so each run also checks that a process start event and a completion event are
 * paired.
 */
using MediaConfig2.Controls.Grids;
using MediaConfig2.Entities;
using MediaConfig2.UiComponents;
using MediaConfigComponents.Entities;
using WinControls.Components;
using static MediaConfig2.Controls.Grids.MetadataGrid;

namespace MediaConfig2.Tests;

public class ConversionTests
{
    /// <summary>
    /// Blocks on the probe and casts its Result; a failed probe carries an error string there, so
    /// the cast throws and the calling test fails.
    /// </summary>
    private static MediaFileData Probe(string path)
    {
        return (MediaFileData)Ui.Probe(path).Result;
    }

    /// <summary>
    /// Runs one conversion and waits for it. The counter rises on the start event and falls on the
    /// completion event. Asserting 1 right after Convert returns requires the start event to be
    /// raised before Convert returns. Asserting 0 after pumping requires the completion event to
    /// arrive no later than the result callback. The error callback rethrows, so a process error
    /// fails the test rather than leaving the pump waiting.
    /// </summary>
    private static ProcessResultData Convert(MediaFileData file, string arguments, List<ProgressEntity> progress)
    {
        var running = 0;
        Action<EventArgsBase> onStart = _ => running++;
        Action<EventArgsBase> onEnd = _ => running--;
        EventBroker.Subscribe((int)EventBroker.Events.ProcessExecution, onStart);
        EventBroker.Subscribe((int)EventBroker.Events.ProcessExecutionCompleted, onEnd);
        ProcessResultData result = null;
        MediaFileModel.Convert(file, arguments, progress.Add, (_, e) => result = e, (_, e) => throw e.Exception);
        // Only the start event may have fired so far; a second concurrent process or a missing
        // start event makes this 0 or 2.
        Assert.Equal(1, running);
        Ui.Pump(() => result != null);
        // Unsubscribe before the final check so these handlers do not stay on the global broker
        // for later tests.
        EventBroker.Unsubscribe((int)EventBroker.Events.ProcessExecution, onStart);
        EventBroker.Unsubscribe((int)EventBroker.Events.ProcessExecutionCompleted, onEnd);
        Assert.Equal(0, running);
        return result;
    }

    private static string Tag(MediaStreamData stream, string name)
    {
        // Lower-cases only the stored tag name, so the caller must pass name already in lower
        // case; returns null when the stream has no such tag.
        return stream.Tags.FirstOrDefault(t => t.Name.ToLower() == name)?.Value;
    }

    [Fact]
    public void ConversionWritesTheSelectedStreamsInOrderWithTheirMetadataAndCodecs()
    {
        var source = Probe(Ui.MakeSample("convert"));
        var grid = new StreamsSelectorGrid();
        grid.LoadData(source.Streams);
        // Row 3 moves up past rows 2 and 1, ending second in the grid, just after the video
        // stream.
        grid.SetRowSelected(3);
        grid.MoveSelectedStreamUp();
        grid.MoveSelectedStreamUp();
        // Order: video, ger, rus (left out), eng.
        grid.SetCellValue(1, (int)StreamsSelectorGrid.Column.Selection, false);
        // Keys are source stream indexes and -1 is the file level. The fourth argument marks the
        // language tag of stream 2 as deleted, which the final assert checks.
        var metadata = new Dictionary<int, List<EditedMediaTagData>>
        {
            { -1, new List<EditedMediaTagData> { new EditedMediaTagData("title", "title", "Новый \"фильм\"") } },
            { 3, new List<EditedMediaTagData> { new EditedMediaTagData("title", "title", "Deutsch") } },
            { 2, new List<EditedMediaTagData> { new EditedMediaTagData("language", "language", "eng", true) } }
        };
        // A fixed temp path; the generated arguments start with -y (see the third test), so a
        // leftover file from an earlier run is overwritten.
        var target = Path.Combine(Path.GetTempPath(), "mc2-converted.mkv");
        // Arguments are target path, grid rows, metadata edits, extra options, per-source-index
        // codecs and container. Source stream 2 is re-encoded to ac3 and the other kept streams
        // are copied.
        var arguments = new FfmpegCommandLineGenerator(source)
            .Generate(target, grid.GetData(), metadata, "", new Dictionary<int, string> { { 2, "ac3" } }, "mkv");
        var progress = new List<ProgressEntity>();

        var result = Convert(source, arguments, progress);

        Assert.Equal(ProcessExecutionResult.Success, result.ExecutionResult);
        Assert.NotEmpty(progress);
        var converted = Probe(target);
        Assert.Equal("Новый \"фильм\"", converted.Title);
        // Output order follows the grid: video, the moved stream, then stream 2 in its new ac3
        // codec.
        Assert.Equal(new[] { "mpeg4", "aac", "ac3" }, converted.Streams.Select(s => s.Codec));
        Assert.Equal(("ger", "Deutsch"), (Tag(converted.Streams[1], "language"), Tag(converted.Streams[1], "title")));
        // Stream 2 keeps its own title tag because only its language was edited.
        Assert.Equal("Commentary", Tag(converted.Streams[2], "title"));
        Assert.NotEqual("eng", Tag(converted.Streams[2], "language"));
    }

    [Fact]
    public void ConversionThatFFmpegRefusesFailsWithItsLastErrorLine()
    {
        var source = Probe(Ui.MakeSample("refused"));
        var grid = new StreamsSelectorGrid();
        grid.LoadData(source.Streams);
        // The extra options string is passed through unchecked, so ffmpeg itself rejects the
        // unknown option.
        var arguments = new FfmpegCommandLineGenerator(source).Generate(Path.Combine(Path.GetTempPath(), "mc2-refused.mkv"),
            grid.GetData(), new Dictionary<int, List<EditedMediaTagData>>(), "-bogus_option 1", new Dictionary<int, string>(), "mkv");

        var result = Convert(source, arguments, new List<ProgressEntity>());

        Assert.Equal(ProcessExecutionResult.Failed, result.ExecutionResult);
        // On failure the Result is the error text from ffmpeg, not a MediaFileData.
        Assert.Contains("Option not found", (string)result.Result);
    }

    [Fact]
    public void MetadataRulesClearRenamedAndDeletedTagsAndEscapeValues()
    {
        // Stream 0 carries a title tag and stream 1 has none, which decides where the expected
        // string contains clearing entries.
        var file = MediaFileModel.CreateMediaFileData("/media/in.mkv", "{\"format\": {\"tags\": {\"title\": \"A\", \"comment\": \"x\"}}, \"streams\": [" +
            "{\"index\": 0, \"codec_type\": \"audio\", \"codec_name\": \"aac\", \"channels\": 2, \"sample_rate\": \"48000\", \"tags\": {\"title\": \"T\"}}," +
            "{\"index\": 1, \"codec_type\": \"audio\", \"codec_name\": \"aac\", \"channels\": 2, \"sample_rate\": \"48000\"}]}");
        // Source stream 1 goes first (NewIndex 0) and source stream 0 second (NewIndex 1); the tag
        // lists are emitted after the edited metadata of each stream.
        var streams = new List<StreamsSelectorGrid.GridData>
        {
            new StreamsSelectorGrid.GridData(file.Streams[1], true, null, 0, new List<MediaTagData> { new MediaTagData("a", "1"), new MediaTagData("b", "2") }),
            new StreamsSelectorGrid.GridData(file.Streams[0], true, null, 1, new List<MediaTagData>())
        };
        var metadata = new Dictionary<int, List<EditedMediaTagData>>
        {
            { -1, new List<EditedMediaTagData>
                {
                    new EditedMediaTagData("title", "TITLE", "say \"hi\""),
                    new EditedMediaTagData("comment", "comment", "x", true),
                    new EditedMediaTagData("genre", "GENRE", "g")
                } },
            { 0, new List<EditedMediaTagData> { new EditedMediaTagData("title", "name", @"C:\dir\") } },
            { 1, new List<EditedMediaTagData> { new EditedMediaTagData("title", "name", "v") } }
        };

        // Source 0 is re-encoded to ac3, so its output position 1 gets -c:1 ac3 while position 0
        // gets copy.
        var arguments = new FfmpegCommandLineGenerator(file).Generate("/media/out.mkv", streams, metadata, "-t 1", new Dictionary<int, string> { { 0, "ac3" } }, "mkv");

        // Stream specifiers use output positions, not source indexes. Renaming title to name
        // writes title="" to clear the old tag only where the source had one, so not for source 1.
        // The deleted comment becomes comment="" and the new GENRE has nothing to clear. Quotes
        // inside values are backslash-escaped. A trailing backslash is doubled so it cannot escape
        // the closing quote: C:\dir\ becomes C:\dir\\. The extra options come just before the
        // quoted output path.
        Assert.Equal("-y -i \"/media/in.mkv\"  -map 0:1 -map 0:0" +
                     " -c:0 copy -metadata:s:0 name=\"v\" -metadata:s:0 a=\"1\" -metadata:s:0 b=\"2\"" +
                     " -c:1 ac3 -b:a 640k -metadata:s:1 title=\"\" -metadata:s:1 name=\"C:\\dir\\\\\"" +
                     " -metadata title=\"\" -metadata TITLE=\"say \\\"hi\\\"\" -metadata comment=\"\" -metadata GENRE=\"g\"" +
                     " -t 1 \"/media/out.mkv\"", arguments);
    }
}
