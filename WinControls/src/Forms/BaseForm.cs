/*
 * Concrete form base that fills the abstract load hook with no action and keeps the inherited
 * close handling.
 */
using System;
using System.Windows.Forms;

namespace WinControls.Forms;
public class BaseForm : _BaseForm
{
    protected override void OnLoad(object sender, EventArgs e)
    {
        
    }

    protected override void OnClose(object sender, FormClosingEventArgs e)
    {
        base.OnClose(sender, e);
    }
}
