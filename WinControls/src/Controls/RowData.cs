using System.Collections.Generic;

namespace WinControls.Controls
{
    /// <summary>
    /// One row of a GridWrapper, known by its id; Tag is the caller's object kept with the row.
    /// </summary>
    public class RowData
    {
        public int Id { get; private set; }
        public List<CellData> Cells { get; private set; }
        public RowStyle? Style { get; private set; }
        public object? Tag { get; private set; }

        public RowData(int id, List<CellData> cells)
            : this(id, cells, null, null)
        {
        }

        public RowData(int id, List<CellData> cells, RowStyle? style, object? tag)
        {
            Id = id;
            Cells = cells;
            Style = style;
            Tag = tag;
        }
    }
}
