/*
 * Holds optional foreground and background colors as strings, for normal and selected rows; the
 * constructor sets all four to null.
 */
namespace WinControls.Controls
{
    public class RowStyle
    {
        public string? ForeColor { get; set; }

        public string? BackColor { get; set; }

        public string? SelectionForeColor { get; set; }

        public string? SelectionBackColor { get; set; }

        public RowStyle()
        {
            ForeColor = null;
            BackColor = null;
            SelectionForeColor = null;
            SelectionBackColor = null;
        }
    }
}
