/*
 * Lets the user plan codec conversions for each stream of one media file. A combo box of the
 * file's streams, keyed by stream Index, drives a dropdown of codecs from CodecsCache for that
 * stream's media type. OnLoad wires the handlers and calls Reset. Choosing a stream refills the
 * dropdown through LoadAvailableCodecs, and choosing a codec updates _changesByStreamIndex and
 * fires EncodingEdited through EventBroker under _mediaFileControlScopeId. The conversion label
 * and the Remove button are shown or hidden together.
 */
namespace MediaConfig2.Controls.Containers
{
    using MediaConfig2.UiComponents.Caches;
    using MediaConfigComponents;
    using MediaConfigComponents.Entities;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using WinControls.Components;
    using WinControls.Controls;

    /// <summary>
    /// Edits the planned codec for each stream of one media file. Only streams whose chosen codec
    /// differs from their original are kept, and each edit fires EncodingEdited on the scope with
    /// the map.
    /// </summary>
    public class StreamEncodingControl : BaseControl
    {
        /// <summary>
        /// Keyed by stream Index, the same value used as the combo box item id; each value is the
        /// target codec Id.
        /// </summary>
        private Dictionary<Int32, String> _changesByStreamIndex;
        /// <summary>
        /// Scope id under which every EncodingEdited event from this control is fired.
        /// </summary>
        private Int32 _mediaFileControlScopeId;
        private MediaFileData _mediaFileData;
        private MediaFileControl? _parent;

        private IContainer? components = null;
        private ComboboxControl comboboxControl1;
        private DropdownControl dropdownControl1;
        private Label label1;
        private Label label4;
        private Button buttonRemove;

        public StreamEncodingControl()
        {
            _changesByStreamIndex = new Dictionary<Int32, String>();
            InitializeComponent();
        }

        public StreamEncodingControl(MediaFileControl parent, Int32 mediaFileControlScopeId, MediaFileData mediaFileData) : this()
        {
            _parent = parent;
            _mediaFileControlScopeId = mediaFileControlScopeId;
            _mediaFileData = mediaFileData;
        }

        /// <summary>
        /// Starts over on the stream whose Index is 0 and throws ApplicationException if the file
        /// has none. Pending changes are dropped without firing EncodingEdited.
        /// </summary>
        public void Reset()
        {
            _changesByStreamIndex.Clear();

            // Combo box item ids are stream Index values, so this picks the stream whose Index is
            // 0, not the first position in the list.
            var selectedId = 0;

            List<ListBoxItem> items = _mediaFileData.Streams.Select(s => new ListBoxItem(s.Index, s.GetTitle())).ToList();
            comboboxControl1.LoadItems(items);
            comboboxControl1.SetSelected(selectedId);

            // The dropdown is refilled before anything is selected in it, and then the stream's
            // original codec is preselected when the cache knows it.
            LoadAvailableCodecs(selectedId);
            var usedCodec = GetUsedCodec(selectedId);
            if (usedCodec != null)
            {
                dropdownControl1.SetSelected(usedCodec.Id);
            }
            
            ShowConversion(false);
        }

        /// <summary>
        /// Returns the live map, not a copy, so later edits show through it. The same instance
        /// travels in EncodingEdited.
        /// </summary>
        public Dictionary<Int32, String> GetData()
        {
            return _changesByStreamIndex;
        }

        /// <summary>
        /// OnStreamChanged is called directly so the dropdown and conversion label follow the new
        /// stream even if SetSelected raises no change event.
        /// </summary>
        public void SelectStream(Int32 streamIndex)
        {
            comboboxControl1.SetSelected(streamIndex);
            OnStreamChanged(null, EventArgs.Empty);
        }

        /// <summary>
        /// Does nothing, and fires nothing, for a stream with no pending change. Otherwise it drops
        /// the entry and redraws the view only when that stream is the one on screen, which returns
        /// the dropdown to its original codec. It then fires EncodingEdited with the updated map.
        /// </summary>
        public void RemoveEncoding(Int32 streamIndex)
        {
            if (_changesByStreamIndex.ContainsKey(streamIndex))
            {
                _changesByStreamIndex.Remove(streamIndex);
                if ((Int32)comboboxControl1.SelectedItemId! == streamIndex)
                {
                    OnStreamChanged(null, EventArgs.Empty);
                }

                EventBroker.Fire(_mediaFileControlScopeId, MediaFileControl.EventType.EncodingEdited, new EventArgsBase(_changesByStreamIndex));
            }
        }

        /// <summary>
        /// Only toggles editing; whether the Remove button is visible is still decided by
        /// ShowConversion.
        /// </summary>
        public void SetEnabled(Boolean enabled)
        {
            dropdownControl1.ReadOnly = !enabled;
            buttonRemove.Enabled = enabled;
        }

        protected override void OnLoad(object? sender, EventArgs e)
        {
            base.OnLoad(sender, e);

            // Handlers are attached before Reset, so any SelectedIndexChanged that Reset's
            // SetSelected calls raise runs through OnStreamChanged and OnCodecChanged.
            buttonRemove.Click += OnRemoveClick;

            comboboxControl1.SelectedIndexChanged += OnStreamChanged;
            dropdownControl1.SelectedIndexChanged += OnCodecChanged;
            Reset();
        }

        private void OnRemoveClick(Object? sender, EventArgs e)
        {
            var streamIndex = (Int32)comboboxControl1.SelectedItemId!;
            RemoveEncoding(streamIndex);
        }

        private void OnStreamChanged(Object? sender, EventArgs e)
        {
            // The dropdown is reloaded first because the new stream may be of another media type
            // and need another codec list.
            var streamIndex = (Int32)comboboxControl1.SelectedItemId!;
            LoadAvailableCodecs(streamIndex);

            // A pending change wins over the original codec. For example, stream 2 with original
            // aac and entry {2: "ac3"} shows ac3 selected and the label "aac -> ac3".
            if (_changesByStreamIndex.ContainsKey(streamIndex))
            {
                var stream = _mediaFileData.Streams.FirstOrDefault(s => s.Index == streamIndex)!;

                dropdownControl1.SetSelected(_changesByStreamIndex[streamIndex]);
                var origCodec = CodecsCache.Instance.Get().FirstOrDefault(c => c.Type == stream.Type && c.Id == stream.Codec)!;
                label4.Text = origCodec.Id + " -> " + _changesByStreamIndex[streamIndex];
                ShowConversion(true);
            }
            else
            {
                // With no pending change, the original codec is selected if the cache has it;
                // otherwise the single-item dropdown from LoadAvailableCodecs is left as it is.
                var usedCodec = GetUsedCodec(streamIndex);
                if (usedCodec != null)
                {
                    dropdownControl1.SetSelected(usedCodec.Id);
                }

                ShowConversion(false);
            }
        }

        private void OnCodecChanged(Object? sender, EventArgs e)
        {
            // Both codecs are looked up among cache entries of the displayed stream's media type,
            // and origCodec is null when the cache lacks the stream's codec.
            var streamIndex = (Int32)comboboxControl1.SelectedItemId!;
            var stream = _mediaFileData.Streams.FirstOrDefault(s => s.Index == streamIndex)!;

            var origCodec = CodecsCache.Instance.Get().FirstOrDefault(c => c.Type == stream.Type && c.Id == stream.Codec);

            var newCodec = CodecsCache.Instance.Get().FirstOrDefault(c => c.Type == stream.Type && c.Id == (String)dropdownControl1.SelectedItem.Id);

            // Codecs are compared by Id within the stream's media type. A codec missing from the
            // cache is offered alone, so picking it changes nothing.
            if (newCodec?.Id == origCodec?.Id)
            {
                ShowConversion(false);
                // Choosing the original codec again cancels any pending change, so {1: "ac3"}
                // becomes empty when stream 1's own codec is picked.
                if (_changesByStreamIndex.ContainsKey(streamIndex))
                {
                    _changesByStreamIndex.Remove(streamIndex);
                }
            }
            else
            {
                // A different codec adds or overwrites this stream's entry, so each stream holds
                // at most one target codec.
                if (_changesByStreamIndex.ContainsKey(streamIndex))
                {
                    _changesByStreamIndex[streamIndex] = newCodec.Id;
                }
                else
                {
                    _changesByStreamIndex.Add(streamIndex, newCodec.Id);
                }

                label4.Text = origCodec.Id + " -> " + newCodec.Id;
                ShowConversion(true);
            }

            // Fired after every selection, including one that leaves the map unchanged, and it
            // carries the live map itself.
            EventBroker.Fire(_mediaFileControlScopeId, MediaFileControl.EventType.EncodingEdited, new EventArgsBase(_changesByStreamIndex));
        }

        private void LoadAvailableCodecs(Int32 streamIndex)
        {
            // Throws ApplicationException when no stream has this Index, as GetUsedCodec does.
            var stream = _mediaFileData.Streams.FirstOrDefault(s => s.Index == streamIndex);
            if (stream == null)
            {
                throw new ApplicationException("Stream not found.");
            }

            var codec = GetUsedCodec(streamIndex);

            //if codec not known or unsupported
            if (codec == null || (codec != null && !codec.Decoding))
            {
                if (codec == null)
                {
                    Logger.Log(Logger.EventTypes.Warning, $"Unsupported codec \"{stream.Codec}\".");
                }

                var items = new List<DropdownControl.SelectorItem>()
                {
                    new DropdownControl.SelectorItem(stream.Codec, stream.Codec)
                };

                dropdownControl1.LoadData(items);
                dropdownControl1.SetSelected(stream.Codec);
                return;
            }

            // Otherwise the dropdown offers, by Id, each cache codec of the stream's media type
            // that has Encoding set.
            var data = CodecsCache.Instance.Get().Where(c => c.Type == stream.Type).Where(c => c.Type == stream.Type && c.Encoding == true).Select(c => new DropdownControl.SelectorItem(c.Id, c.Id));
            dropdownControl1.LoadData(data);
        }

        /// <summary>
        /// Returns the cache entry that matches the stream's media type and codec Id, or null when
        /// the cache has none. Throws ApplicationException for an unknown stream Index.
        /// </summary>
        private CodecData? GetUsedCodec(Int32 streamIndex)
        {
            var stream = _mediaFileData.Streams.FirstOrDefault(s => s.Index == streamIndex);
            if (stream == null)
            {
                throw new ApplicationException("Stream not found.");
            }

            return CodecsCache.Instance.Get().Where(c => c.Type == stream.Type).FirstOrDefault(c => c.Id == stream.Codec);
        }

        private void ShowConversion(Boolean conversion)
        {
            label4.Visible = conversion;
            buttonRemove.Visible = conversion;
        }

        protected override void Dispose(Boolean disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// label4's design-time text is overwritten before each ShowConversion(true), so it is
        /// never shown as it stands.
        /// </summary>
        private void InitializeComponent()
        {
            comboboxControl1 = new ComboboxControl();
            dropdownControl1 = new DropdownControl();
            label1 = new Label();
            label4 = new Label();
            buttonRemove = new Button();
            SuspendLayout();
            // 
            // comboboxControl1
            // 
            comboboxControl1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            comboboxControl1.Location = new Point(13, 16);
            comboboxControl1.Margin = new Padding(4, 3, 4, 3);
            comboboxControl1.Name = "comboboxControl1";
            comboboxControl1.Size = new Size(646, 33);
            comboboxControl1.TabIndex = 21;
            // 
            // dropdownControl1
            // 
            dropdownControl1.AutoSelect = false;
            dropdownControl1.Location = new Point(72, 66);
            dropdownControl1.Margin = new Padding(1);
            dropdownControl1.Name = "dropdownControl1";
            dropdownControl1.ReadOnly = false;
            dropdownControl1.Size = new Size(262, 28);
            dropdownControl1.TabIndex = 22;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(13, 73);
            label1.Name = "label1";
            label1.Size = new Size(44, 15);
            label1.TabIndex = 23;
            label1.Text = "Codec:";
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 204);
            label4.Location = new Point(72, 109);
            label4.Name = "label4";
            label4.Size = new Size(68, 17);
            label4.TabIndex = 23;
            label4.Text = "ac3 -> dts";
            // 
            // buttonRemove
            // 
            buttonRemove.Location = new Point(341, 64);
            buttonRemove.Name = "buttonRemove";
            buttonRemove.Size = new Size(120, 32);
            buttonRemove.TabIndex = 24;
            buttonRemove.Text = "Remove";
            buttonRemove.UseVisualStyleBackColor = true;
            // 
            // StreamEncodingControl
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(buttonRemove);
            Controls.Add(label4);
            Controls.Add(label1);
            Controls.Add(dropdownControl1);
            Controls.Add(comboboxControl1);
            Name = "StreamEncodingControl";
            Size = new Size(673, 438);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
