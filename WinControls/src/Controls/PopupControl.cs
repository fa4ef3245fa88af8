using System.Windows.Forms;

namespace WinControls.Controls
{
    /// <summary>
    /// Drop-down window that holds one control just under an anchor control; it closes on Close or
    /// when the user clicks outside it.
    /// </summary>
    public class PopupControl : ToolStripDropDown
    {
        /// <summary>
        /// The popup keeps its content's size; it has no grip, so only false is supported.
        /// </summary>
        public bool Resizable { get; set; }

        public PopupControl(Control content)
        {
            AutoSize = false;
            Padding = Padding.Empty;
            Size = content.Size;
            Items.Add(new ToolStripControlHost(content) { AutoSize = false, Margin = Padding.Empty, Padding = Padding.Empty, Size = content.Size });
        }

        public void Show(Control anchor)
        {
            Show(anchor, new Point(0, anchor.Height));
        }
    }
}
