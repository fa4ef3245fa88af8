/*
 * Wraps one DataGridView in an abstract base control whose subclasses build columns, add rows from
 * GridCellData arrays and react through virtual hooks for selection, double click, Enter, Delete
 * and context menu opening. Each row's Tag holds the entity it shows, and the selection properties
 * read it back from there. Adding, inserting, deleting and clearing rows detach the
 * SelectionChanged handler while the row collection changes. As a result, the hook does not fire
 * for rows whose cells are not filled yet. SetIndex raises the hook itself, once, after it has
 * moved the selection.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.Json;
using System.Windows.Forms;

namespace WinControls.Controls
{
    public abstract class BaseGrid : BaseControl
    {
        /// <summary>
        /// Created in InitializeComponent. It is the only grid this control hosts, and every helper
        /// below reads or changes it.
        /// </summary>
        protected DataGridView _grid;

        public ContextMenuStrip RowContextMenu { get; set; }
        
        /// <summary>
        /// InitializeComponent has to run before the handlers are attached, because it is what
        /// creates _grid.
        /// </summary>
        protected BaseGrid()
        {
            InitializeComponent();
            _grid.SelectionChanged += OnIndexChanged;
            _grid.MouseDoubleClick += OnMouseDoubleClick;
            _grid.KeyDown += OnKeyDown;
        }

        /// <summary>
        /// Called from the grid's SelectionChanged event, except while rows are added, inserted,
        /// deleted or cleared. SetIndex also calls it directly.
        /// </summary>
        protected virtual void OnIndexChanged(object sender, System.EventArgs e) { }

        protected virtual void OnDoubleClick(object sender, System.EventArgs e) { }

        protected virtual void OnContextMenuPopup(object sender, System.EventArgs e) { }

        protected virtual void OnEnterPress(object sender, System.EventArgs e) { }

        protected virtual void OnDeletePress(object sender, System.EventArgs e) { }

        protected void CreateColumns(DataGridViewColumn[] columns)
        {
            _grid.Columns.AddRange(columns);
        }

        protected DataGridViewColumn? GetColumn(string columnName)
        {
            // Matches names without regard to case by lowering both sides, so "Name" finds a
            // column called "name". Returns null when nothing matches.
            return _grid.Columns.Cast<DataGridViewColumn>().FirstOrDefault( column => columnName.ToLower() == column.Name.ToLower());
        }

        protected int AddRow(GridCellData[] cellsData, object entity, DataGridViewCellStyle style = null)
        {
            // Adding a row can change the selection. The handler is off during the add, so the
            // hook never sees a row whose cells and Tag are still empty.
            _grid.SelectionChanged -= OnIndexChanged;
            var index = _grid.Rows.Add();
            _grid.SelectionChanged += OnIndexChanged;
            
            // Cells are filled after the handler is back, but filling cells does not change the
            // selection.
            UpdateRow(index, cellsData, entity);
            if (style != null)
                _grid.Rows[index].DefaultCellStyle = style;

            return index;
        }

        protected virtual void DeleteRow(int index)
        {
            _grid.SelectionChanged -= OnIndexChanged;
            _grid.Rows.RemoveAt(index);
            _grid.SelectionChanged += OnIndexChanged;
        }
        
        protected void InsertRow(int index, GridCellData[] cellsData, object entity, DataGridViewCellStyle style = null)
        {
            _grid.SelectionChanged -= OnIndexChanged;
            _grid.Rows.Insert(index, 1);
            _grid.SelectionChanged += OnIndexChanged;

            // The row is filled at the same index it was inserted at, which moves the rows below
            // it down by one.
            UpdateRow(index, cellsData, entity);
            _grid.Rows[index].DefaultCellStyle = style;
        }

        protected void UpdateRow(int rowIndex, GridCellData[] cellsData, object entity, DataGridViewCellStyle style = null)
        {
            foreach (var cellData in cellsData)
            {
                // Each cell is found by column name, so every GridCellData.Id must match the Name
                // of an existing column.
                var cell = _grid.Rows[rowIndex].Cells[cellData.Id];
                cell.Value = cellData.Value;
                // A null Style keeps the style the cell already has. ReadOnly, by contrast, is
                // always overwritten.
                if (cellData.Style != null)
                    cell.Style = cellData.Style;
                cell.ReadOnly = cellData.ReadOnly;
            }

            // Storing the entity here is what GetRowData, Selected and SelectedData later return.
            _grid.Rows[rowIndex].Tag = entity;

            if (style != null)
                _grid.Rows[rowIndex].DefaultCellStyle = style;
        }

        protected void UpdateRow(int rowIndex, DataGridViewCellStyle style)
        {
            _grid.Rows[rowIndex].DefaultCellStyle = style;
        }

        public void Clear()
        {
            _grid.SelectionChanged -= OnIndexChanged;
            _grid.Rows.Clear();
            _grid.SelectionChanged += OnIndexChanged;
        }

        public void ClearColumns()
        {
            _grid.Columns.Clear();
        }

        protected void SetColumnName(int columnIndex, string columnName)
        {
            _grid.Columns[columnIndex].Name = columnName;
            _grid.Columns[columnIndex].HeaderText = columnName;
        }
        
        public int SelectedRowIndex
        {
            get
            {
                if (_grid.SelectedRows.Count == 0)
                    return -1;    //negative value means row is not selected
                           
                // With nothing selected this returns -1; otherwise it is the first entry of the
                // grid's SelectedRows collection.
                return _grid.SelectedRows[0].Index;
            }
        }
        
        public List<int> SelectedRowsIndex
        {
            get
            {
                var result = new List<int>();
                // Walks every row in order, so the indices come out ascending, for example [1, 4]
                // when rows 1 and 4 are selected.
                foreach (DataGridViewRow row in _grid.Rows)
                {
                    if (row.Selected)
                        result.Add(row.Index);
                }

                return result;
            }
        }

        public List<object> SelectedData
        {
            get
            {
                return _grid.Rows
                    .Cast<DataGridViewRow>()
                    .Where(r => r.Selected)
                    .Select(r => r.Tag)
                    .ToList();
            }
        }
        
        public object Selected
        {
            get
            {
                // Returns null both when no row is selected and when the selected row's Tag is
                // null.
                if (SelectedRowIndex != -1)
                    return GetRowData(SelectedRowIndex);
                return null;
            }
        }
        
        public int RowsCount => _grid.Rows.Count;

        protected object GetRowData(int rowIndex)
        {
            return _grid.Rows[rowIndex].Tag;
        }
        
        /// <summary>
        /// An empty list leaves any existing menu in place; a non-empty one replaces the whole
        /// strip, and OnContextMenuPopup runs each time the strip opens.
        /// </summary>
        protected void SetContextMenu(List<ToolStripMenuItem> contextMenu)
        {
            if (contextMenu.Count > 0)
            {
                // Disposing the old strip before replacing it means a repeated call does not leave
                // the previous strip behind.
                _grid.ContextMenuStrip?.Dispose();
                _grid.ContextMenuStrip = new ContextMenuStrip();
                _grid.ContextMenuStrip.Items.AddRange(contextMenu.ToArray());
                _grid.ContextMenuStrip.Opening += OnContextMenuPopup;
            }
        }

        protected void RemoveContextMenu()
        {
            // Only the items are removed. The strip stays attached along with its Opening handler,
            // so it still opens, just empty.
            if (_grid.ContextMenuStrip != null)
                _grid.ContextMenuStrip.Items.Clear();
        }

        protected void SetIndex(int index)
        {
            // An index at or past the last row is ignored. For example, with 3 rows, SetIndex(3)
            // does nothing.
            if (_grid.Rows.Count <= index)
                return;
            _grid.SelectionChanged -= OnIndexChanged;

            // In full-row selection, setting CurrentCell moves the grid's current position to this
            // row. If every cell is hidden, CurrentCell becomes null.
            var firstVisibleCell =
                _grid.Rows[index].Cells.Cast<DataGridViewCell>()
                    .FirstOrDefault(cell => cell.Visible == true);
            _grid.CurrentCell = firstVisibleCell;
            
            _grid.Rows[index].Selected = true;
            _grid.SelectionChanged += OnIndexChanged;
            // The handler was detached while the selection moved, so the hook is raised here
            // exactly once.
            OnIndexChanged(this, System.EventArgs.Empty);
        }

        protected void Sort(string columnName, ListSortDirection sortDirection)
        {
            // An unknown column name makes this a no-op instead of a sort.
            if (_grid.Columns[columnName] != null)
                _grid.Sort(_grid.Columns[columnName], sortDirection);
        }

        void OnMouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Double clicks on headers or on the empty area below the rows are ignored. Only a
            // double click on a cell reaches the hook.
            if (_grid.HitTest(e.X, e.Y).Type != DataGridViewHitTestType.Cell)
                return;
            
            OnDoubleClick(this, System.EventArgs.Empty);
        }
        
        void OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Suppressing the key press keeps the grid's own Enter handling from running
                // alongside the hook.
                e.SuppressKeyPress = true;
                OnEnterPress(this, System.EventArgs.Empty);
            }
            
            // This check is independent of the Enter check above, so each key press raises at most
            // one of the two hooks.
            if (e.KeyCode == Keys.Delete)
            {
                e.SuppressKeyPress = true;
                OnDeletePress(this, System.EventArgs.Empty);
            }
        }
        
        protected void SetProperties(GridProperties properties)
        {
            _grid.MultiSelect = properties.MultiSelect;
            // AutoSize true stretches the columns to fill the width; false leaves column widths as
            // they are set.
            _grid.AutoSizeColumnsMode = properties.AutoSize ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
        }


        /// <summary>
        /// Sets up the grid with full-row selection, single selection, no row headers, and no
        /// adding, deleting or resizing of rows by the user.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            this._grid = new DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
            this.SuspendLayout();
            // 
            // _grid
            // 
            this._grid.AllowUserToAddRows = false;
            this._grid.AllowUserToDeleteRows = false;
            this._grid.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            this._grid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this._grid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this._grid.BackgroundColor = System.Drawing.SystemColors.Window;
            this._grid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._grid.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.Padding = new System.Windows.Forms.Padding(2,5,2,5);
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this._grid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this._grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.FromArgb(50, 197, 233);
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this._grid.DefaultCellStyle = dataGridViewCellStyle3;
            this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._grid.EnableHeadersVisualStyles = false;
            this._grid.GridColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this._grid.Location = new System.Drawing.Point(0, 0);
            this._grid.MultiSelect = false;
            this._grid.Name = "_grid";
            this._grid.RowHeadersVisible = false;
            this._grid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this._grid.ShowCellErrors = false;
            this._grid.ShowCellToolTips = false;
            this._grid.ShowEditingIcon = false;
            this._grid.ShowRowErrors = false;
            this._grid.Size = new System.Drawing.Size(800, 200);
            this._grid.TabIndex = 0;
            this._grid.ColumnHeadersDefaultCellStyle.Padding = new Padding(2, 5, 2, 5);
            // 
            // GridPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._grid);
            this.Name = "GridPanel";
            this.Size = new System.Drawing.Size(322, 224);
            ((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
            this.ResumeLayout(false);

        }

        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        private readonly System.ComponentModel.IContainer components;

        protected void HideColumns()
        {
            // Hides every column. Callers then show the ones they need through SetColumnVisible.
            foreach (DataGridViewColumn column in _grid.Columns)
                column.Visible = false;
        }

        protected List<string> GetColumnNames()
        {
            return _grid.Columns.Cast<DataGridViewColumn>().Select(column => column.Name).ToList();
        }

        protected bool IsColumnVisible(string columnName)
        {
            // Unlike SetColumnVisible, this does not check for an unknown name, so callers should
            // confirm the column with ColumnExists first.
            return _grid.Columns[columnName].Visible;
        }
        
        protected virtual void SetColumnVisible(string columnName, bool visible)
        {
            var column = _grid.Columns[columnName];
            // Names that do not exist are skipped silently.
            if (column != null)
                column.Visible = visible;
        }

        /// <summary>
        /// Checks if a column is actually present in the grid.
        /// To avoid certain crashes, the code might input a column name which doesn't exist.
        /// </summary>
        protected bool ColumnExists(string columnName)
        {
            return _grid.Columns[columnName] != null;
        }

        /// <summary>
        /// Each read builds a new style object, so a caller can change the one it gets without
        /// affecting other rows.
        /// </summary>
        protected DataGridViewCellStyle DefaultRowColorStyle => new DataGridViewCellStyle
            { ForeColor = System.Drawing.SystemColors.WindowText, BackColor = System.Drawing.SystemColors.Window };
    }
}
