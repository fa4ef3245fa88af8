/*
 * Tests that query the installed ffmpeg through MediaFileModel and check the parsers and windows
 * built on its answers: version, codec and container lists, muxer details and the settings dialog.
 * Run adapts a callback-style MediaFileModel call into a blocking call that returns the result
 * text and fails the test unless the run succeeded. The codec and container windows are compared
 * against their process-wide caches, so those caches are awaited before the windows are built.
 * Tests that change SettingsProvider.FFmpegPath set it back in a finally block so later tests use
 * the same ffmpeg.
 */
using MediaConfig2.Controls.Containers;
using MediaConfig2.Controls.Grids;
using MediaConfig2.UiComponents;
using MediaConfig2.UiComponents.Caches;
using MediaConfigComponents.Components;
using MediaConfigComponents.Entities;
using WinControls.Components;
using WinControls.Controls;

namespace MediaConfig2.Tests;

public class FfmpegTests
{
    /// <summary>
    /// Hands call a handler that stores the result, pumps until the handler has run, then requires
    /// success and returns Result as text.
    /// </summary>
    private static string Run(Action<EventHandler<ProcessResultData>> call)
    {
        ProcessResultData result = null;
        call((_, e) => result = e);
        Ui.Pump(() => result != null);
        Assert.Equal(ProcessExecutionResult.Success, result.ExecutionResult);
        return (string)result.Result;
    }

    [Fact]
    public void VersionIsReadFromFFmpegAndFailsWhereThereIsNone()
    {
        var found = Ui.Wait(MediaFileModel.GetVersion());
        // The temp folder is used as an ffmpeg location where the version call must fail.
        SettingsProvider.FFmpegPath = Path.GetTempPath();
        try
        {
            var missing = Ui.Wait(MediaFileModel.GetVersion());

            Assert.Equal(ProcessExecutionResult.Success, found.ExecutionResult);
            // Only the leading major.minor digits are checked, so any ffmpeg build passes.
            Assert.Matches(@"^\d+\.\d+", (string)found.Result);
            Assert.Equal(ProcessExecutionResult.Failed, missing.ExecutionResult);
        }
        finally
        {
            SettingsProvider.FFmpegPath = "";
        }
    }

    [Fact]
    public void CodecsAndContainersOfFFmpegAreParsedWithTypesAndFlags()
    {
        // ToDictionary throws on a repeated Id, so this also requires each parsed codec and
        // container Id to be unique.
        var codecs = FfmpegComponents.ParseCodecs(Run(h => MediaFileModel.GetCodecs(h, null))).ToDictionary(c => c.Id);
        var containers = FfmpegComponents.ParseContainers(Run(h => MediaFileModel.GetContainers(h, null))).ToDictionary(c => c.Id);

        Assert.Equal((MediaType.Video, true, true), (codecs["mpeg4"].Type, codecs["mpeg4"].Decoding, codecs["mpeg4"].Encoding));
        Assert.Equal((MediaType.Audio, true, true), (codecs["aac"].Type, codecs["aac"].Decoding, codecs["aac"].Encoding));
        Assert.Equal((MediaType.Subtitle, true, true), (codecs["ass"].Type, codecs["ass"].Decoding, codecs["ass"].Encoding));
        // A decode-only codec, so the two flags are read separately and not as one capability.
        Assert.Equal((MediaType.Video, true, false), (codecs["4xm"].Type, codecs["4xm"].Decoding, codecs["4xm"].Encoding));
        Assert.StartsWith("H.264", codecs["h264"].Description);
        Assert.Equal((false, true), (containers["mp4"].Decoding, containers["mp4"].Encoding));
        // A container Id may hold several comma-separated names, and here Decoding is true without
        // Encoding, the reverse of mp4.
        Assert.Equal((true, false), (containers["matroska,webm"].Decoding, containers["matroska,webm"].Encoding));
        Assert.Equal("MP4 (MPEG-4 Part 14)", containers["mp4"].Description);
    }

    [Fact]
    public void CodecsWindowListsTheCacheAndFiltersBySearchAndType()
    {
        // The grid is filled from the cache, so the cache must be loaded before the control is
        // built for the row counts to match.
        Ui.Pump(() => CodecsCache.Instance.Get().Count > 0);
        var control = new ViewCodecsControl();
        using (var form = Ui.Show(control))
        {
            var grid = Ui.Find<CodecsGrid>(control);
            var label = (Label)control.Controls.Find("label1", true)[0];
            Assert.Equal(CodecsCache.Instance.Get().Count, grid.RowsCount);
            Assert.Equal($"{grid.RowsCount} records", label.Text);

            Ui.Find<ComboboxControl>(control).SetSelected(MediaType.Audio);
            // Leading and trailing spaces and upper case, so the asserts below also check that the
            // search trims and ignores case.
            Ui.Find<SearchControl>(control).Text = " AAC ";
            // Filtering is waited for rather than assumed immediate. The label must be updated to
            // the new count, and fewer than 10 rows shows the filter has applied.
            Ui.Pump(() => label.Text == $"{grid.RowsCount} records" && grid.RowsCount < 10);

            Assert.Contains(grid.RowIds, id => (string)grid.GetCellValue(id, (int)CodecsGrid.Column.Codec) == "aac");
            Assert.All(grid.RowIds, id =>
            {
                Assert.Equal("Audio", grid.GetCellValue(id, (int)CodecsGrid.Column.Type));
                // A row can match through either its codec name or its description.
                Assert.Contains("aac", ((string)grid.GetCellValue(id, (int)CodecsGrid.Column.Codec) +
                                        grid.GetCellValue(id, (int)CodecsGrid.Column.Description)).ToLower());
            });
            form.Close();
        }
    }

    [Fact]
    public void ContainersWindowListsTheCacheAndSearches()
    {
        Ui.Pump(() => ContainersCache.Instance.Get().Count > 0);
        var control = new ViewContainersControl();
        using (var form = Ui.Show(control))
        {
            var grid = Ui.Find<ContainersGrid>(control);
            Assert.Equal(ContainersCache.Instance.Get().Count, grid.RowsCount);

            Ui.Find<SearchControl>(control).Text = "matroska";
            // Exactly two container Ids contain the search text; they are sorted below because the
            // grid order is not checked.
            Ui.Pump(() => grid.RowsCount == 2);

            Assert.Equal(new[] { "matroska", "matroska,webm" },
                grid.RowIds.Select(id => (string)grid.GetCellValue(id, (int)ContainersGrid.Column.Container)).OrderBy(n => n));
            form.Close();
        }
    }

    [Fact]
    public void MuxersWindowListsTheMuxersAndAMuxersDetailsAreRead()
    {
        var control = new ViewMuxersControl();
        using (var form = Ui.Show(control))
        {
            var grid = Ui.Find<MuxersGrid>(control);
            // The muxer list arrives after the window is shown, so the grid is polled until it has
            // rows.
            Ui.Pump(() => grid.RowsCount > 0);

            // Each row's Tag holds its MuxersGrid.GridData; Single also requires exactly one mp4
            // muxer.
            var mp4 = grid.RowIds.Select(id => (MuxersGrid.GridData)grid.GetRow(id).Tag).Single(m => m.Name == "mp4");
            Assert.Equal("MP4 (MPEG-4 Part 14)", mp4.Description);
            Assert.StartsWith("Muxer mp4 [MP4 (MPEG-4 Part 14)]:", Run(h => MediaFileModel.GetMuxerDetails(mp4.Name, h)));
            form.Close();
        }
    }

    [Fact]
    public void SettingsOkSavesAFolderWithFFmpegAndShowsItsVersion()
    {
        string shown = null;
        Action<EventArgsBase> onVersion = args => shown = (string)args.Argument;
        // The dialog reports the version through a global broker event, which is the only way the
        // test sees it.
        EventBroker.Subscribe((int)EventBroker.Events.FFmpegVersionRetrievedEvent, onVersion);
        var control = new SettingsControl();
        var form = Ui.Show(control);
        try
        {
            ((TextBoxControl)control.Controls.Find("textBoxControl1", true)[0]).Text = "/usr/bin";
            ((Button)control.Controls.Find("buttonOk", true)[0]).PerformClick();
            // OK closes and disposes the form once the path is saved, so disposal marks the end of
            // the dialog's work.
            Ui.Pump(() => form.IsDisposed);

            // The saved path has a backslash appended to the typed folder.
            Assert.Equal("/usr/bin\\", SettingsProvider.FFmpegPath);
            Assert.Matches(@"^\d+\.\d+", shown);
        }
        finally
        {
            EventBroker.Unsubscribe((int)EventBroker.Events.FFmpegVersionRetrievedEvent, onVersion);
            SettingsProvider.FFmpegPath = "";
            // Saving after the reset keeps the test folder out of the stored settings.
            SettingsProvider.Save();
        }
    }
}
