/*
 * Empty BaseControl subclass whose load and close overrides only pass through to the base. It
 * keeps the parent-form FormClosing hookup without adding behaviour.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WinControls.Controls;

namespace WinControls;
public class UserControl1 : BaseControl
{
    private IContainer components;

    public UserControl1()
    {
        InitializeComponent();
    }

    protected override void OnLoad(object sender, EventArgs e)
    {
        base.OnLoad(sender, e);
    }

    protected override void OnClose(object sender, FormClosingEventArgs e)
    {
        base.OnClose(sender, e);
    }

    protected override void Dispose(bool disposing)
    { 
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Sets font-based scaling and an 800 by 450 client size, and adds no child controls.
    /// </summary>
    private void InitializeComponent()
    {
        components = new Container();
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(800, 450);
    }

    #endregion
}
