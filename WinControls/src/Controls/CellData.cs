/*
 * Carries a cell's value keyed by an integer column id plus an optional RowStyle, all set only at
 * construction.
 */
namespace WinControls.Controls
{
    public class CellData
    {
        public int ColumnId { get; private set; }

        public object Value { get; private set; }

        public RowStyle? Style { get; private set; }

        /// <summary>
        /// This overload leaves Style null.
        /// </summary>
        public CellData(int columnId, object value)
        {
            ColumnId = columnId;
            Value = value;
        }

        public CellData(int columnId, object value, RowStyle style)
        {
            ColumnId = columnId;
            Value = value;
            Style = style;
        }
    }
}
