/*
 * Describes one cell for BaseGrid's row methods. Id names the target column, Value is shown in the
 * cell, and a null Style leaves the cell's style as it is. The properties are set only by the
 * constructors, and the two shorter constructors make the cell read-only.
 */
using System.Windows.Forms;

namespace WinControls.Controls
{
    public class GridCellData {
        public string Id { get; private set; }
        public object Value { get; private set; }
        public DataGridViewCellStyle Style { get; private set; }
        public bool ReadOnly { get; private set; }
                
        public GridCellData(string id, object value) {
            Id = id;
            Value = value;
            Style = null;
            ReadOnly = true;
        }
        
        public GridCellData(string id, object value, DataGridViewCellStyle style) {
            Id = id;
            Value = value;
            Style = style;
            ReadOnly = true;
        }
        
        public GridCellData(string id, object value, DataGridViewCellStyle style, bool readOnly) {
            Id = id;
            Value = value;
            Style = style;
            ReadOnly = readOnly;
        }
    }
}
