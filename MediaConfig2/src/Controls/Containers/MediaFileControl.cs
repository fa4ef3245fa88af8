/*
 * Probes one media file in the background, then builds the stream grid and the metadata and codec
 * editors and joins them on a scope id made for this control. Each part reports its latest state
 * through an event on that scope, and this control keeps that state in _streamsData,
 * _changedMetadata and _encoding. Convert passes those copies, the target path and the extra
 * arguments to FfmpegCommandLineGenerator and runs the result through MediaFileModel.Convert,
 * showing progress as it comes. Handlers are subscribed only after a successful probe and are
 * removed on close, and the editors, fields and buttons are usable only from that point.
 */
using MediaConfig2.Controls.Grids;
using MediaConfig2.Entities;
using MediaConfig2.UiComponents;
using MediaConfigComponents.Entities;
using WinControls.Components;
using WinControls.Controls;
using WinControls.Forms;

namespace MediaConfig2.Controls.Containers
{
    /// <summary>
    /// The window of one media file: probes it, then joins the stream grid, the metadata and codec
    /// editors on one event scope, and converts the file with the choices made.
    /// </summary>
    public class MediaFileControl : BaseControl
    {
        /// <summary>
        /// Event ids that the parts fire on this control's scope.
        /// </summary>
        internal static class EventType
        {
            /// <summary>
            /// Every Subscribe and Unsubscribe below pairs these ids with _scopeId, so they are
            /// only matched within this control's own scope.
            /// </summary>
            public const int MetadataEdited      = 1;
            public const int StreamEdited        = 2;
            public const int EncodingEdited      = 4;
            public const int StreamConvert       = 5;
            public const int StreamRemoveConvert = 6;
            public const int StreamEditMetadata  = 7;
        }

        private readonly string _path;
        /// <summary>
        /// Made once per instance, so each open file window has its own scope id for its parts and
        /// handlers.
        /// </summary>
        private readonly int _scopeId;
        /// <summary>
        /// Null until OnMediaFileLoaded succeeds; the Info and Convert buttons are enabled only
        /// then, so their handlers can rely on it.
        /// </summary>
        private MediaFileData _mediaFileData;
        /// <summary>
        /// Each of these three is first set from the part's GetData right after the part is built,
        /// then replaced whole by that part's edit event, and read when converting.
        /// </summary>
        private List<StreamsSelectorGrid.GridData> _streamsData;
        private Dictionary<int, List<MetadataGrid.EditedMediaTagData>> _changedMetadata;
        private Dictionary<int, string> _encoding;

        /// <summary>
        /// Built in OnMediaFileLoaded rather than InitializeComponent because they need the probe
        /// data; null until then.
        /// </summary>
        private EditMediaMetadataControl editMediaMetadataControl1;
        private StreamEncodingControl streamEncodingControl1;

        public MediaFileControl(string path)
        {
            _path = path;
            _scopeId = EventBroker.GenerateScopeId();
            InitializeComponent();
            streamsSelectorGrid1.SetScope(_scopeId);
            labelFile.Text = path;
            labelProgress.Text = string.Empty;
        }

        protected override void OnLoad(object sender, EventArgs e)
        {
            base.OnLoad(sender, e);
            // ParentForm is read here and not in the constructor, because the control is put on
            // its form only after it is constructed.
            ParentForm.Text = Path.GetFileName(_path);
            // The probe's outcome comes back later through OnMediaFileLoaded or OnMediaFileError.
            MediaFileModel.GetMediaFileData(_path, OnMediaFileLoaded, OnMediaFileError);
        }

        protected override void OnClose(object sender, FormClosingEventArgs e)
        {
            // If another handler has already cancelled the close, the window stays open and must
            // keep its subscriptions.
            if (e.Cancel)
            {
                return;
            }

            // Removes the handlers that OnMediaFileLoaded added, so the broker stops calling into
            // a closed control.
            EventBroker.Unsubscribe(_scopeId, EventType.MetadataEdited, OnMetadataEdited);
            EventBroker.Unsubscribe(_scopeId, EventType.StreamEdited, OnStreamEdited);
            EventBroker.Unsubscribe(_scopeId, EventType.EncodingEdited, OnEncodingEdited);
            EventBroker.Unsubscribe(_scopeId, EventType.StreamConvert, OnStreamConvert);
            EventBroker.Unsubscribe(_scopeId, EventType.StreamRemoveConvert, OnStreamRemoveConvert);
            EventBroker.Unsubscribe(_scopeId, EventType.StreamEditMetadata, OnStreamEditMetadata);
            base.OnClose(sender, e);
        }

        /// <summary>
        /// A result that arrives after the window has closed is ignored.
        /// </summary>
        private void OnMediaFileLoaded(object? sender, ProcessResultData e)
        {
            if (IsDisposed)
            {
                return;
            }

            // On failure Result holds the error text, which is why it is cast to string.
            if (e.ExecutionResult != ProcessExecutionResult.Success)
            {
                ShowLoadError((string)e.Result);
                return;
            }

            _mediaFileData = (MediaFileData)e.Result;
            labelFile.Text = $"{_path}   ({_mediaFileData.Container}, {_mediaFileData.Duration})";

            streamsSelectorGrid1.LoadData(_mediaFileData.Streams);
            // Read right after LoadData, so that converting without any edit still uses the grid's
            // starting choices.
            _streamsData = streamsSelectorGrid1.GetData();

            editMediaMetadataControl1 = new EditMediaMetadataControl(_scopeId, _mediaFileData) { Dock = DockStyle.Fill };
            tabPageMetadata.Controls.Add(editMediaMetadataControl1);
            _changedMetadata = editMediaMetadataControl1.GetData();

            streamEncodingControl1 = new StreamEncodingControl(this, _scopeId, _mediaFileData) { Dock = DockStyle.Fill };
            tabPageCodecs.Controls.Add(streamEncodingControl1);
            _encoding = streamEncodingControl1.GetData();

            // Subscribed only after all three parts exist, because the handlers call into the
            // editors and read _mediaFileData.
            EventBroker.Subscribe(_scopeId, EventType.MetadataEdited, OnMetadataEdited);
            EventBroker.Subscribe(_scopeId, EventType.StreamEdited, OnStreamEdited);
            EventBroker.Subscribe(_scopeId, EventType.EncodingEdited, OnEncodingEdited);
            EventBroker.Subscribe(_scopeId, EventType.StreamConvert, OnStreamConvert);
            EventBroker.Subscribe(_scopeId, EventType.StreamRemoveConvert, OnStreamRemoveConvert);
            EventBroker.Subscribe(_scopeId, EventType.StreamEditMetadata, OnStreamEditMetadata);

            // The default target keeps the folder and extension and appends "_new"; for example,
            // C:\v\film.mkv becomes C:\v\film_new.mkv, so the container stays the same.
            textBoxTarget.Text = Path.Combine(Path.GetDirectoryName(_path),
                Path.GetFileNameWithoutExtension(_path) + "_new" + Path.GetExtension(_path));
            buttonInfo.Enabled = true;
            buttonConvert.Enabled = true;

            // The file is added to the recent list only after a successful probe.
            SettingsProvider.AddRecentFile(_path);
            SettingsProvider.LastFile = _path;
            // Fired with no scope id, unlike this control's own events.
            EventBroker.Fire((int)EventBroker.Events.MediaFileLoadedEvent, new EventArgsBase(_mediaFileData));
        }

        private void OnMediaFileError(object? sender, ProcessErrorData e)
        {
            if (IsDisposed)
            {
                return;
            }

            ShowLoadError(e.Exception.Message);
        }

        private void ShowLoadError(string message)
        {
            // The window closes after the message because there is nothing to show without probe
            // data.
            MessageBoxForm.Show(ParentForm, "Failed to open file", $"{_path}<br>{message}", MessageBoxIcons.Error, MessageBoxButtons.OK);
            ParentForm.Close();
        }

        private void OnMetadataEdited(EventArgsBase args)
        {
            _changedMetadata = (Dictionary<int, List<MetadataGrid.EditedMediaTagData>>)args.Argument;
            foreach (var stream in _mediaFileData.Streams)
            {
                // The whole map has just been replaced, so each stream is marked by whether its
                // index is a key. If only stream 2 has an entry, only stream 2 shows as changed.
                streamsSelectorGrid1.ShowMetadataChange(stream.Index, _changedMetadata.ContainsKey(stream.Index));
            }
        }

        private void OnStreamEdited(EventArgsBase args)
        {
            // Only stored here; it is read when converting.
            _streamsData = (List<StreamsSelectorGrid.GridData>)args.Argument;
        }

        private void OnEncodingEdited(EventArgsBase args)
        {
            _encoding = (Dictionary<int, string>)args.Argument;
            foreach (var stream in _mediaFileData.Streams)
            {
                // A stream with no entry gets null, which clears any codec shown for it earlier.
                streamsSelectorGrid1.ShowEncoding(stream.Index, _encoding.TryGetValue(stream.Index, out var codec) ? codec : null);
            }
        }

        private void OnStreamConvert(EventArgsBase args)
        {
            // The Codecs tab is selected first so that the stream is visible when it is selected.
            tabControl1.SelectedTab = tabPageCodecs;
            streamEncodingControl1.SelectStream((int)args.Argument);
        }

        private void OnStreamRemoveConvert(EventArgsBase args)
        {
            streamEncodingControl1.RemoveEncoding((int)args.Argument);
        }

        private void OnStreamEditMetadata(EventArgsBase args)
        {
            tabControl1.SelectedTab = tabPageMetadata;
            // The Metadata tab is selected first for the same reason.
            editMediaMetadataControl1.SelectStream((int)args.Argument);
        }

        private void OnInfoClick(object? sender, EventArgs e)
        {
            // Shown without a modal dialog, so several probe-data windows can stay open next to
            // this one.
            var control = new JsonViewerControl(_path, _mediaFileData.Info);
            new ContainerForm(ParentForm, control, nameof(JsonViewerControl), "Probe data").Show();
        }

        private void OnBrowseClick(object? sender, EventArgs e)
        {
            // The dialog starts at the current target, and Cancel leaves the target unchanged.
            using (var dialog = new SaveFileDialog { Filter = "All files (*.*)|*.*", FileName = textBoxTarget.Text })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    textBoxTarget.Text = dialog.FileName;
                }
            }
        }

        /// <summary>
        /// The container is the target's extension.
        /// </summary>
        private void OnConvertClick(object? sender, EventArgs e)
        {
            var target = textBoxTarget.Text.Trim();
            // A blank target does nothing and gives no message.
            if (target.Length == 0)
            {
                return;
            }

            // For example, D:\out\film.mp4 gives "mp4"; a target with no extension gives an empty
            // container.
            var container = Path.GetExtension(target).TrimStart('.');
            // The command is built from the stored copies of each part's state, not read live from
            // the editors.
            var arguments = new FfmpegCommandLineGenerator(_mediaFileData)
                .Generate(target, _streamsData, _changedMetadata, textBoxArguments.Text.Trim(), _encoding, container);

            // The controls are locked before the run starts, so no edit can land while it runs.
            SetRunning(true);
            // Resets what a previous run left behind.
            progressBar1.Value = 0;
            labelProgress.Text = "Starting...";
            MediaFileModel.Convert(_mediaFileData, arguments, OnProgress, OnConverted, OnConvertError);
        }

        private void OnProgress(ProgressEntity progress)
        {
            progressBar1.Value = progress.Percentage;
            labelProgress.Text = $"{progress.Percentage} %   time {progress.Time}   speed {progress.Speed}   frame {progress.Frame}   size {progress.Size.Size}{progress.Size.Unit}";
        }

        private void OnConverted(object? sender, ProcessResultData e)
        {
            // Unlocks in both outcomes, so the window can close again after a failure.
            SetRunning(false);
            if (e.ExecutionResult == ProcessExecutionResult.Success)
            {
                // Set to 100 because the last progress report may stop short of it.
                progressBar1.Value = 100;
                labelProgress.Text = $"100 %   done: {textBoxTarget.Text.Trim()}";
                return;
            }

            // On a failed run, Result is the last line FFmpeg wrote to its error output.
            labelProgress.Text = $"Failed: {e.Result}";
            MessageBoxForm.Show(ParentForm, "Conversion failed", (string)e.Result, MessageBoxIcons.Error, MessageBoxButtons.OK);
        }

        private void OnConvertError(object? sender, ProcessErrorData e)
        {
            SetRunning(false);
            // The run could not be started, or its result could not be handled.
            labelProgress.Text = $"Failed: {e.Exception.Message}";
            MessageBoxForm.Show(ParentForm, "Conversion failed", e.Exception.Message, MessageBoxIcons.Error, MessageBoxButtons.OK);
        }

        /// <summary>
        /// While FFmpeg runs the window refuses to close and nothing that feeds the command can be
        /// changed.
        /// </summary>
        private void SetRunning(bool running)
        {
            ((ContainerForm)ParentForm).PreventClosing = running;
            streamsSelectorGrid1.Enabled = !running;
            editMediaMetadataControl1.SetEnabled(!running);
            streamEncodingControl1.SetEnabled(!running);
            buttonConvert.Enabled = !running;
        }

        private Label labelFile;
        private Button buttonInfo;
        private StreamsSelectorGrid streamsSelectorGrid1;
        private System.Windows.Forms.TabControl tabControl1;
        private TabPage tabPageMetadata;
        private TabPage tabPageCodecs;
        private Label labelTarget;
        private TextBox textBoxTarget;
        private Button buttonBrowse;
        private Label labelArguments;
        private TextBox textBoxArguments;
        private Button buttonConvert;
        private ProgressBar progressBar1;
        private Label labelProgress;

        /// <summary>
        /// Fixed positions with anchors: the stream grid widens with the window, the tab control
        /// takes the extra height, and the target, arguments and progress rows stay at the bottom.
        /// Info and Convert start disabled until the probe succeeds.
        /// </summary>
        private void InitializeComponent()
        {
            labelFile = new Label();
            buttonInfo = new Button();
            streamsSelectorGrid1 = new StreamsSelectorGrid();
            tabControl1 = new System.Windows.Forms.TabControl();
            tabPageMetadata = new TabPage();
            tabPageCodecs = new TabPage();
            labelTarget = new Label();
            textBoxTarget = new TextBox();
            buttonBrowse = new Button();
            labelArguments = new Label();
            textBoxArguments = new TextBox();
            buttonConvert = new Button();
            progressBar1 = new ProgressBar();
            labelProgress = new Label();
            tabControl1.SuspendLayout();
            SuspendLayout();
            // 
            // labelFile
            // 
            labelFile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            labelFile.AutoEllipsis = true;
            labelFile.Location = new Point(12, 12);
            labelFile.Name = "labelFile";
            labelFile.Size = new Size(744, 20);
            labelFile.TabIndex = 0;
            // 
            // buttonInfo
            // 
            buttonInfo.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonInfo.Enabled = false;
            buttonInfo.Location = new Point(762, 6);
            buttonInfo.Name = "buttonInfo";
            buttonInfo.Size = new Size(120, 28);
            buttonInfo.TabIndex = 1;
            buttonInfo.Text = "Probe data";
            buttonInfo.Click += OnInfoClick;
            // 
            // streamsSelectorGrid1
            // 
            streamsSelectorGrid1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            streamsSelectorGrid1.Location = new Point(12, 40);
            streamsSelectorGrid1.Name = "streamsSelectorGrid1";
            streamsSelectorGrid1.Size = new Size(870, 200);
            streamsSelectorGrid1.TabIndex = 2;
            // 
            // tabControl1
            // 
            tabControl1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tabControl1.Controls.Add(tabPageMetadata);
            tabControl1.Controls.Add(tabPageCodecs);
            tabControl1.Location = new Point(12, 248);
            tabControl1.Name = "tabControl1";
            tabControl1.Size = new Size(870, 340);
            tabControl1.TabIndex = 3;
            tabPageMetadata.Text = "Metadata";
            tabPageCodecs.Text = "Codecs";
            // 
            // labelTarget, textBoxTarget, buttonBrowse
            // 
            labelTarget.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            labelTarget.Location = new Point(12, 602);
            labelTarget.Size = new Size(80, 20);
            labelTarget.Text = "Target file:";
            textBoxTarget.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            textBoxTarget.Location = new Point(98, 598);
            textBoxTarget.Name = "textBoxTarget";
            textBoxTarget.Size = new Size(658, 23);
            textBoxTarget.TabIndex = 4;
            buttonBrowse.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonBrowse.Location = new Point(762, 595);
            buttonBrowse.Name = "buttonBrowse";
            buttonBrowse.Size = new Size(120, 28);
            buttonBrowse.TabIndex = 5;
            buttonBrowse.Text = "Browse...";
            buttonBrowse.Click += OnBrowseClick;
            // 
            // labelArguments, textBoxArguments, buttonConvert
            // 
            labelArguments.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            labelArguments.Location = new Point(12, 636);
            labelArguments.Size = new Size(80, 20);
            labelArguments.Text = "Advanced:";
            textBoxArguments.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            textBoxArguments.Location = new Point(98, 632);
            textBoxArguments.Name = "textBoxArguments";
            textBoxArguments.Size = new Size(658, 23);
            textBoxArguments.TabIndex = 6;
            buttonConvert.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonConvert.Enabled = false;
            buttonConvert.Location = new Point(762, 629);
            buttonConvert.Name = "buttonConvert";
            buttonConvert.Size = new Size(120, 28);
            buttonConvert.TabIndex = 7;
            buttonConvert.Text = "Convert";
            buttonConvert.Click += OnConvertClick;
            // 
            // progressBar1, labelProgress
            // 
            progressBar1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            progressBar1.Location = new Point(12, 668);
            progressBar1.Name = "progressBar1";
            progressBar1.Size = new Size(200, 20);
            labelProgress.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            labelProgress.AutoEllipsis = true;
            labelProgress.Location = new Point(220, 670);
            labelProgress.Name = "labelProgress";
            labelProgress.Size = new Size(662, 20);
            // 
            // MediaFileControl
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(labelFile);
            Controls.Add(buttonInfo);
            Controls.Add(streamsSelectorGrid1);
            Controls.Add(tabControl1);
            Controls.Add(labelTarget);
            Controls.Add(textBoxTarget);
            Controls.Add(buttonBrowse);
            Controls.Add(labelArguments);
            Controls.Add(textBoxArguments);
            Controls.Add(buttonConvert);
            Controls.Add(progressBar1);
            Controls.Add(labelProgress);
            MinimumSize = new Size(700, 600);
            Name = "MediaFileControl";
            Size = new Size(894, 700);
            tabControl1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
