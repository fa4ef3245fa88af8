/*
 * Fills a grid with containers. The constructor declares four columns by their Column ids, and
 * LoadData rebuilds all rows from a ContainerData list, showing the demuxing and muxing flags as
 * Yes or No.
 */
using MediaConfigComponents.Entities;
using WinControls.Controls;

namespace MediaConfig2.Controls.Grids
{
    /// <summary>
    /// Lists containers (formats), one row per container, with its demuxing and muxing flags.
    /// </summary>
    public class ContainersGrid : GridWrapper
    {
        /// <summary>
        /// Ids run from 1 to 4 and are shared by ColumnData and CellData.
        /// </summary>
        public enum Column
        {
            Container = 1,
            Description,
            Decoding,
            Encoding
        }

        public ContainersGrid()
        {
            // Only Description fills the remaining width.
            List<ColumnData> colData = new List<ColumnData>
            {
                new ColumnData((int)Column.Container,   ColumnTypes.Text, "Name",        150),
                new ColumnData((int)Column.Description, ColumnTypes.Text, "Description", 250, true),
                new ColumnData((int)Column.Decoding,    ColumnTypes.Text, "Decoding",    80),
                new ColumnData((int)Column.Encoding,    ColumnTypes.Text, "Encoding",    80)
            };
            CreateColumns(colData);
        }

        public void LoadData(List<ContainerData> data)
        {
            // Clear makes repeated loads replace the old rows; row ids start again at 0 in list
            // order.
            Clear();
            int id = 0;
            foreach (ContainerData item in data)
            {
                AddRow(new RowData(id++, GenerateCellData(item)));
            }
        }

        private List<CellData> GenerateCellData(ContainerData data)
        {
            // The cells are tied to their columns by id.
            return new List<CellData>
            {
                new CellData((int)Column.Container,   data.Id),
                new CellData((int)Column.Description, data.Description),
                new CellData((int)Column.Decoding,    data.Decoding ? "Yes" : "No"),
                new CellData((int)Column.Encoding,    data.Encoding ? "Yes" : "No")
            };
        }
    }
}
