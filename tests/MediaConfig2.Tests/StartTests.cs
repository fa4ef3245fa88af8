/*
 * Tests the main window against real settings and a real ffmpeg, and separately checks how ffprobe
 * stream JSON becomes a video title and how an ffmpeg progress line is parsed. The window tests
 * share the static SettingsProvider state (LastFile and the recent-file list), which drives which
 * file the main form opens on start. They reset that state before or after running so one test
 * cannot reopen another's file. Waiting goes through Ui.Pump, because results arrive on the
 * message loop.
 */
using MediaConfig2.UiComponents;
using MediaConfigComponents.Components;
using MediaConfigComponents.Entities;
using Newtonsoft.Json.Linq;
using WinControls.Controls;
using WinControls.Forms;

namespace MediaConfig2.Tests;

public class StartTests
{
    [Fact]
    public void MainFormShowsItsMenuAndTheFFmpegVersion()
    {
        // An empty LastFile keeps the form from reopening a file left behind by another test.
        SettingsProvider.LastFile = "";
        using (var form = new MainForm())
        {
            form.Show();
            var ffmpegVersion = (AlignedLabelsControl)form.Controls.Find("alignedLabelsControl1", true)[0];
            // The version label reads "n/a" until ffmpeg's answer arrives, so the test pumps until
            // it changes.
            Ui.Pump(() => ffmpegVersion.label2.Text != "n/a");

            Assert.Matches(@"^\d+\.\d+", ffmpegVersion.label2.Text);
            Assert.Equal(new[] { "File", "Data", "Settings", "Help" }, form.MainMenuStrip.Items.Cast<ToolStripItem>().Select(i => i.Text));
            // The Data menu is expected to be enabled even though no file is open.
            Assert.True(form.MainMenuStrip.Items[1].Enabled);
            form.Close();
        }
    }

    [Fact]
    public void OpeningAnotherFileClosesTheWindowOfTheFirst()
    {
        var first = Ui.MakeSample("main-first");
        var second = Ui.MakeSample("main-second");
        SettingsProvider.AddRecentFile(second);
        SettingsProvider.LastFile = first;
        // Lists the titles of live container windows for this test's samples; the name prefix
        // ignores any other window.
        Func<List<string>> windows = () => Application.OpenForms.OfType<ContainerForm>().Where(f => !f.IsDisposed && f.Text.StartsWith("mc2-main-")).Select(f => f.Text).ToList();
        try
        {
            using (var form = new MainForm())
            {
                form.Show();
                // Waits until the first file has opened in exactly one window and has moved to the
                // top of the recent list.
                Ui.Pump(() => windows().Count == 1 && SettingsProvider.GetRecentFiles()[0] == first);
                // The second entry of the File menu holds the recent files, each item carrying its
                // path in Tag.
                var recent = (ToolStripMenuItem)((ToolStripMenuItem)form.MainMenuStrip.Items[0]).DropDownItems[1];
                recent.DropDownItems.Cast<ToolStripItem>().First(item => (string)item.Tag == second).PerformClick();
                Ui.Pump(() => SettingsProvider.LastFile == second);

                // Only the second file's window is left, so opening it closed the first.
                Assert.Equal(new[] { "mc2-main-second.mkv" }, windows());
                // Closes leftover windows so they do not show up in later tests.
                Application.OpenForms.OfType<ContainerForm>().ToList().ForEach(window => window.Close());
                form.Close();
            }
        }
        finally
        {
            SettingsProvider.ClearRecentFiles();
            SettingsProvider.LastFile = "";
        }
    }

    [Theory]
    [InlineData("[{\"side_data_type\": \"DOVI configuration record\", \"dv_profile\": 8}]", ", HDR, Dolby Vision (profile 8)")]
    [InlineData("[{\"side_data_type\": \"DOVI configuration record\", \"dv_profile\": \"x\"}]", ", HDR, Dolby Vision")]
    [InlineData("[{\"side_data_type\": \"Mastering display metadata\"}]", ", HDR")]
    public void VideoTitleNamesDolbyVisionAndItsProfile(string sideData, string ending)
    {
        // A 3840x2160 HEVC stream with the PQ transfer (smpte2084), with the side data spliced in;
        // the doubled braces end the JSON object and array.
        var json = JToken.Parse("{\"streams\": [{\"index\": 0, \"codec_type\": \"video\", \"codec_name\": \"hevc\", \"width\": 3840, " +
                                "\"height\": 2160, \"profile\": \"Main 10\", \"level\": 150, \"pix_fmt\": \"yuv420p10le\", " +
                                $"\"color_transfer\": \"smpte2084\", \"side_data_list\": {sideData}}}]}}");

        var title = MediaDataComponents.GetStreams(json)[0].GetTitle();

        // Level 150 appears as L150. The profile is added only when dv_profile is a number, and
        // mastering display data alone gives just HDR.
        Assert.Equal("Stream #0: Video (hevc Main 10 L150, yuv420p10le, 3840x2160)" + ending, title);
    }

    [Fact]
    public void ProgressLineOfFFmpegGivesTimeFrameSpeedSizeAndPercentage()
    {
        // Written by ffmpeg 5.1 while encoding the 3-second sample.
        var progress = new FfmpegProgressData("frame=   75 fps=0.0 q=2.0 Lsize=     156kB time=00:00:01.50 bitrate= 417.6kbits/s speed=99.8x    ");

        Assert.Equal(TimeSpan.FromSeconds(1.5), progress.Time);
        Assert.Equal(75, progress.Frame);
        Assert.Equal("99.8x", progress.Speed);
        Assert.Equal((156, "kB"), progress.Size);
        // The percentage is time over duration: 1.5 s of 3 s gives 50; 1.5 s of 1 s is capped at
        // 100; an unknown duration gives 0.
        Assert.Equal(50, MediaFileModel.GetProgress(progress, TimeSpan.FromSeconds(3)).Percentage);
        Assert.Equal(100, MediaFileModel.GetProgress(progress, TimeSpan.FromSeconds(1)).Percentage);
        Assert.Equal(0, MediaFileModel.GetProgress(progress, null).Percentage);
        // A shorter line carrying only frame, time and speed still yields the speed.
        Assert.Equal("2.5x", new FfmpegProgressData("frame=   75 time=00:00:01.50 speed=2.5x").Speed);
    }
}
