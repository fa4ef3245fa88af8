/*
 * Lets the user edit the FFmpeg folder and the log folder: both are loaded and the buttons wired
 * in OnLoad. Each browse handler opens a folder dialog seeded from its box and writes back only a
 * non-blank choice. Ok gives the FFmpeg path a trailing backslash, stores it and asks
 * MediaFileModel for a version, restoring the old value and keeping the form open on failure. On
 * success it saves, fires the version event, then normalizes the log path and applies it only if
 * changed.
 */
using MediaConfig2.UiComponents;
using MediaConfigComponents.Components;
using WinControls.Components;
using WinControls.Controls;
using WinControls.Forms;

namespace MediaConfig2.Controls.Containers;

public partial class SettingsControl: BaseControl
{
  
  #region Constructor
  
  public SettingsControl()
  {
    InitializeComponent();
  }
  
  #endregion
  
  protected override void OnLoad(object sender, EventArgs e)
  {
    base.OnLoad(sender, e);
    buttonOk.Click += OnOkClick;
    buttonCancel.Click += (_, _) =>
    {
      ParentForm!.Close();
    };
    textBoxControl1.Text = SettingsProvider.FFmpegPath;
    textBoxControl2.Text = Log4NetComponents.GetPath();
    
    buttonBrowse.Click += OnFFmpegBrowseClick;
    button1.Click += OnLog4NetBrowseClick;
  }
  
  private void OnLog4NetBrowseClick(object sender, EventArgs e)
  {
    // An empty box seeds the dialog with the working directory.
    string? startPath = textBoxControl2.Text.Trim();
    if (startPath.Length == 0)
    {
      startPath = Directory.GetCurrentDirectory();
    }

    // A relative entry is resolved against the application folder, as the log path is.
    startPath = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, startPath));
    string path = "";
    
    using (var folderBrowser = new FolderBrowserDialog())
    {
      folderBrowser.SelectedPath = startPath;
      if (folderBrowser.ShowDialog() == DialogResult.OK &&
          !string.IsNullOrWhiteSpace(folderBrowser.SelectedPath))
      {
        path = folderBrowser.SelectedPath;
      }
    }

    // Path stays empty on cancel or a blank pick, so the box keeps its text.
    if (path != "")
    {
      textBoxControl2.Text = path;
    }
  }

  private void OnFFmpegBrowseClick(object sender, EventArgs e)
  {
    string? startPath = textBoxControl1.Text.Trim();
    if (startPath.Length == 0)
    {
      startPath = Directory.GetCurrentDirectory();
    }
    
    string path = "";
    
    using (var folderBrowser = new FolderBrowserDialog())
    {
      folderBrowser.SelectedPath = startPath;
      if (folderBrowser.ShowDialog() == DialogResult.OK &&
          !string.IsNullOrWhiteSpace(folderBrowser.SelectedPath))
      {
        path = folderBrowser.SelectedPath;
      }
    }

    if (path != "")
    {
      textBoxControl1.Text = path;
    }
    
  }

  private async void OnOkClick(object sender, EventArgs e)
  {
    string ffmpegPath = textBoxControl1.Text.Trim();
    // "C:\ffmpeg" becomes "C:\ffmpeg\"; an empty entry stays empty.
    if (ffmpegPath.Length > 0 && ffmpegPath[ffmpegPath.Length - 1] != '\\')
    {
      ffmpegPath += "\\";
    }

    // Kept so a failed version check leaves the setting unchanged.
    string prev = SettingsProvider.FFmpegPath;
    SettingsProvider.FFmpegPath = ffmpegPath;
    
    var ver = await MediaFileModel.GetVersion();
    
    if (ver.ExecutionResult == ProcessExecutionResult.Failed)
    {
      SettingsProvider.FFmpegPath = prev;
      MessageBoxForm.Show(ParentForm, "FFmpeg not found", "Couldn't found FFmpeg in " + ffmpegPath + " path.", MessageBoxIcons.Error, MessageBoxButtons.OK);
      return;
    }
    
    // Reached only after a successful check, so a bad path is never saved.
    SettingsProvider.Save();
    EventBroker.Fire((int)EventBroker.Events.FFmpegVersionRetrievedEvent, new EventArgsBase(ver.Result));

    string path = textBoxControl2.Text.Trim();
    // An empty entry falls back to the relative "Logs\", so the index below never sees an empty
    // string.
    if (string.IsNullOrEmpty(path))
    {
      path = "Logs\\";
    }

    if (path[path.Length - 1] != '\\')
    {
      path += "\\";
    }

    string oldPath = Log4NetComponents.GetPath();
    // An exact string comparison, so differing case counts as a change.
    if (path != oldPath)
    {
      Log4NetComponents.ChangePath(path);
    }
    
    ParentForm!.Close();
  }
}
