/*
 * Message box outcomes; the default value 0 is Yes.
 */
using System.Windows.Forms;

namespace WinControls.Forms
{
    public enum MessageBoxResult
    {
        Yes = 0,
        No = 1,
        Cancel = 2,
        Ok = 3
    }
}
