using System.Windows.Forms;

namespace WinControls.Controls
{
    /// <summary>
    /// The face of ComboboxControl: the chosen item's text in a bordered box.
    /// </summary>
    public class ComboLabelControl : Label
    {
        public ComboLabelControl()
        {
            AutoSize = false;
            BorderStyle = BorderStyle.FixedSingle;
            BackColor = SystemColors.Window;
            TextAlign = ContentAlignment.MiddleLeft;
        }
    }
}
