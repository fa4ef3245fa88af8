/*
 * Lets callers work with a BaseGrid by row id and column id instead of by position. Every id-based
 * operation goes through GetRowIndex, which scans the rows for a Tag whose RowData.Id matches and
 * throws if none does. Columns come from ColumnData, and each column's name is its id as text, so
 * cells are found with columnId.ToString(). Mouse handlers turn a left click on a row into
 * ClickEvent carrying the row id. A right click shows a context menu built from the virtual
 * OnContextMenu or OnColumnContextMenu, and no menu appears when these return an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WinControls.Components;

namespace WinControls.Controls
{
    /// <summary>
    /// BaseGrid addressed by ids: each column is named after its numeric id, and each row keeps
    /// its RowData in the row Tag, so rows are found by RowData.Id whatever their position.
    /// </summary>
    public abstract class GridWrapper : BaseGrid
    {
        /// <summary>
        /// This static blank 1x1 bitmap is shared by every instance and stands in for null image
        /// values.
        /// </summary>
        private static readonly Bitmap EmptyImage = new Bitmap(1, 1);

        public event EventHandler DeletePressEvent;
        public event EventHandler<EventArgsBase> ClickEvent;

        protected GridWrapper()
        {
            _grid.CellMouseUp += OnCellMouseUp;
            _grid.CellMouseDown += OnCellMouseDown;
            _grid.ColumnHeaderMouseClick += OnColumnHeaderMouseClick;
            // A check box cell is committed at once, so CellValueChanged follows each click.
            _grid.CurrentCellDirtyStateChanged += OnCurrentCellDirtyStateChanged;
            _grid.CellFormatting += OnCellFormatting;
        }

        /// <summary>
        /// Columns are added in list order; only Checkbox cells can be changed by the user.
        /// </summary>
        public void CreateColumns(List<ColumnData> columns)
        {
            // Each ColumnData becomes a DataGridView column through CreateColumn, and the array
            // goes to BaseGrid's overload.
            CreateColumns(columns.Select(CreateColumn).ToArray());
        }

        public void SetColumnVisible(int columnId, bool visible)
        {
            SetColumnVisible(columnId.ToString(), visible);
        }

        public void AddRow(RowData row)
        {
            // The RowData goes along with the cells so that it ends up as the row's Tag, which
            // GetRowIndex, RowIds and SelectedId read.
            AddRow(GetCells(row), row);
        }

        public void InsertRowBefore(int id, RowData row)
        {
            // The new row takes the target's index and pushes the target down. An unknown id
            // throws before anything is inserted.
            InsertRow(GetRowIndex(id), GetCells(row), row);
        }

        public void InsertRowAfter(int id, RowData row)
        {
            // After the last row, GetRowIndex + 1 equals the row count, which appends the new row.
            InsertRow(GetRowIndex(id) + 1, GetCells(row), row);
        }

        public void UpdateRow(RowData row)
        {
            // The row is found by the RowData's own Id, so that id must already be in the grid.
            // Its cells are rebuilt, read-only flags included.
            UpdateRow(GetRowIndex(row.Id), GetCells(row), row);
        }

        public new void DeleteRow(int id)
        {
            // new hides BaseGrid.DeleteRow(int) instead of overriding it. A call made through a
            // BaseGrid reference therefore treats the int as a row index, not an id.
            base.DeleteRow(GetRowIndex(id));
        }

        /// <summary>
        /// Only the value changes; the cell stays as editable as it was.
        /// </summary>
        public void UpdateCell(int id, CellData cell)
        {
            SetCellValue(id, cell.ColumnId, cell.Value);
        }

        public object GetCellValue(int id, int columnId)
        {
            // The cell is found by column name, which CreateColumn set to the numeric id as text.
            return _grid.Rows[GetRowIndex(id)].Cells[columnId.ToString()].Value;
        }

        public void SetCellValue(int id, int columnId, object value)
        {
            _grid.Rows[GetRowIndex(id)].Cells[columnId.ToString()].Value = value;
        }

        public RowData GetRow(int id)
        {
            return (RowData)GetRowData(GetRowIndex(id));
        }

        /// <summary>
        /// Row ids in display order.
        /// </summary>
        public List<int> RowIds => _grid.Rows.Cast<DataGridViewRow>().Select(row => ((RowData)row.Tag).Id).ToList();

        /// <summary>
        /// SelectedRowIndex of -1 means no row is selected, and null is returned.
        /// </summary>
        public int? SelectedId => SelectedRowIndex == -1 ? null : ((RowData)GetRowData(SelectedRowIndex)).Id;

        public void SetRowSelected(int id)
        {
            SetIndex(GetRowIndex(id));
        }

        protected virtual List<ContextMenuItem> OnContextMenu(int rowId)
        {
            return new List<ContextMenuItem>();
        }

        protected virtual List<ContextMenuItem> OnColumnContextMenu(int columnId)
        {
            return new List<ContextMenuItem>();
        }

        protected override void OnDeletePress(object sender, EventArgs e)
        {
            DeletePressEvent?.Invoke(this, e);
        }

        /// <summary>
        /// The scan is linear in the row count. With duplicate ids, the first row in display order
        /// wins.
        /// </summary>
        private int GetRowIndex(int id)
        {
            foreach (DataGridViewRow row in _grid.Rows)
            {
                if (((RowData)row.Tag).Id == id)
                {
                    return row.Index;
                }
            }

            throw new ApplicationException($"Row {id} not found");
        }

        private DataGridViewColumn CreateColumn(ColumnData data)
        {
            DataGridViewColumn column;
            if (data.Type == ColumnTypes.Checkbox)
            {
                column = new DataGridViewCheckBoxColumn();
            }
            else if (data.Type == ColumnTypes.Image)
            {
                column = new DataGridViewImageColumn();
            }
            else
            {
                column = new DataGridViewTextBoxColumn();
            }

            column.Name = data.Id.ToString();
            column.HeaderText = data.Header;
            column.Width = data.Width;
            column.SortMode = DataGridViewColumnSortMode.NotSortable;
            // Only Fill columns stretch into the spare width. Other columns keep their given
            // Width, and no column can be sorted.
            column.AutoSizeMode = data.Fill ? DataGridViewAutoSizeColumnMode.Fill : DataGridViewAutoSizeColumnMode.None;
            return column;
        }

        private GridCellData[] GetCells(RowData row)
        {
            return row.Cells.Select(GetCell).ToArray();
        }

        private GridCellData GetCell(CellData cell)
        {
            // Only cells in check box columns are left editable, and every other cell is created
            // read-only.
            var readOnly = !(_grid.Columns[cell.ColumnId.ToString()] is DataGridViewCheckBoxColumn);
            return new GridCellData(cell.ColumnId.ToString(), cell.Value, null, readOnly);
        }

        private void OnCurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Committing only when the cell is dirty keeps non-check-box edits open until the user
            // ends them.
            if (_grid.IsCurrentCellDirty && _grid.CurrentCell is DataGridViewCheckBoxCell)
            {
                _grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// An empty image cell shows nothing rather than the "missing image" cross.
        /// </summary>
        private void OnCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // A null value is replaced only in image columns. Text and check box cells keep their
            // null.
            if (e.Value == null && _grid.Columns[e.ColumnIndex] is DataGridViewImageColumn)
            {
                e.Value = EmptyImage;
                e.FormattingApplied = true;
            }
        }

        /// <summary>
        /// Raised on mouse up, once the clicked row is selected.
        /// </summary>
        private void OnCellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && e.RowIndex >= 0)
            {
                // RowIndex -1 is the header row, so header clicks raise no ClickEvent.
                ClickEvent?.Invoke(this, new EventArgsBase(((RowData)GetRowData(e.RowIndex)).Id));
            }
        }

        /// <summary>
        /// A right click on a row selects it first, since the menu handlers act on SelectedId.
        /// </summary>
        private void OnCellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && e.RowIndex >= 0)
            {
                SetIndex(e.RowIndex);
                ShowMenu(OnContextMenu(((RowData)GetRowData(e.RowIndex)).Id));
            }
        }

        /// <summary>
        /// A right click on a header asks for that column's menu; Mono raises no CellMouseDown for
        /// a header.
        /// </summary>
        private void OnColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && e.ColumnIndex >= 0)
            {
                // The column name is parsed back into the id it was created from in CreateColumn.
                ShowMenu(OnColumnContextMenu(int.Parse(_grid.Columns[e.ColumnIndex].Name)));
            }
        }

        private void ShowMenu(List<ContextMenuItem> items)
        {
            // The base versions of both virtual menu methods return an empty list, so no menu is
            // shown unless a subclass adds items.
            if (items.Count == 0)
            {
                return;
            }

            var menu = new ContextMenuStrip();
            menu.Items.AddRange(items.Select(CreateMenuItem).ToArray());
            // A new strip is built for each click and placed at the pointer, converted to grid
            // coordinates.
            menu.Show(_grid, _grid.PointToClient(Cursor.Position));
        }

        private static ToolStripItem CreateMenuItem(ContextMenuItem item)
        {
            if (item.Type == ContextMenuItemType.Separator)
            {
                return new ToolStripSeparator();
            }

            var menuItem = new ToolStripMenuItem(item.Text, item.Icon, item.Handler)
            {
                ShortcutKeyDisplayString = item.ShortcutText,
                Enabled = item.Enabled
            };
            // Sub items are built by this same method, so menus can be nested to any depth.
            if (item.SubItems != null)
            {
                menuItem.DropDownItems.AddRange(item.SubItems.Select(CreateMenuItem).ToArray());
            }

            return menuItem;
        }
    }
}
