/*
 * Base for user controls that must react when their hosting form closes: at run time, once loaded,
 * a control hooks its parent form's FormClosing event to the overridable OnClose.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace WinControls.Controls;
public class BaseControl : UserControl
{
    protected BaseControl()
    {
        // In the designer no Load handler is attached, so OnLoad and OnClose never run there.
        if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
            return;

        Load += OnLoad;
    }

    protected virtual void OnLoad(object sender, EventArgs e)
    {
        if (ParentForm != null)
        {
            ParentForm.FormClosing += OnClose;
        }
    }

    protected virtual void OnClose(object sender, FormClosingEventArgs e)
    {

    }

    /// <summary>
    /// Does nothing once the control is disposed. It marshals to the UI thread only when a handle
    /// exists, and otherwise runs the action inline.
    /// </summary>
    protected void InvokeIfRequired(MethodInvoker action)
    {
        if (IsDisposed)
        {
            return;
        }

        if (InvokeRequired && IsHandleCreated)
        {
            Invoke(action);
        }
        else
        {
            action();
        }
    }
}
