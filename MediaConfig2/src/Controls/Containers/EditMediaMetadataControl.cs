/*
 * Lets the user edit the tags of one media file, both the file's own tags and each stream's tags,
 * in a single grid. A list picks which one is shown, and its first item, id -1, stands for the
 * file itself. Only differences are kept: after each cell edit, the grid is compared with the
 * shown entry's original tags and the result is stored under its stream index. The whole set is
 * then published through the event broker under the control's scope id. Switching entries rebuilds
 * the grid from the original tags with the stored differences laid over them, so edits survive
 * moving between entries.
 */
using MediaConfigComponents.Entities;
using static MediaConfig2.Controls.Grids.MetadataGrid;
using static WinControls.Components.EventBroker;


using WinControls.Controls;

namespace MediaConfig2.Controls.Containers {

    public partial class EditMediaMetadataControl : BaseControl {

        #region Variables
        int _mediaFileControlScopeId;
        MediaFileData _mediaFileData;
        /// <summary>
        /// Keyed by stream index, with -1 for the file-level tags; an entry exists only while that
        /// index has at least one difference, because OnMetadataChanged removes it when the list
        /// comes out empty.
        /// </summary>
        Dictionary<int, List<EditedMediaTagData>> _changedTagsByStreamIndex;
        /// <summary>
        /// Gates only the add icon; the grid itself is switched off separately in SetEnabled.
        /// </summary>
        bool _enabled = true;
        /// <summary>
        /// The entry whose tags the grid holds. Loading another entry ends an edit left open, and
        /// that edit belongs to this entry, not to the one already picked in the list.
        /// </summary>
        int _shownStreamIndex = -1;
        #endregion

        #region Constructors

        protected EditMediaMetadataControl() {
            InitializeComponent();

            pictureBox1.Cursor = Cursors.Hand;
            new ToolTip().SetToolTip(pictureBox1, "Create meta data");
        }

        /// <summary>
        /// Chains to the parameterless constructor so the designer-built controls exist before the
        /// scope id and file data are stored.
        /// </summary>
        public EditMediaMetadataControl(int mediaFileControlScopeId, MediaFileData mediaFileData) : this() {
            _mediaFileControlScopeId = mediaFileControlScopeId;
            _mediaFileData = mediaFileData;
            _changedTagsByStreamIndex = new Dictionary<int, List<EditedMediaTagData>>();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Drops every stored difference and goes back to the file-level tags; no MetadataEdited
        /// event is raised for the discarded changes.
        /// </summary>
        public void Reset() { 
            _changedTagsByStreamIndex.Clear();
            List<ListBoxItem> items = new List<ListBoxItem>() { new ListBoxItem(-1, "Global") };
            foreach (var s in _mediaFileData.Streams) {
                // Item ids are the streams' own Index values, which OnStreamChanged and
                // OnMetadataChanged use to find the stream again.
                items.Add(new ListBoxItem(s.Index, s.GetTitle()));
            }

            comboboxControl1.LoadItems(items);
            comboboxControl1.SetSelected(-1);
            metadataGrid1.LoadData(_mediaFileData.Tags.Select(t => new EditedMediaTagData(t.Name, t.Name, t.Value)).ToList());
        }

        /// <summary>
        /// Hands out the live dictionary rather than a copy, so later edits show up in what the
        /// caller holds.
        /// </summary>
        public Dictionary<int, List<EditedMediaTagData>> GetData() {
            return _changedTagsByStreamIndex;
        }

        public void SelectStream(int streamIndex) {
            comboboxControl1.SetSelected(streamIndex);
            OnStreamChanged(null, System.EventArgs.Empty);
        }

        public void SetEnabled(bool enabled) {
            _enabled = enabled;
            metadataGrid1.Enabled = enabled;
        }

        /// <summary>
        /// Reset runs before the handlers are attached, so the first fill of the list and grid
        /// happens with no handler listening.
        /// </summary>
        protected override void OnLoad(object sender, System.EventArgs e) {
            base.OnLoad(sender, e);
            Reset();
            comboboxControl1.SelectedIndexChanged += OnStreamChanged;
            metadataGrid1.CellEndEdit += OnMetadataChanged;
            pictureBox1.Click += OnAddClick;
        }

        private void OnMetadataChanged(object sender, WinControls.Components.EventArgsBase e) {

            List<EditedMediaTagData> data = metadataGrid1.GetData();
            // Read from the shown index rather than the list selection, for the reason given on
            // the field.
            int streamIndex = _shownStreamIndex;

            List<EditedMediaTagData> changedValues = new List<EditedMediaTagData>();
            if (streamIndex == -1) {
                changedValues = GetDifference(_mediaFileData.Tags.Select(t => new EditedMediaTagData(t.Name, t.Name, t.Value) {  }).ToList(), data);
            }
            else { 
                 // Each branch builds the original tags with Name equal to OriginalName, so only
                 // values, additions and removals can differ from the grid rows.
                 changedValues = GetDifference(_mediaFileData.Streams.FirstOrDefault(s => s.Index == streamIndex)!.Tags.Select(t => new EditedMediaTagData(t.Name, t.Name, t.Value)).ToList(), data);
            }

            if (changedValues.Count == 0) {
                if (_changedTagsByStreamIndex.ContainsKey(streamIndex))
                    _changedTagsByStreamIndex.Remove(streamIndex);
            }
            else {
                if (_changedTagsByStreamIndex.ContainsKey(streamIndex))
                    _changedTagsByStreamIndex[streamIndex] = changedValues;
                else
                    _changedTagsByStreamIndex.Add(streamIndex, changedValues);
            }
            // The event carries the whole dictionary every time, not just the entry that changed.
            Fire(_mediaFileControlScopeId, MediaFileControl.EventType.MetadataEdited, new WinControls.Components.EventArgsBase(_changedTagsByStreamIndex));
        }


        private void OnStreamChanged(object? sender, System.EventArgs e) {
            int streamId = (int)comboboxControl1.SelectedItemId;
            if (streamId == -1) {
                var changedValues = _changedTagsByStreamIndex.ContainsKey(-1) ? _changedTagsByStreamIndex[-1] : new List<EditedMediaTagData>();
                List<EditedMediaTagData> tags = GetChangedData(_mediaFileData.Tags.Select(t => new EditedMediaTagData(t.Name, t.Name, t.Value) { }).ToList(), changedValues);
                metadataGrid1.LoadData(tags);
                // Set only after LoadData, so an edit ended by the load is still saved under the
                // entry it was made on.
                _shownStreamIndex = streamId;
                return;
            }

            var stream = _mediaFileData.Streams.FirstOrDefault(s => s.Index == streamId);
            // An id with no matching stream leaves the grid and the shown index as they were.
            if (stream != null) {
                var changedValues = _changedTagsByStreamIndex.ContainsKey(stream.Index) ? _changedTagsByStreamIndex[stream.Index] : new List<EditedMediaTagData>();
                List<EditedMediaTagData> tags = GetChangedData(stream.Tags.Select(t => new EditedMediaTagData(t.Name, t.Name, t.Value) {  }).ToList(), changedValues);
                metadataGrid1.LoadData(tags);
                _shownStreamIndex = streamId;
            }
        }

        private void OnAddClick(object? sender, System.EventArgs e) {
            if(!_enabled)
                return;

            EditedMediaTagData tag;
            List<EditedMediaTagData> rows = metadataGrid1.GetData();
            if (rows.Count == 0)
                tag = new EditedMediaTagData("Title", "Title", ""); 
            else {
                // Each row needs its own name, as the rows are told apart by OriginalName.
                string name = "NewTag";
                // With rows NewTag and NewTag1 present, the loop tries NewTag, then NewTag1, and
                // stops at NewTag2.
                for (int i = 1; rows.Any(t => t.OriginalName == name || t.Name == name); i++)
                    name = "NewTag" + i;
                tag = new EditedMediaTagData(name, name, "");
            }
            metadataGrid1.AddTag(tag);
        }

        /// <summary>
        /// Rebuilds the grid rows from the original tags plus the stored differences. Unchanged
        /// originals pass through, edited values replace them, flagged-removed ones are dropped,
        /// and new tags follow at the end. Example: original Title=A and Artist=B, with changes
        /// Title=C, Artist removed and NewTag empty, gives Title=C and then NewTag.
        /// </summary>
        private List<EditedMediaTagData> GetChangedData(List<EditedMediaTagData> original, List<EditedMediaTagData> edited) {
            List<EditedMediaTagData> changedValues = new List<EditedMediaTagData>();
            // ToDictionary throws on a repeated OriginalName, which is why new rows get unique
            // names.
            var originalTags = original.ToDictionary(i => i.OriginalName);
            var editedTags = edited.ToDictionary(i => i.OriginalName);
            foreach (string key in originalTags.Keys) {
                if(!editedTags.ContainsKey(key))
                    changedValues.Add(originalTags[key]);
                else if(!editedTags[key].Deleted && originalTags[key].Value != editedTags[key].Value)
                    changedValues.Add(editedTags[key]);
            }
            foreach (string key in editedTags.Keys) {
                if (editedTags[key].Deleted == false && !originalTags.ContainsKey(key))
                    changedValues.Add(editedTags[key]);
            }
            return changedValues;
        }

        /// <summary>
        /// Compares only Value, so a row whose value is unchanged is not reported. Example:
        /// original Title=A and Artist=B against latest Title=C and NewTag empty gives Title=C,
        /// NewTag, and Artist flagged as removed.
        /// </summary>
        public static List<EditedMediaTagData> GetDifference(List<EditedMediaTagData> original, List<EditedMediaTagData> latest) {
            List<EditedMediaTagData> changed = new List<EditedMediaTagData>();
            var originalTags = original.ToDictionary(i => i.OriginalName);
            var latestTags = latest.ToDictionary(i => i.OriginalName);
            foreach (string key in latestTags.Keys) {
                if(!originalTags.ContainsKey(key))
                    changed.Add(latestTags[key]);
                else if(latestTags[key].Value != originalTags[key].Value)
                    changed.Add(latestTags[key]);
            }
            foreach (string key in originalTags.Keys) {
                if(!latestTags.ContainsKey(key))
                    changed.Add(new EditedMediaTagData(originalTags[key].OriginalName, originalTags[key].Name, originalTags[key].Value, true));
            }
            return changed;
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion
    }
}
