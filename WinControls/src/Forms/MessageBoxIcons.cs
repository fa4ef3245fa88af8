/*
 * Icon kinds for message boxes, numbered from 0, so the default value is InputFailed.
 */
using System;
using System.Windows.Forms;

namespace WinControls.Forms
{
    public enum MessageBoxIcons
    {
        InputFailed = 0,

        Error = 1,

        Exception = 2,

        Confirmation = 3,

        Question = 4,

        Info = 5,

        Warning = 6
    }
}
