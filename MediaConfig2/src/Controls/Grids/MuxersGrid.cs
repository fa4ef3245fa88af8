/*
 * Lists muxers as name/description rows and reports which one the user picked. LoadData replaces
 * all rows, stores each GridData object as its row's Tag and selects the first row when the list
 * is not empty. SelectedItem reads that Tag back from the selected row, or returns null when no
 * row is selected.
 */
using MediaConfig2.UiComponents;
using WinControls.Controls;

namespace MediaConfig2.Controls.Grids
{
    public class MuxersGrid : GridWrapper
    {
        public enum Column
        {
            /// <summary>
            /// The Codec column displays GridData.Name.
            /// </summary>
            Codec = 1,
            Description
        }

        public class GridData
        {
            public string Name        { get; }
            public string Description { get; }

            public GridData(string name, string description)
            {
                Name        = name;
                Description = description;
            }
        }
        
        public GridData SelectedItem
        {
            get
            {
                return SelectedId.HasValue ? (GridData) GetRow(SelectedId.Value).Tag : null;
            }
        }

        public MuxersGrid()
        {
            List<ColumnData> colData = new List<ColumnData>
            {
                new ColumnData((int)Column.Codec,       ColumnTypes.Text, "Name",        150),
                new ColumnData((int)Column.Description, ColumnTypes.Text, "Description", 250, true)
            };
            CreateColumns(colData);
        }

        public void LoadData(List<GridData> data)
        {
            Clear();
            // Row ids follow the list order, starting at 0 after Clear.
            int id = 0;
            foreach (GridData item in data)
            {
                List<CellData> cells = GenerateCellData(item);
                // The GridData is kept as the row's Tag so that SelectedItem can return it without
                // rebuilding it from cells.
                RowData row   = new RowData(id++, cells, null, item);
                AddRow(row);
            }
            
            if (data.Count != 0)
            {
                SetIndex(0);
            }
        }

        private List<CellData> GenerateCellData(GridData data)
        {
            return new List<CellData>
            {
                new CellData((int)Column.Codec,       data.Name),
                new CellData((int)Column.Description, data.Description)
            };
        }
    }
}
