/*
 * Shows a media stream's tags as editable name/value rows and hands the edited set back. LoadData
 * and AddTag turn each EditedMediaTagData into three cells, one of them in a hidden column that
 * keeps the name the tag arrived with. GetData reads every row back into new EditedMediaTagData
 * objects in row order. Cell edits, pastes and deletions all raise CellEndEdit with State.Dirty,
 * so a listener can mark the tags as changed. Copy and paste move one tag through the clipboard as
 * a "name,value" string under the "MediaTag" format, from either the context menu or Ctrl+C /
 * Ctrl+V.
 */
using MediaConfig2.Properties;
using MediaConfigComponents.Entities;
using WinControls.Components;
using WinControls.Controls;

namespace MediaConfig2.Controls.Grids
{
    public class MetadataGrid : GridWrapper
    {
        /// <summary>
        /// Column ids start at 1, and GridWrapper methods address cells by these values rather than
        /// by display position.
        /// </summary>
        public enum Column
        {
            Name = 1,
            Value,
            OriginalName
        }

        /// <summary>
        /// Pairs a tag with the name it had when it was loaded, so a renamed tag can still be
        /// matched to its source. The three-argument constructor sets Deleted to false.
        /// </summary>
        public class EditedMediaTagData : MediaTagData
        {
            public string    OriginalName { get; }
            public bool      Deleted      { get; set; }

            public EditedMediaTagData(string originalName, string name, string value) :
                this(originalName, name, value, false)
            {

            }

            public EditedMediaTagData(string originalName, string name, string value, bool deleted) : 
                base(name, value)
            {
                OriginalName = originalName;
                Deleted      = deleted;
            }
        }

        private static class State
        {
            /// <summary>
            /// The payload of every CellEndEdit raised by this grid.
            /// </summary>
            public const int Dirty = 1;
        }

        /// <summary>
        /// Raised after a cell edit ends, after a paste and after a delete. Each of these raises it
        /// with State.Dirty and never says which row changed.
        /// </summary>
        public event EventHandler<EventArgsBase> CellEndEdit;

        public MetadataGrid()
        {
            // OriginalName is created first but hidden right after, so it still holds a value in
            // every row for GetData to read.
            List<ColumnData> colData = new List<ColumnData>
            {
                new ColumnData((int)Column.OriginalName, ColumnTypes.Text, "", 180),
                new ColumnData((int)Column.Name, ColumnTypes.Text, "Name", 180),
                new ColumnData((int)Column.Value, ColumnTypes.Text, "Value", 270, true)
            };
            CreateColumns(colData);
            SetColumnVisible((int)Column.OriginalName, false);

            // Relays the inner grid's end-of-edit as the public CellEndEdit.
            _grid.CellEndEdit += OnCellEndEdit;
        }

        public void LoadData(List<EditedMediaTagData> tags)
        {
            // Clear empties the grid first, so ids restart at 0 and each id equals its row's
            // position; that is why id - 1 indexes the row just added.
            Clear();
            int id = 0;
            foreach (EditedMediaTagData tag in tags)
            {
                List<CellData> data = GenerateCellData(tag);
                RowData        row  = new RowData(id++, data);
                AddRow(row);

                // Only Name and Value are made editable, so OriginalName stays as loaded.
                _grid.Rows[id - 1].Cells[(int)Column.Name].ReadOnly  = false;
                _grid.Rows[id - 1].Cells[(int)Column.Value].ReadOnly = false;
            }
        }

        public List<EditedMediaTagData> GetData()
        {
            List<EditedMediaTagData> tags = new List<EditedMediaTagData>();
            foreach (int id in RowIds)
            {
                // Read from the hidden column, so the original name survives any rename made in
                // the Name cell.
                string oldName = GetCellValue(id, (int)Column.OriginalName).ToString();
                string name    = GetCellValue(id, (int)Column.Name).ToString();
                object value   = GetCellValue(id, (int)Column.Value);
                // An empty Value cell becomes "" rather than null.
                string valStr  = value == null ? "" : value.ToString();
                
                // Deleted is always false here, because rows removed by OnDelete are simply absent
                // from the result.
                tags.Add(new EditedMediaTagData(oldName, name, valStr));
            }
            return tags;
        }

        public void AddTag(EditedMediaTagData tag)
        {
            List<CellData> data = GenerateCellData(tag);
            // A new id, since ids left by deleted rows would repeat RowsCount; the row is appended, so
            // its position is RowsCount - 1.
            RowData row = new RowData(NextRowId, data);
            AddRow(row);
            _grid.Rows[RowsCount - 1].Cells[(int)Column.Name].ReadOnly  = false;
            _grid.Rows[RowsCount - 1].Cells[(int)Column.Value].ReadOnly = false;
        }
        
        protected override void OnLoad(object sender, EventArgs e)
        {
            base.OnLoad(this, e);
            // Subscribed after the base load, so the Delete key goes through OnDelete just like
            // the menu item.
            DeletePressEvent += OnDelete;
        }
        
        protected override List<ContextMenuItem> OnContextMenu(int rowId)
        {
            return new List<ContextMenuItem>
            {
                new ContextMenuItem("Edit",   OnEdit),
                new ContextMenuItem("Delete", OnDelete),
                new ContextMenuItem(ContextMenuItemType.Separator),
                new ContextMenuItem(ContextMenuItemType.Normal, "Copy", null, OnCopy, new List<ContextMenuItem>(), "Ctrl+C"),
                new ContextMenuItem(ContextMenuItemType.Normal, "Paste", null, OnPaste, new List<ContextMenuItem>(), "Ctrl+V")
            };
        }
        
        /// <summary>
        /// Ctrl+C and Ctrl+V are caught here before the grid's own key handling, and returning true
        /// stops further processing of the key. Every other key falls through to the base.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            //Control + C
            if (keyData == (Keys.C | Keys.Control))
            {
                OnCopy(this, null);
                return true;
            }
            
            //Control + V
            if (keyData == (Keys.V | Keys.Control))
            {
                OnPaste(this, null);
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void OnCopy(object sender, EventArgs e)
        {
            if (!SelectedId.HasValue) return;
            int selectedId = SelectedId.Value;
            string name  = GetCellValue(selectedId, (int) Column.Name).ToString();
            object value = GetCellValue(selectedId, (int) Column.Value);

            // A null value formats as empty, so a tag "Title" with no value is stored as "Title,".
            Clipboard.SetData("MediaTag", $"{name},{value}");
        }

        private void OnPaste(object sender, EventArgs e)
        {
            object data = Clipboard.GetData("MediaTag");
            if (data == null)
            {
                return;
            }

            // Splits at the first comma only, so "Title,a,b" gives the name "Title" and the value
            // "a,b", and commas inside the value are kept.
            List<string> tag = ((string)data).Split(new[] { ',' }, 2).ToList();
            string name  = tag[0];
            string value = tag[1];

            // Matches on the current Name cell. An existing tag keeps its row and only its value
            // changes; otherwise a row is appended whose original name equals the pasted name.
            int? rowId = GetRowIdByTagName(tag[0]);
            if (!rowId.HasValue)
            {
                List<CellData> cells = GenerateCellData(new EditedMediaTagData(name, name, value));
                RowData rowData = new RowData(NextRowId, cells);
                AddRow(rowData);
            }
            else
            {
                UpdateCell(rowId.Value, new CellData((int)Column.Value, value));
            }
            
            // Raised in both branches, even when the pasted value equals the old one.
            CellEndEdit?.Invoke(this, new EventArgsBase(State.Dirty));
        }

        private void OnDelete(object sender, EventArgs e)
        {
            if (!SelectedId.HasValue) return;
            // The row leaves the grid entirely, so GetData no longer returns it.
            DeleteRow(SelectedId.Value);
            CellEndEdit?.Invoke(this, new EventArgsBase(State.Dirty));
        }

        private void OnEdit(object sender, EventArgs e)
        {
            _grid.BeginEdit(true);
        }
        
        private void OnCellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            CellEndEdit?.Invoke(this, new EventArgsBase(State.Dirty));
        }
        
        /// <summary>
        /// Uses the maximum id plus one rather than the row count, so a new id cannot collide after
        /// deletions: ids {0, 2} give 3, and no rows give 0.
        /// </summary>
        private int NextRowId => RowIds.Count == 0 ? 0 : RowIds.Max() + 1;

        /// <summary>
        /// Scans rows in order and returns the first id whose Name cell equals tagName exactly
        /// (case-sensitive string ==), or null when none does.
        /// </summary>
        private int? GetRowIdByTagName(string tagName)
        {
            foreach (int id in RowIds)
            {
                string name = GetCellValue(id, (int) Column.Name).ToString();
                if (name == tagName)
                {
                    return id;
                }
            }
            return null;
        }

        private List<CellData> GenerateCellData(EditedMediaTagData tag)
        {
            return new List<CellData>
            {
                new CellData((int)Column.OriginalName, tag.OriginalName),
                new CellData((int)Column.Name,         tag.Name),
                new CellData((int)Column.Value,        tag.Value)
            };
        }
    }
}
