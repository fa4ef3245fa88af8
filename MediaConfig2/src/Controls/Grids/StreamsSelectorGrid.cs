/*
 * Lets the user pick, reorder, convert and retag the streams of a media file before output.
 * LoadData uses each stream's Index as its row id and fills two maps under that key: the loaded
 * streams and the current tag list of each stream. Checkbox changes and context-menu actions are
 * reported through EventBroker under the scope set by SetScope. Convert, remove-convert and
 * edit-metadata requests send only a stream index, while selection changes and moves send the full
 * GetData list. ShowEncoding and ShowMetadataChange let the caller write results back into the
 * Convert to and Metadata cells, and GetData turns the rows, in their current order, into GridData
 * describing the output.
 */
using MediaConfigComponents.Entities;
using MediaConfig2.UiComponents;
using WinControls.Components;
using WinControls.Controls;
using MediaConfig2.Properties;

namespace MediaConfig2.Controls.Grids
{
    public class StreamsSelectorGrid : GridWrapper
    {
        public enum Column
        {
            Selection = 1,
            Name,
            ConvertTo,
            Metadata,   
            Codec
        }

        /// <summary>
        /// Adds the user's output choices to a copy of the stream's fields: whether it is ticked,
        /// the target format (null when not converting), its output position and the tags that
        /// differ.
        /// </summary>
        public class GridData : MediaStreamData
        {
            public bool                 Selected { get; }
            public string               NewFormat    { get; }
            public int                  NewIndex     { get; }
            public List<MediaTagData>   NewTags        { get; }

            public GridData(MediaStreamData streamData, bool selected, string newFormat, int newIndex, List<MediaTagData> newTags) : 
                base(streamData.Type, streamData.Index, streamData.Codec,
                     streamData.BitRate, streamData.Tags, streamData.Info)
            {
                NewIndex = newIndex;
                Selected = selected;
                NewFormat    = newFormat;
                NewTags      = newTags;
            }
        }

        /// <summary>
        /// Event ids sent to EventBroker together with _scopeId.
        /// </summary>
        private static class EventType
        {
            public const int StreamEdited        = 2;
            public const int StreamConvert       = 5;
            public const int StreamRemoveConvert = 6;
            public const int StreamEditMetadata  = 7;
        }
        
        /// <summary>
        /// The scope sent with every broker event; it stays 0 until SetScope is called.
        /// </summary>
        private int                                               _scopeId;
        /// <summary>
        /// The streams as loaded, keyed by Index, which is also each row's id.
        /// </summary>
        private Dictionary<int, MediaStreamData>                  _mediaStreams;
        /// <summary>
        /// The current tags of each stream. Each entry starts as the stream's own Tags list and is
        /// replaced by OnMetadataEdited when the edited list differs.
        /// </summary>
        private Dictionary<int, List<MediaTagData>>               _mediaTagsByStreamId;
        
        public StreamsSelectorGrid()
        {
            List<ColumnData> colData = new List<ColumnData>
            {
                new ColumnData((int) Column.Selection, ColumnTypes.Checkbox, "",            40),
                new ColumnData((int) Column.Metadata,  ColumnTypes.Image,    "",            40),
                new ColumnData((int) Column.Name,      ColumnTypes.Text,     "Name",        200, true),
                new ColumnData((int) Column.Codec,     ColumnTypes.Text,     "Codec",       100),
                new ColumnData((int) Column.ConvertTo, ColumnTypes.Text,     "Convert to",  120)
            };
            CreateColumns(colData);

            // Only changes in the Selection column are forwarded; see OnCellValueChanged.
            _grid.CellValueChanged += OnCellValueChanged;
        }
        
        public void LoadData(List<MediaStreamData> streams)
        {
            // Detached while rows are created, so filling the initial cells does not reach
            // OnCellValueChanged once per row; it is reattached at the end.
            _grid.CellValueChanged -= OnCellValueChanged;
            Clear();

            // ToDictionary throws ArgumentException when two streams share an Index, before any
            // row is added.
            _mediaStreams         = streams.ToDictionary(s => s.Index);
            _mediaTagsByStreamId  = new Dictionary<int, List<MediaTagData>>();

            foreach (MediaStreamData streamData in streams)
            {
                _mediaTagsByStreamId.Add(streamData.Index, streamData.Tags);
                List<CellData> cells = GenerateCellData(streamData);
                // The row id is the stream Index, not the list position, so every lookup by row id
                // goes straight to _mediaStreams.
                RowData row = new RowData(streamData.Index, cells);
                AddRow(row);
            }
            _grid.CellValueChanged += OnCellValueChanged;
        }
        
        public void ShowEncoding(int streamIndex, string str)
        {
            SetCellValue(streamIndex, (int)Column.ConvertTo, str);
        }
        
        internal void ShowMetadataChange(int streamIndex, bool changes)
        {
            // true shows the tags icon in the Metadata cell, and false clears it.
            SetCellValue(streamIndex, (int)Column.Metadata, changes ? Resources.tags : null);
        }
        
        public List<MediaStreamData> GetSelectedStreams()
        {
            List<MediaStreamData> streams = new List<MediaStreamData>();

            foreach (int id in RowIds)
            {
                // The cast relies on every Selection cell holding a bool; each row starts with
                // true from GenerateCellData.
                if ((bool)GetCellValue(id, (int)Column.Selection))
                {
                    // Streams are collected in row order, so the result reflects moves.
                    streams.Add(_mediaStreams[id]);
                }
            }
            return streams;
        }
        
        public void SelectAllStreams()
        {
            foreach (int id in RowIds)
            {
                // Only ticks the boxes; unlike OnSelectAllClick, it does not call EventBroker
                // itself.
                SetCellValue(id, (int)Column.Selection, true);
            }
        }

        /// <summary>
        /// NewIndex is the position among the selected rows in current order (the output stream),
        /// not stream Index, so moves show up as new positions.
        /// </summary>
        public List<GridData> GetData()
        {
            List<GridData> ret   = new List<GridData>();
            // Example: rows 3, 1, 2 that are ticked, unticked and ticked give NewIndex 0, 1 and 1.
            // An unticked row gets the position the next ticked row will take, without using it
            // up.
            int            index = 0;
            foreach (int id in RowIds)
            {
                bool            selected  = (bool)  GetCellValue(id, (int)Column.Selection);
                MediaStreamData s         = _mediaStreams[id];
                object          format    = GetCellValue(id, (int) Column.ConvertTo);
                
                // Compares the stream's loaded tags with its current ones, and NewTags is whatever
                // MediaConfigModel.GetDifference returns for that pair.
                List<MediaTagData> newTags = MediaConfigModel.GetDifference(s.Tags, _mediaTagsByStreamId[id]);
                
                // An empty Convert to cell gives a null NewFormat.
                ret.Add(new GridData(s, selected, format == null ? null : format.ToString(), selected ? index++ : index, newTags));
            }
            return ret;
        }
        
        public void Reset()
        {
            // Puts tag tracking back to the loaded lists and rewrites each row with default cells:
            // ticked, the stream's own title, no conversion and no metadata icon.
            _mediaTagsByStreamId.Clear();
            foreach (MediaStreamData streamData in _mediaStreams.Values)
            {
                _mediaTagsByStreamId.Add(streamData.Index, streamData.Tags);
                List<CellData> cells = GenerateCellData(streamData);
                RowData row = new RowData(streamData.Index, cells);
                UpdateRow(row);
            }
        }

        public void SetScope(int scopeId)
        {
            // Set this before any action that fires events; otherwise those events go out under
            // scope 0.
            _scopeId = scopeId;
        }

        public void MoveSelectedStreamUp()
        {
            // The public move methods reuse the context-menu handlers, including their same-type
            // check and the StreamEdited event.
            OnMoveUp(this, EventArgs.Empty);
        }
        
        public void MoveSelectedStreamDown()
        {
            OnMoveDown(this, EventArgs.Empty);
        }

        protected override void OnLoad(object sender, EventArgs e)
        {
            base.OnLoad(sender, e);
        }

        protected override void OnClose(object sender, FormClosingEventArgs e)
        {
            base.OnClose(sender, e);
        }

        protected void OnCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Column names hold the numeric column id. A name that does not parse gives null,
            // which is not Selection, so the change is ignored.
            int? columnId = WinControls.Components.UiParser.ParseInt(_grid.Columns[e.ColumnIndex].Name);

            if (columnId != (int) Column.Selection)
            {
                return;
            }
            
            // Sends the whole GetData list, not just the changed row.
            EventBroker.Fire(_scopeId, EventType.StreamEdited, new EventArgsBase(GetData()));
        }

        protected override List<ContextMenuItem> OnColumnContextMenu(int columnId)
        {
            // Only the Selection column header gets a menu; every other header gets an empty list.
            if (columnId != (int) Column.Selection)
            {
                return new List<ContextMenuItem>();
            }

            return new List<ContextMenuItem>
            {
                new ContextMenuItem("Select all",           Resources.selectall,  OnSelectAllClick),
                new ContextMenuItem("Deselect all",         Resources.deselectall,   OnDeselectAllClick),
                new ContextMenuItem("Select all audio",     null,                 OnSelectAllAudioClick),
                new ContextMenuItem("Deselect all audio",   null,                 OnDeselectAllAudioClick),
                new ContextMenuItem("Select all subtitles", null,                 OnSelectAllSubtitlesClick),
                new ContextMenuItem("Deselect all subtitles", null, OnDeselectAllSubtitlesClick),
            };
        }

        protected override List<ContextMenuItem> OnContextMenu(int streamIndex)
        {
            // The parameter is the row id, which is the stream Index. A stream stored as null gets
            // an empty menu.
            MediaStreamData stream = _mediaStreams[streamIndex];
            if (stream == null)
            {
                return new List<ContextMenuItem>();
            }
            // A non-empty Convert to cell adds the remove item below.
            string convert = (string) GetCellValue(streamIndex, (int)Column.ConvertTo);

            // Video streams get no move items and audio and subtitle streams can be reordered,
            // while any other type gets an empty menu.
            if (stream.Type == MediaType.Video)
            {
                List<ContextMenuItem> video =  new List<ContextMenuItem>
                {
                    new ContextMenuItem("Convert", OnConvert)
                };
                if (!String.IsNullOrEmpty(convert))
                {
                    video.Add(new ContextMenuItem("Remove convertion", OnRemoveConvertion));
                }
                video.Add(new ContextMenuItem("Edit metadata", OnEditMetadata));
                return video;
            }

            if (stream.Type == MediaType.Audio || stream.Type == MediaType.Subtitle)
            {
                List<ContextMenuItem> other =  new List<ContextMenuItem>
                {
                    new ContextMenuItem("Convert", OnConvert)
                };
                if (!String.IsNullOrEmpty(convert))
                {
                    other.Add(new ContextMenuItem("Remove convertion", OnRemoveConvertion));
                }
                other.Add(new ContextMenuItem("Edit metadata", OnEditMetadata));
                other.Add(new ContextMenuItem(ContextMenuItemType.Separator));
                other.Add(new ContextMenuItem("Move up",       OnMoveUp));
                other.Add(new ContextMenuItem("Move down",     OnMoveDown));
                return other;
            }
            
            return new List<ContextMenuItem>();
        }

        private void OnConvert(object sender, EventArgs e)
        {
            if (!SelectedId.HasValue) return;
            int id = SelectedId.Value;
            // Only the selected stream Index is sent; a chosen format can be shown in the row
            // through ShowEncoding.
            EventBroker.Fire(_scopeId, EventType.StreamConvert, new EventArgsBase(id));
        }

        private void OnEditMetadata(object sender, EventArgs e)
        {
            if (!SelectedId.HasValue) return;
            int id = SelectedId.Value;
            EventBroker.Fire(_scopeId, EventType.StreamEditMetadata, new EventArgsBase(id));
        }

        private void OnRemoveConvertion(object sender, EventArgs e)
        {
            if (!SelectedId.HasValue) return;
            // The cell is cleared before the event, so a listener reading GetData already sees no
            // format for this stream.
            SetCellValue(SelectedId.Value, (int)Column.ConvertTo, null);
            int id = SelectedId.Value;
            EventBroker.Fire(_scopeId, EventType.StreamRemoveConvert, new EventArgsBase(id));
        }

        private void OnMoveUp(object sender, EventArgs e)
        {
            if (!SelectedId.HasValue) return;

            int selectedRowId = SelectedId.Value;
            int? otherId = null;

            // Walks the rows in order and keeps the last id seen before the selected one, which is
            // the row directly above. It stays null when the selected row is first.
            foreach (int rowId in RowIds)
            {
                if (rowId == selectedRowId) break;
                otherId = rowId;
            }

            if (!otherId.HasValue) return;

            MediaStreamData other = _mediaStreams[otherId.Value];
            MediaStreamData current = _mediaStreams[selectedRowId];

            // Moves stay within one stream type: with rows video, audio, audio, the first audio
            // row cannot move above the video.
            if (other.Type != current.Type)
            {
                return;
            }

            // The conversion text and the metadata icon are read before the row is deleted, so the
            // rebuilt row keeps them.
            string convert = (string) GetCellValue(selectedRowId, (int)Column.ConvertTo);
            Bitmap metadata = (Bitmap) GetCellValue(selectedRowId, (int)Column.Metadata);
            
            // In the rebuilt row, Selection is set to true and Name comes from stream.GetTitle()
            // without arguments, not from the previous cell contents.
            List<CellData> cells = GenerateCellData(current, convert, metadata);
            RowData newRow = new RowData(selectedRowId, cells);

            // The handler is detached so that deleting and reinserting the row does not reach
            // OnCellValueChanged. A single StreamEdited follows the move.
            _grid.CellValueChanged -= OnCellValueChanged;
            DeleteRow(selectedRowId);
            InsertRowBefore(otherId.Value, newRow);
            // Reselects the moved row so that repeated moves keep acting on the same stream.
            SetRowSelected(selectedRowId);
            _grid.CellValueChanged += OnCellValueChanged;
            
            EventBroker.Fire(_scopeId, EventType.StreamEdited, new EventArgsBase(GetData()));
        }

        private void OnMoveDown(object sender, EventArgs e)
        {
            if (!SelectedId.HasValue) return;
            int selectedRowId = SelectedId.Value;

            // SkipWhile followed by Skip(1) yields the id after the selected one. The cast to int?
            // makes FirstOrDefault return null when the selected row is last.
            int? otherId = RowIds.SkipWhile(rowId => rowId != selectedRowId).Skip(1).Select(rowId => (int?)rowId).FirstOrDefault();
            
            if (!otherId.HasValue) return;

            MediaStreamData other = _mediaStreams[otherId.Value];
            MediaStreamData current = _mediaStreams[selectedRowId];

            // The same type rule as in OnMoveUp applies here.
            if (other.Type != current.Type)
            {
                return;
            }

            string convert = (string) GetCellValue(selectedRowId, (int)Column.ConvertTo);
            Bitmap metadata = (Bitmap) GetCellValue(selectedRowId, (int)Column.Metadata);
            
            List<CellData> cells = GenerateCellData(current, convert, metadata);
            RowData newRow = new RowData(selectedRowId, cells);

            _grid.CellValueChanged -= OnCellValueChanged;
            DeleteRow(selectedRowId);
            // Inserting after the old neighbour swaps the two rows.
            InsertRowAfter(otherId.Value, newRow);
            SetRowSelected(selectedRowId);
            _grid.CellValueChanged += OnCellValueChanged;
            
            EventBroker.Fire(_scopeId, EventType.StreamEdited, new EventArgsBase(GetData()));
        }

        /// <summary>
        /// Receives a stream index together with that stream's full new tag list.
        /// </summary>
        private void OnMetadataEdited(object sender, (int streamIndex, List<MediaTagData> tags) e)
        {
            (int streamIndex, List<MediaTagData> tags) = e;
            // Compares against the currently stored tags, not the loaded ones, so an unchanged
            // list leaves the row and the map untouched.
            List<MediaTagData> newTags = MediaConfigModel.GetDifference(_mediaTagsByStreamId[streamIndex], tags);
            
            if (newTags.Count == 0)
            {
                return;
            }
            
            _mediaTagsByStreamId[streamIndex] = tags;
            // The title is built from the new tags, so a retitled stream shows its new name
            // straight away.
            string name = _mediaStreams[streamIndex].GetTitle(tags);
            UpdateCell(streamIndex, new CellData((int)Column.Name, name));
            // The icon marks the stream as retagged; Reset or ShowMetadataChange(false) clears it.
            SetCellValue(streamIndex, (int)Column.Metadata, Resources.tags);
        }

        private void OnSelectAllClick(object sender, EventArgs e)
        {
            // Sets every box, then sends one StreamEdited with the full list.
            foreach (int id in RowIds)
            {
                SetCellValue(id, (int)Column.Selection, true);
            }
            EventBroker.Fire(_scopeId, EventType.StreamEdited, new EventArgsBase(GetData()));
        }

        private void OnDeselectAllClick(object sender, EventArgs e)
        {
            foreach (int id in RowIds)
            {
                SetCellValue(id, (int)Column.Selection, false);
            }
            EventBroker.Fire(_scopeId, EventType.StreamEdited, new EventArgsBase(GetData()));
        }

        private void OnSelectAllAudioClick(object sender, EventArgs e)
        {
            foreach (int id in RowIds)
            {
                // Only audio rows change, and every other box keeps its state.
                if (_mediaStreams[id].Type == MediaType.Audio)
                {
                    SetCellValue(id, (int)Column.Selection, true);
                }
            }
            EventBroker.Fire(_scopeId, EventType.StreamEdited, new EventArgsBase(GetData()));
        }

        private void OnDeselectAllAudioClick(object sender, EventArgs e)
        {
            foreach (int id in RowIds)
            {
                if (_mediaStreams[id].Type == MediaType.Audio)
                {
                    SetCellValue(id, (int)Column.Selection, false);
                }
            }
            EventBroker.Fire(_scopeId, EventType.StreamEdited, new EventArgsBase(GetData()));
        }

        private void OnDeselectAllSubtitlesClick(object sender, EventArgs e)
        {
            foreach (int id in RowIds)
            {
                // Only subtitle rows change, and every other box keeps its state.
                if (_mediaStreams[id].Type == MediaType.Subtitle)
                {
                    SetCellValue(id, (int)Column.Selection, false);
                }
            }
            EventBroker.Fire(_scopeId, EventType.StreamEdited, new EventArgsBase(GetData()));
        }

        private void OnSelectAllSubtitlesClick(object sender, EventArgs e)
        {
            foreach (int id in RowIds)
            {
                if (_mediaStreams[id].Type == MediaType.Subtitle)
                {
                    SetCellValue(id, (int)Column.Selection, true);
                }
            }
            EventBroker.Fire(_scopeId, EventType.StreamEdited, new EventArgsBase(GetData()));
        }
        
        /// <summary>
        /// Default cells for a freshly loaded stream: ticked, no conversion and no metadata icon.
        /// </summary>
        private List<CellData> GenerateCellData(MediaStreamData stream)
        {
            return new List<CellData>
            {
                new CellData((int)Column.Selection, true),
                new CellData((int)Column.Name,      stream.GetTitle()),
                new CellData((int)Column.Codec,     stream.Codec),
                new CellData((int)Column.ConvertTo, null),
                new CellData((int)Column.Metadata, null)
            };
        }

        /// <summary>
        /// Used when a moved row is rebuilt, carrying its conversion text and icon over.
        /// </summary>
        private List<CellData> GenerateCellData(MediaStreamData stream, string convertTo, Bitmap metadataChanged)
        {
            return new List<CellData>
            {
                new CellData((int)Column.Selection, true),
                new CellData((int)Column.Name,      stream.GetTitle()),
                new CellData((int)Column.Codec,     stream.Codec),
                new CellData((int)Column.ConvertTo, convertTo),
                new CellData((int)Column.Metadata, metadataChanged)
            };
        }
    }
}
