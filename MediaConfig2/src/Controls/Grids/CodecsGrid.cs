/*
 * Fills a grid with codecs. The constructor declares five columns by their Column ids, and
 * LoadData replaces every row with one row per CodecData, writing the decoding and encoding flags
 * as Yes or No.
 */
using MediaConfigComponents.Entities;
using WinControls.Controls;

namespace MediaConfig2.Controls.Grids
{
    /// <summary>
    /// Lists codecs, one row per codec, with its type and decoding and encoding flags.
    /// </summary>
    public class CodecsGrid : GridWrapper
    {
        /// <summary>
        /// These values are the column ids used in both ColumnData and CellData, numbered from 1 to
        /// 5.
        /// </summary>
        public enum Column
        {
            Codec = 1,
            Type,
            Description,
            Decoding,
            Encoding
        }

        public CodecsGrid()
        {
            // Description is the only Fill column, so it takes the spare width; the other columns
            // keep fixed widths.
            List<ColumnData> colData = new List<ColumnData>
            {
                new ColumnData((int)Column.Codec,       ColumnTypes.Text, "Name",        150),
                new ColumnData((int)Column.Type,        ColumnTypes.Text, "Type",        80),
                new ColumnData((int)Column.Description, ColumnTypes.Text, "Description", 250, true),
                new ColumnData((int)Column.Decoding,    ColumnTypes.Text, "Decoding",    80),
                new ColumnData((int)Column.Encoding,    ColumnTypes.Text, "Encoding",    80)
            };
            CreateColumns(colData);
        }

        public void LoadData(List<CodecData> data)
        {
            // Clearing first makes each load replace the rows rather than add to them. An empty
            // list leaves the grid empty.
            Clear();
            // Row ids restart at 0 on each load and follow list order, so the third codec gets id
            // 2.
            int id = 0;
            foreach (CodecData item in data)
            {
                AddRow(new RowData(id++, GenerateCellData(item)));
            }
        }

        private List<CellData> GenerateCellData(CodecData data)
        {
            // Each cell carries its column id, and the type is shown as its ToString text.
            return new List<CellData>
            {
                new CellData((int)Column.Codec,       data.Id),
                new CellData((int)Column.Type,        data.Type.ToString()),
                new CellData((int)Column.Description, data.Description),
                new CellData((int)Column.Decoding,    data.Decoding ? "Yes" : "No"),
                new CellData((int)Column.Encoding,    data.Encoding ? "Yes" : "No")
            };
        }
    }
}
