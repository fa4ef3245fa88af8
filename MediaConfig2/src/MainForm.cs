/*
 * Runs the main window of a media tool that depends on FFmpeg. It builds its menu in code and
 * checks for FFmpeg once the window is shown. Opening a file by menu, recent list or drag-and-drop
 * is allowed only after that check succeeds. Opening a file first fires a close event for every
 * form id collected from FormCreated events, then shows a new container form for the file. Broker
 * subscriptions are made in OnLoad and dropped in OnFormClosing, and the recent-files menu is
 * rebuilt whenever a media file is loaded.
 */
namespace MediaConfig2;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using WinControls.Forms;
using MediaConfigComponents;
using MediaConfigComponents.Entities;
using MediaConfig2.Controls.Containers;
using MediaConfig2.UiComponents;
using MediaConfig2.UiComponents.Caches;
using WinControls.Components;

public class MainForm : WinControls.Forms.BaseForm
{
    private MediaFileData _mediaFileData;
    /// <summary>
    /// Goes up on each ProcessExecution event and down on each ProcessExecutionCompleted event; a
    /// value above zero makes closing ask for confirmation.
    /// </summary>
    private int _runningProcessesCounter;
    /// <summary>
    /// Ids of forms announced through FormCreated; CloseAllForms sends each one a close event and
    /// then empties the list.
    /// </summary>
    private readonly List<int> _formIds;
    private const int maxLength = 60;
    private MenuStrip _menuStrip;
    private ToolStripMenuItem _menuFile;
    private ToolStripMenuItem _menuAction;
    private ToolStripMenuItem _recentMenuItem;
    private ToolStripMenuItem _menuOpenFile;

    private void LoadRecentMenu()
    {
        // Clearing first stops repeated calls, such as the one after each MediaFileLoadedEvent,
        // from stacking duplicate entries.
        _recentMenuItem.DropDownItems.Clear();
        var recentFiles = SettingsProvider.GetRecentFiles();
        // With no recent files the drop-down stays empty, without the separator or the clear
        // command.
        if (recentFiles.Length == 0)
        {
            return;
        }
        
        foreach (var recentFile in recentFiles)
        {
            // The menu text is shortened for display, while Tag keeps the full path that
            // OpenRecentFile opens.
            _recentMenuItem.DropDownItems.Add(ShortenPath(recentFile), null, OpenRecentFile).Tag = recentFile;
        }

        _recentMenuItem.DropDownItems.Add(new ToolStripSeparator());
        _recentMenuItem.DropDownItems.Add("Clear recent list", null, ClearRecentList);
    }

    /// <summary>
    /// Paths of 70 characters or less come back unchanged; longer ones become root + "...\" + file
    /// name, with the deepest folders added back one at a time while the result is still under 70
    /// characters.
    /// </summary>
    private string ShortenPath(string path)
    {
        if (path.Length <= 70)
        {
            return path;
        }

        var fileName = Path.GetFileName(path);
        var drive = Path.GetPathRoot(path);
        // Some roots come back without a trailing backslash; adding one keeps the prefix uniform
        // and makes the Substring below skip the separator after the root too.
        if (drive[drive.Length - 1] != '\\')
        {
            drive += '\\';
        }

        // Takes the folder part without its root and splits it into folder names from top to
        // bottom.
        var oldPath = Path.GetDirectoryName(path).Substring(drive.Length);
        var levels = oldPath.Split(Path.DirectorySeparatorChar);

        var index = 0;

        var newPath = drive + "...\\" + fileName;
        // Exits as soon as the length reaches 70, so the result can run past 70 by the last folder
        // name added.
        while (newPath.Length < 70)
        {
            // Once every folder has been added back, shortening gains nothing, so the full path is
            // returned.
            if (index >= levels.Length)
            {
                newPath = path;
                break;
            }

            var level = "";
            // Joins the index+1 deepest folders in their path order; with levels [Media, Shows,
            // Trip] and index 1, i=0 gives "Trip\" and i=1 gives "Shows\Trip\".
            for (var i = 0; i < levels.Length; i++)
            {
                level = levels[levels.Length - 1 - i] + "\\" + level;
                if (i == index)
                {
                    break;
                }
            }

            newPath = drive + "...\\" + level + fileName;
            index++;
        }


        return newPath;
    }

    /// <summary>
    /// The menu items are created here, before OnLoad disables them until the FFmpeg check
    /// succeeds.
    /// </summary>
    public MainForm()
    {
        InitializeComponent();

        _mediaFileData = null;
        _formIds = new List<int>();
        BackColor = SystemColors.Window;
        LoadMenu();

        // Only file drops are accepted: OnDragEnter sets the Copy effect just for FileDrop data.
        AllowDrop = true;
        DragDrop += OnDrop;
        DragEnter += OnDragEnter;
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);

        Logger.Log(Logger.EventTypes.Info, $"MediaConfig2 application {GetVersion()} has been started");

        EventBroker.Subscribe((int)EventBroker.Events.ProcessExecution, OnProcessExecution);
        EventBroker.Subscribe((int)EventBroker.Events.ProcessExecutionCompleted, OnProcessExecutionCompleted);
        EventBroker.Subscribe((int)EventBroker.Events.FFmpegVersionRetrievedEvent, OnShowFFmpegVersion);
        EventBroker.Subscribe((int)EventBroker.Events.MediaFileLoadedEvent, OnMediaFileLoaded);
        EventBroker.Subscribe((int)UiFormEvents.FormCreated, OnFormCreated);

        alignedLabelsVersion.label1.Text = "Version:";
        alignedLabelsVersion.label2.Text = GetVersion();

        alignedLabelsControl1.label1.Text = "FFmpeg version:";
        alignedLabelsControl1.label2.Text = "n/a";

        label1.Visible = false;
        buttonCheck.Visible = false;

        // These start disabled; only SetEmptyState(false), after a successful FFmpeg check,
        // enables them.
        _menuAction.Enabled = false;
        _menuOpenFile.Enabled = false;
        _recentMenuItem.Enabled = false;

        Shown += OnShown;
        buttonCheck.Click += OnFFmpegCheckClick;
        
        LoadRecentMenu();
    }

    /// <summary>
    /// Runs the check once the window is first displayed, so a failure dialog opens over the
    /// visible main form.
    /// </summary>
    private void OnShown(object sender, EventArgs e)
    {
        LoadFFmpegRelated();
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
        if (_runningProcessesCounter > 0)
        {
            var result = MessageBoxForm.Show(this, "Warning",
                    $"There are {_runningProcessesCounter} processes currently running. Please wait until process is done. Are you sure you want to exit?",
                    MessageBoxIcons.Warning, MessageBoxButtons.YesNoCancel);
            // Both No and Cancel keep the form open, and the early return leaves the save and the
            // broker subscriptions untouched.
            if (result != MessageBoxResult.Yes)
            {
                e.Cancel = true;
                return;
            }            
        }

        // Project data is saved and all five handlers are unsubscribed only when the close goes
        // ahead.
        ProjectDataProvider.Instance.Save();
        EventBroker.Unsubscribe((int)EventBroker.Events.ProcessExecution, OnProcessExecution);
        EventBroker.Unsubscribe((int)EventBroker.Events.ProcessExecutionCompleted, OnProcessExecutionCompleted);
        EventBroker.Unsubscribe((int)EventBroker.Events.FFmpegVersionRetrievedEvent, OnShowFFmpegVersion);
        EventBroker.Unsubscribe((int)EventBroker.Events.MediaFileLoadedEvent, OnMediaFileLoaded);
        EventBroker.Unsubscribe((int)UiFormEvents.FormCreated, OnFormCreated);
                
        base.OnFormClosing(e);
    }

    /// <summary>
    /// On success it marks FFmpeg as ready, reopens the last file if one is stored, shows the
    /// returned version and leaves the empty state. On failure it enters the empty state and
    /// explains how to provide FFmpeg.
    /// </summary>
    private async void LoadFFmpegRelated()
    {
        var result = await MediaFileModel.GetVersion();
        if (result.ExecutionResult == ProcessExecutionResult.Success)
        {
            // Set first so that drag-and-drop opens files from this point on.
            _ffmpegInitialized = true;
            var file = SettingsProvider.LastFile;
            if (!string.IsNullOrEmpty(file))
            {
                OpenFile(file);
            }

            CodecsCache.Instance.Get();
            ContainersCache.Instance.Get();

            var version = (string)result.Result;
            if (version != null)
            {
                alignedLabelsControl1.label2.Text = version;
            }

            SetEmptyState(false);
        }

        // Checked separately, so a result other than Success or Failed changes nothing on screen.
        if (result.ExecutionResult == ProcessExecutionResult.Failed)
        {
            SetEmptyState(true);

            MessageBoxForm.Show(this, "FFmpeg Not Detected",
                "<p style=\" line-height: 1.5;\">MediaConfig relies on FFmpeg, a powerful open-source multimedia framework, to perform its core media processing tasks. It appears that FFmpeg is not currently installed on your system.</p> " +
                "<p style=\" line-height: 1.5;\">To continue using MediaConfig, please install FFmpeg and then run a system check. You can download the latest version from the official website: <a href=\"https://ffmpeg.org/download.html\" target=\"_blank\" style=\"text-decoration: none;color: #3488F7;\">https://ffmpeg.org/download.html</a></p>" +
                "<p style=\" line-height: 1.5;\">If you prefer not to add FFmpeg to your system's environment variables or are unable to do so, you can specify the path to the FFmpeg executable in MediaConfig's settings.</p>", MessageBoxIcons.Warning, MessageBoxButtons.OK,800, 500);
        }
    }

    /// <summary>
    /// Wraps a MediaFileControl for the given path in a DataBrowserControl and shows it in a Normal
    /// container form owned by parent.
    /// </summary>
    public static void OpenMediaFileForm(Form parent, string path)
    {
        var control = new DataBrowserControl(typeof(MediaFileControl), path);

        new ContainerForm(parent, control, "MediaFileControl", string.Empty, ContainerForm.Type.Normal).Show();
    }

    /// <summary>
    /// Reruns the startup check, so after installing FFmpeg the empty state can be lifted without a
    /// restart.
    /// </summary>
    private async void OnFFmpegCheckClick(object sender, EventArgs e)
    {
        LoadFFmpegRelated();
    }

    private void OnProcessExecution(EventArgsBase args)
    {
        _runningProcessesCounter++;
    }

    private void OnProcessExecutionCompleted(EventArgsBase args)
    {
        _runningProcessesCounter--;
    }

    private void OnDragEnter(object sender, DragEventArgs e)
    {
        if (e.Data.GetDataPresent(DataFormats.FileDrop))
        {
            e.Effect = DragDropEffects.Copy;
        }
    }

    private void OnDrop(object sender, DragEventArgs e)
    {
        // Drops that arrive before a successful FFmpeg check are ignored; when several files are
        // dropped, only the first is opened.
        if (!_ffmpegInitialized)
        {
            return;
        }
        
        string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
        OpenFile(files[0]);
    }
    private void OnBrowseClick(object sender, EventArgs e)
    {
        // The dialog starts in the process's current directory; cancelling it opens nothing.
        string initialDirectory = Environment.CurrentDirectory;

        OpenFileDialog browseDlg = new OpenFileDialog
        {
            InitialDirectory = initialDirectory,
            Filter = "All files (*.*)|*.*",
            FilterIndex = 2,
            RestoreDirectory = true
        };

        if (browseDlg.ShowDialog() != DialogResult.OK)
        {
            return;
        }

        var file = browseDlg.FileName;
        OpenFile(file);
    }

    private void OnFormCreated(EventArgsBase obj)
    {
        // The event argument is taken as the int id of the newly created form.
        int id = (int)obj.Argument;
        _formIds.Add(id);
    }

    private void OnExitClick(object sender, EventArgs e)
    {
        Close();
    }

    private void OnShowFFmpegVersion(EventArgsBase args)
    {
        // Runs when a FFmpegVersionRetrievedEvent arrives; a null version leaves the current label
        // text, initially "n/a", in place.
        var version = (string) args.Argument;
        if (version != null)
        {
            alignedLabelsControl1.label2.Text = version;
        }
        
    }

    /// <summary>
    /// Rebuilding here makes a newly opened file show up in the recent list.
    /// </summary>
    private void OnMediaFileLoaded(EventArgsBase @base)
    {
        LoadRecentMenu();
    }

    private void LoadMenu()
    {
        _menuStrip = new MenuStrip
        {
            Dock = DockStyle.Top
        };

        _menuFile = new ToolStripMenuItem{Text = "File" };
        _menuFile.DropDownItems.Clear();

        _menuOpenFile = (ToolStripMenuItem)_menuFile.DropDownItems.Add("Open...          ", null, OnBrowseClick);
        _menuOpenFile.ShortcutKeys = Keys.Control | Keys.O;
        // Kept in a field so that LoadRecentMenu can fill it and SetEmptyState can toggle it.
        _recentMenuItem = (ToolStripMenuItem)_menuFile.DropDownItems.Add("Recent files");
        _menuFile.DropDownItems.Add(new ToolStripSeparator());
        _menuFile.DropDownItems.Add("Exit", null, OnExitClick);

        var menuHelp = new ToolStripMenuItem{Text = "Help"};
        menuHelp.DropDownItems.Add("About MediaConfig", null, OnAboutClick);
        
        _menuAction = new ToolStripMenuItem { Text = "Data" };
        _menuAction.Enabled = false;
        _menuAction.DropDownItems.Add("Codecs", null, OnViewCodecs);
        _menuAction.DropDownItems.Add("Containers", null, OnViewContainers);
        _menuAction.DropDownItems.Add("Muxers", null, OnViewMuxers);

        var menuSettings = new ToolStripMenuItem("Settings", null, OnSettingsClick);

        _menuStrip.Items.AddRange(new ToolStripItem[] { _menuFile, _menuAction, menuSettings, menuHelp });
        // Adding the strip to Controls puts it on the form, and MainMenuStrip makes it the form's
        // main menu.
        Controls.Add(_menuStrip);
        MainMenuStrip = _menuStrip;
    }

    private void OnSettingsClick(object sender, EventArgs e)
    {
        var control = new SettingsControl();
        new ContainerForm(this, control, "Settings", "Settings").Show();
    }

    private void OnViewContainers(object sender, EventArgs e)
    {
        var control = new ViewContainersControl();
        new ContainerForm(this, control, nameof(ViewContainersControl), "Containers/formats").Show();
    }

    private void OnViewCodecs(object sender, EventArgs e)
    {
        var control = new ViewCodecsControl();
        new ContainerForm(this, control, nameof(ViewCodecsControl), "Codecs").Show();
    }
    
    private void OnViewMuxers(object sender, EventArgs e)
    {
        var control = new ViewMuxersControl();
        new ContainerForm(this, control, nameof(ViewMuxersControl), "Muxers").Show();
    }

    private void OnAboutClick(object sender, EventArgs e)
    {
        var form = new Forms.AboutForm(this);
        form.Show();
    }

    private void OpenRecentFile(object sender, EventArgs e)
    {
        var item = (ToolStripMenuItem)sender;
        var path = (string)item.Tag;
        OpenFile(path);
    }

    private void ClearRecentList(object sender, EventArgs e)
    {
        var result = WinControls.Forms.MessageBoxForm.Show(this, $"Confirm", $"Are you sure you want to clear recent list?", WinControls.Forms.MessageBoxIcons.Question, System.Windows.Forms.MessageBoxButtons.YesNoCancel);
        // Only Yes clears the list; No and Cancel leave it as it is.
        if (result != WinControls.Forms.MessageBoxResult.Yes)
        {
            return;
        }
        
        _recentMenuItem.DropDownItems.Clear();
        // Both the visible menu and the stored list are emptied.
        SettingsProvider.ClearRecentFiles();
    }

    private void OpenFile(string path)
    {
        // Forms opened for the previous file are closed before the new file's form is shown.
        CloseAllForms();
        OpenMediaFileForm(this, path);
    }

    private void CloseAllForms()
    {
        foreach (var id in _formIds)
        {
            EventBroker.Fire((int)EventBroker.Events.CloseFormEvent, new EventArgsBase(id));
        }
        
        _formIds.Clear();
    }

    private static string GetVersion()
    {
        // The assembly version is used in the startup log line and in the version label.
        return Assembly.GetExecutingAssembly().GetName().Version.ToString();
    }

    private bool _ffmpegInitialized;
    
    /// <summary>
    /// The same switch sets the drop hint against the "Check for FFmpeg" button and the menus,
    /// because label1 and buttonCheck sit at almost the same spot.
    /// </summary>
    private void SetEmptyState(bool emptyState)
    {
        _menuAction.Enabled = !emptyState;
        _menuOpenFile.Enabled = !emptyState;
        _recentMenuItem.Enabled = !emptyState;
        label1.Visible = !emptyState;
        buttonCheck.Visible = emptyState;
    }

    private IContainer components;
    private WinControls.Controls.AlignedLabelsControl alignedLabelsVersion;
    private Label label1;
    private TableLayoutPanel tableLayoutPanel1;
    private WinControls.Controls.AlignedLabelsControl alignedLabelsControl1;
    private Button buttonCheck;

    /// <summary>
    /// Disposes the designer's component container along with the form.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout: the version labels sit in a two-column table anchored to the bottom edge.
    /// </summary>
    private void InitializeComponent()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
        alignedLabelsVersion = new WinControls.Controls.AlignedLabelsControl();
        label1 = new Label();
        tableLayoutPanel1 = new TableLayoutPanel();
        alignedLabelsControl1 = new WinControls.Controls.AlignedLabelsControl();
        buttonCheck = new Button();
        tableLayoutPanel1.SuspendLayout();
        SuspendLayout();
        // 
        // alignedLabelsVersion
        // 
        alignedLabelsVersion.AutoSize = true;
        alignedLabelsVersion.Location = new Point(4, 3);
        alignedLabelsVersion.Margin = new Padding(4, 3, 4, 3);
        alignedLabelsVersion.Name = "alignedLabelsVersion";
        alignedLabelsVersion.Size = new Size(93, 16);
        alignedLabelsVersion.TabIndex = 2;
        // 
        // label1
        // 
        label1.AutoSize = true;
        label1.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 204);
        label1.Location = new Point(24, 45);
        label1.Name = "label1";
        label1.Size = new Size(208, 21);
        label1.TabIndex = 3;
        label1.Text = "You can drop media file here";
        // 
        // tableLayoutPanel1
        // 
        tableLayoutPanel1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        tableLayoutPanel1.ColumnCount = 2;
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
        tableLayoutPanel1.Controls.Add(alignedLabelsVersion, 0, 0);
        tableLayoutPanel1.Controls.Add(alignedLabelsControl1, 1, 0);
        tableLayoutPanel1.Location = new Point(12, 417);
        tableLayoutPanel1.Name = "tableLayoutPanel1";
        tableLayoutPanel1.RowCount = 1;
        tableLayoutPanel1.RowStyles.Add(new RowStyle());
        tableLayoutPanel1.Size = new Size(776, 21);
        tableLayoutPanel1.TabIndex = 4;
        // 
        // alignedLabelsControl1
        // 
        alignedLabelsControl1.AutoSize = true;
        alignedLabelsControl1.Location = new Point(105, 3);
        alignedLabelsControl1.Margin = new Padding(4, 3, 4, 3);
        alignedLabelsControl1.Name = "alignedLabelsControl1";
        alignedLabelsControl1.Size = new Size(93, 16);
        alignedLabelsControl1.TabIndex = 2;
        // 
        // buttonCheck
        // 
        buttonCheck.Location = new Point(24, 41);
        buttonCheck.Name = "buttonCheck";
        buttonCheck.Size = new Size(208, 32);
        buttonCheck.TabIndex = 15;
        buttonCheck.Text = "Check for FFmpeg";
        buttonCheck.UseVisualStyleBackColor = true;
        // 
        // MainForm
        // 
        AutoScaleDimensions = new SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(800, 450);
        Controls.Add(buttonCheck);
        Controls.Add(tableLayoutPanel1);
        Controls.Add(label1);
        Icon = (Icon)resources.GetObject("$this.Icon");
        MinimumSize = new Size(816, 489);
        Name = "MainForm";
        Text = "MediaConfig2";
        tableLayoutPanel1.ResumeLayout(false);
        tableLayoutPanel1.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }
}
