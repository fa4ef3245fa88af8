namespace WinControls.Controls
{
    /// <summary>
    /// One column of a GridWrapper, known by its numeric id; Fill gives the column the spare width.
    /// </summary>
    public class ColumnData
    {
        public int Id { get; private set; }
        public ColumnTypes Type { get; private set; }
        public string Header { get; private set; }
        public int Width { get; private set; }
        public bool Fill { get; private set; }

        public ColumnData(int id, ColumnTypes type, string header, int width)
            : this(id, type, header, width, false)
        {
        }

        public ColumnData(int id, ColumnTypes type, string header, int width, bool fill)
        {
            Id = id;
            Type = type;
            Header = header;
            Width = width;
            Fill = fill;
        }
    }
}
