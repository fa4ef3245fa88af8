/*
 * Helpers let tests drive real windows and a real ffmpeg on one thread. Pump polls a condition
 * while running the message loop, and Wait and Probe build on it to finish asynchronous work. Show
 * hosts a single control, and Find and All search a control tree. MakeSample produces a media file
 * on disk. Parallel runs are disabled because windows and settings are shared.
 */
using System.Diagnostics;
using MediaConfig2.UiComponents;
using WinControls.Controls;
using WinControls.Forms;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MediaConfig2.Tests;

/// <summary>
/// Runs the windows of the program on the test thread: FFmpeg's results come back through the
/// message loop, so waiting pumps it.
/// </summary>
internal static class Ui
{
    /// <summary>
    /// Checks the condition before each pump, so it returns at once if already true. The Assert
    /// fails the test once the timeout passes.
    /// </summary>
    public static void Pump(Func<bool> done, int timeoutMs = 30000)
    {
        var watch = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(watch.ElapsedMilliseconds < timeoutMs, "timed out");
            Application.DoEvents();
            Thread.Sleep(20);
        }
    }

    /// <summary>
    /// Pumps rather than blocking on Result, since completion may need the message loop.
    /// </summary>
    public static T Wait<T>(Task<T> task)
    {
        Pump(() => task.IsCompleted);
        return task.Result;
    }

    public static ProcessResultData Probe(string path)
    {
        ProcessResultData result = null;
        // The failure handler throws the reported exception instead of letting the wait run into
        // the timeout.
        MediaFileModel.GetMediaFileData(path, (_, e) => result = e, (_, e) => throw e.Exception);
        Pump(() => result != null);
        return result;
    }

    public static ContainerForm Show(BaseControl control)
    {
        var form = new ContainerForm(null, control, "Test", "Test", ContainerForm.Positioning.CenterScreen);
        form.Show();
        // One pass of the loop lets the new form handle its pending messages before the test
        // inspects it.
        Application.DoEvents();
        return form;
    }

    public static T Find<T>(Control root) where T : Control
    {
        // All yields depth-first, parent before children, so this is the first match in that
        // order; First throws if there is none.
        return All(root).OfType<T>().First();
    }

    public static IEnumerable<Control> All(Control root)
    {
        foreach (Control child in root.Controls)
        {
            yield return child;
            foreach (var nested in All(child))
            {
                yield return nested;
            }
        }
    }

    /// <summary>
    /// A video, three audio streams and Cyrillic metadata, made by the real ffmpeg.
    /// </summary>
    public static string MakeSample(string name)
    {
        // A fixed name in the temp folder; -y overwrites a file left by an earlier run.
        var path = Path.Combine(Path.GetTempPath(), "mc2-" + name + ".mkv");
        // Three seconds of a 160x120, 25 fps test pattern plus three sine tones, all four mapped;
        // only the second audio stream gets a title.
        var arguments = "-v error -y -f lavfi -i testsrc=size=160x120:rate=25:duration=3 -f lavfi -i sine=frequency=440:duration=3 " +
                        "-f lavfi -i sine=frequency=880:duration=3 -f lavfi -i sine=frequency=660:duration=3 -map 0 -map 1 -map 2 -map 3 " +
                        "-c:v mpeg4 -c:a aac -metadata title=\"Тест\" -metadata:s:a:0 language=rus -metadata:s:a:1 language=eng " +
                        $"-metadata:s:a:1 title=Commentary -metadata:s:a:2 language=ger \"{path}\"";
        using (var process = Process.Start(new ProcessStartInfo("ffmpeg", arguments) { UseShellExecute = false }))
        {
            process.WaitForExit();
            Assert.Equal(0, process.ExitCode);
        }

        return path;
    }
}
