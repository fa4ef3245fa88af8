/*
 * Tests of probing and of the media file window, a DataBrowserControl hosting MediaFileControl
 * with its streams grid, metadata editor and encoding panel. They also cover the recent-files
 * settings and the metadata difference rules. Open shows a sample in the window and waits until
 * the grid holds its four streams, so tests start from a loaded file. Window parts talk through
 * EventBroker events on the control's private scope id, read by reflection, and through global
 * events such as MediaFileLoadedEvent. Tests that touch SettingsProvider or global subscriptions
 * undo them in finally blocks.
 */
using System.Reflection;
using MediaConfig2.Controls.Containers;
using MediaConfig2.Controls.Grids;
using MediaConfig2.UiComponents;
using MediaConfigComponents.Components;
using MediaConfigComponents.Entities;
using Newtonsoft.Json.Linq;
using WinControls.Components;
using WinControls.Controls;
using WinControls.Forms;
using static MediaConfig2.Controls.Grids.MetadataGrid;

namespace MediaConfig2.Tests;

public class MediaFileTests
{
    private static ContainerForm Open(string path, out MediaFileControl control, out StreamsSelectorGrid grid)
    {
        var browser = new DataBrowserControl(typeof(MediaFileControl), path);
        var form = Ui.Show(browser);
        control = Ui.Find<MediaFileControl>(browser);
        grid = Ui.Find<StreamsSelectorGrid>(control);
        // A lambda cannot capture an out parameter, so the grid is copied into a local before
        // polling.
        var streams = grid;
        // The samples made by Ui.MakeSample have four streams, as the probe test shows.
        Ui.Pump(() => streams.RowsCount == 4);
        return form;
    }

    [Fact]
    public void ProbingGivesStreamsDurationAndTheCyrillicTitle()
    {
        var result = Ui.Probe(Ui.MakeSample("probe"));

        var file = (MediaFileData)result.Result;
        // The non-ASCII title must survive the probe output unchanged.
        Assert.Equal("Тест", file.Title);
        Assert.Equal("MKV", file.Container);
        // The sample is about three seconds long; the range allows for container rounding.
        Assert.InRange(file.Duration.Value.TotalSeconds, 2.9, 3.2);
        Assert.Equal(new[] { "Video", "Audio", "Audio", "Audio" }, file.Streams.Select(s => s.Type.ToString()));
        // The title line joins index, type, title, language and codec details; only the start is
        // checked so the rest of the details may vary.
        Assert.StartsWith("Stream #2: Audio Commentary [eng] (aac, 44100, mono,", file.Streams[2].GetTitle());
        // A text file without a byte order mark is read as UTF-8.
        var text = Path.Combine(Path.GetTempPath(), "mc2-utf8.txt");
        File.WriteAllText(text, "Тест", new System.Text.UTF8Encoding(false));
        // GetEncoding must pick UTF-8 with no byte order mark to read it, or the non-ASCII text is
        // garbled.
        Assert.Equal("Тест", File.ReadAllText(text, MediaFileComponents.GetEncoding(text)));
    }

    [Fact]
    public void AFileThatFFprobeCannotReadFails()
    {
        var path = Path.Combine(Path.GetTempPath(), "mc2-not-media.mkv");
        File.WriteAllText(path, "not media");

        var result = Ui.Probe(path);

        Assert.Equal(ProcessExecutionResult.Failed, result.ExecutionResult);
        // The failure Result is the probe's error text.
        Assert.Contains("Invalid data", (string)result.Result);
    }

    [Fact]
    public void WindowShowsWhatItsPartsFireOnItsScope()
    {
        using (var form = Open(Ui.MakeSample("window"), out var control, out var grid))
        {
            var scope = (int)typeof(MediaFileControl).GetField("_scopeId", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(control);
            var metadata = Ui.Find<EditMediaMetadataControl>(control);
            var encoding = Ui.Find<StreamEncodingControl>(control);

            // Each fire below is sent on the window's own scope, and the asserts after it show
            // which part reacted.
            EventBroker.Fire(scope, 1, new EventArgsBase(new Dictionary<int, List<EditedMediaTagData>>
            {
                { 2, new List<EditedMediaTagData> { new EditedMediaTagData("title", "title", "Director") } }
            }));
            EventBroker.Fire(scope, 4, new EventArgsBase(new Dictionary<int, string> { { 1, "ac3" } }));
            EventBroker.Fire(scope, 5, new EventArgsBase(3));
            EventBroker.Fire(scope, 7, new EventArgsBase(2));

            // The Metadata column holds an image only for the stream that received edits.
            Assert.NotNull(grid.GetCellValue(2, (int)StreamsSelectorGrid.Column.Metadata));
            Assert.Null(grid.GetCellValue(1, (int)StreamsSelectorGrid.Column.Metadata));
            Assert.Equal("ac3", grid.GetCellValue(1, (int)StreamsSelectorGrid.Column.ConvertTo));
            // Only stream 1 got a target codec, so stream 3's cell stays empty.
            Assert.Null(grid.GetCellValue(3, (int)StreamsSelectorGrid.Column.ConvertTo));
            Assert.Equal(3, Ui.Find<ComboboxControl>(encoding).SelectedItemId);
            Assert.Equal(2, Ui.Find<ComboboxControl>(metadata).SelectedItemId);
            form.Close();
        }
    }

    [Fact]
    public void AnEditLeftOpenIsKeptForTheEntryItWasTypedIn()
    {
        using (var form = Open(Ui.MakeSample("edit-open"), out var control, out _))
        {
            var metadata = Ui.Find<EditMediaMetadataControl>(control);
            var grid = Ui.Find<DataGridView>(Ui.Find<MetadataGrid>(metadata));
            // Stream 1 is shown in the editor, and its language value is then edited without
            // ending the edit.
            metadata.SelectStream(1);
            var language = grid.Rows.Cast<DataGridViewRow>().Single(row => (string)row.Cells[((int)Column.Name).ToString()].Value == "language");
            grid.CurrentCell = language.Cells[((int)Column.Value).ToString()];
            grid.BeginEdit(true);
            grid.EditingControl.Text = "fra";

            // Switching to the file level (-1) while the edit is still open must commit the typed
            // text to stream 1, not to the newly shown entry.
            metadata.SelectStream(-1);

            // Only stream 1 has changes, so the file level gets no key.
            Assert.Equal(new[] { 1 }, metadata.GetData().Keys);
            Assert.Equal("language=fra", metadata.GetData()[1].Select(t => $"{t.Name}={t.Value}").Single());
            form.Close();
        }
    }

    [Fact]
    public void TagsAddedOneAfterAnotherGetNamesOfTheirOwn()
    {
        using (var form = Open(Ui.MakeSample("add-tags"), out var control, out _))
        {
            var metadata = Ui.Find<EditMediaMetadataControl>(control);
            var add = metadata.Controls.Find("pictureBox1", true)[0];
            // Control.OnClick is protected, so reflection raises the add picture's click without a
            // real mouse event.
            var onClick = typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance);
            onClick.Invoke(add, new object[] { EventArgs.Empty });
            // The second add must not reuse the first tag's name.
            onClick.Invoke(add, new object[] { EventArgs.Empty });
            var grid = Ui.Find<DataGridView>(Ui.Find<MetadataGrid>(metadata));
            grid.CurrentCell = grid.Rows[grid.Rows.Count - 1].Cells[((int)Column.Value).ToString()];
            grid.BeginEdit(true);
            grid.EditingControl.Text = "x";
            // EndEdit commits the value so GetData reads it.
            grid.EndEdit();

            // The unedited first tag is still reported with its empty value.
            Assert.Equal(new[] { "NewTag=", "NewTag1=x" }, metadata.GetData()[-1].Select(t => $"{t.Name}={t.Value}"));
            form.Close();
        }
    }

    [Fact]
    public void AWindowClosedBeforeItsProbeAnswersIgnoresTheAnswer()
    {
        var path = Ui.MakeSample("closed");
        var seen = new List<string>();
        // Both unhandled UI-thread exceptions and message boxes count as failures, so each is
        // collected here.
        ThreadExceptionEventHandler onException = (_, e) => seen.Add(e.Exception.Message);
        var timer = new System.Windows.Forms.Timer { Interval = 50 };
        // Every 50 ms any open message box is recorded and closed so it cannot block the pump.
        timer.Tick += (_, _) => Application.OpenForms.OfType<MessageBoxForm>().ToList().ForEach(box => { seen.Add(box.Text); box.Close(); });
        Application.ThreadException += onException;
        timer.Start();
        try
        {
            // The window is closed at once, before its own probe can answer.
            Ui.Show(new DataBrowserControl(typeof(MediaFileControl), path)).Close();
            // A later probe of the same file answers after the window's own.
            Ui.Probe(path);
            // The pump runs 500 ms so both late answers have time to arrive and be ignored.
            var until = DateTime.Now.AddMilliseconds(500);
            Ui.Pump(() => DateTime.Now > until);
        }
        finally
        {
            timer.Dispose();
            Application.ThreadException -= onException;
        }

        Assert.Empty(seen);
    }

    [Fact]
    public void OpeningTwoFilesPutsTheNewestFirstInRecentFiles()
    {
        var first = Ui.MakeSample("first");
        var second = Ui.MakeSample("second");
        var loaded = 0;
        Action<EventArgsBase> onLoaded = _ => loaded++;
        EventBroker.Subscribe((int)EventBroker.Events.MediaFileLoadedEvent, onLoaded);
        try
        {
            // Each file opens twice and alternately, so the recent list must move a repeated file
            // to the front and not add it again.
            foreach (var path in new[] { first, second, first, second })
            {
                using (var form = Open(path, out _, out _))
                {
                    form.Close();
                }
            }

            // Each of the four opens fires the global loaded event once.
            Assert.Equal(4, loaded);
            Assert.Equal(new[] { second, first }, SettingsProvider.GetRecentFiles().Take(2));
            Assert.Single(SettingsProvider.GetRecentFiles(), second);
            Assert.Equal(second, SettingsProvider.LastFile);
        }
        finally
        {
            EventBroker.Unsubscribe((int)EventBroker.Events.MediaFileLoadedEvent, onLoaded);
            SettingsProvider.ClearRecentFiles();
            SettingsProvider.LastFile = "";
        }
    }

    [Fact]
    public void MetadataDifferenceHoldsChangedAddedAndDeletedTags()
    {
        var original = new List<EditedMediaTagData>
        {
            new EditedMediaTagData("title", "title", "A"),
            new EditedMediaTagData("language", "language", "eng"),
            new EditedMediaTagData("comment", "comment", "c")
        };
        var latest = new List<EditedMediaTagData>
        {
            new EditedMediaTagData("title", "TITLE", "A"),
            new EditedMediaTagData("comment", "comment", "d"),
            new EditedMediaTagData("NewTag", "NewTag", "")
        };

        var difference = EditMediaMetadataControl.GetDifference(original, latest).Select(t => $"{t.OriginalName}>{t.Name}={t.Value}:{t.Deleted}");

        // Trace: comment changed c to d and NewTag is new, so both appear in latest order;
        // language is missing from latest, so it follows with its original value and Deleted true.
        // The title rename to TITLE with the same value A is not reported.
        Assert.Equal(new[] { "comment>comment=d:False", "NewTag>NewTag=:False", "language>language=eng:True" }, difference);
    }

    [Fact]
    public void RecentFilesListKeepsOneEntryPerFileNewestFirst()
    {
        SettingsProvider.ClearRecentFiles();
        SettingsProvider.AddRecentFile("b");
        SettingsProvider.AddRecentFile("a");
        // An empty path is not stored.
        SettingsProvider.AddRecentFile("");
        // Adding b again moves it to the front and keeps a single entry.
        SettingsProvider.AddRecentFile("b");

        Assert.Equal(new[] { "b", "a" }, SettingsProvider.GetRecentFiles());
        SettingsProvider.ClearRecentFiles();
        Assert.Empty(SettingsProvider.GetRecentFiles());
    }

    [Fact]
    public void StreamsOfEachKindGetTheirTypeAndTitle()
    {
        var json = JToken.Parse("{\"streams\": [" +
            "{\"index\": 0, \"codec_type\": \"video\", \"codec_name\": \"mjpeg\"}," +
            "{\"index\": 1, \"codec_type\": \"audio\", \"codec_name\": \"ac3\", \"channels\": 6, \"channel_layout\": \"5.1(side)\", \"sample_rate\": \"48000\", \"bit_rate\": \"640000\", \"tags\": {\"LANGUAGE\": \"ger\"}}," +
            "{\"index\": 2, \"codec_type\": \"subtitle\", \"codec_name\": \"subrip\", \"tags\": {\"title\": \"Forced\", \"LANGUAGE\": \"eng\"}}," +
            "{\"index\": 3, \"codec_type\": \"data\", \"codec_name\": \"bin_data\"}," +
            "{\"index\": 4, \"codec_type\": \"attachment\", \"codec_name\": \"ttf\"}]}");

        var streams = MediaDataComponents.GetStreams(json);

        // A video stream with codec mjpeg gets its own Mjpeg type, and both data and attachment
        // streams map to DvdData.
        Assert.Equal(new[] { "Mjpeg", "Audio", "Subtitle", "DvdData", "DvdData" }, streams.Select(s => s.Type.ToString()));
        // The empty title leaves two spaces; the language comes from an upper-case LANGUAGE tag,
        // followed by codec, sample rate, channel layout and bit rate.
        Assert.Equal("Stream #1: Audio  [ger] (ac3, 48000, 5.1(side), 640000)", streams[1].GetTitle());
        // Here the title is Forced and the language shows as Unknown despite the LANGUAGE tag.
        Assert.Equal("Stream #2: Subtitle Forced [Unknown] (subrip)", streams[2].GetTitle());
        // A stream with no tags object yields an empty tag list rather than null or an exception.
        Assert.Empty(MediaDataComponents.GetStreamMediaTags(json["streams"][0]));
        // An unrecognised codec_type throws ApplicationException rather than falling back to a
        // default type.
        Assert.Throws<ApplicationException>(() => MediaDataComponents.GetStreams(JToken.Parse("{\"streams\": [{\"index\": 0, \"codec_type\": \"unknown\"}]}")));
    }
}
