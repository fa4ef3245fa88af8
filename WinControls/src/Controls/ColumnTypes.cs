/*
 * Column value kinds numbered from 0, so the default value of this enum is Date.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WinControls.Controls
{
    public enum ColumnTypes
    {
        Date = 0,

        Text = 1,

        Money = 2,

        Number = 3,

        Integer = 4,

        Checkbox = 5,

        DateTime = 6,

        Image = 7
    }
}
