/*
 * Hosts a BaseControl in a form sized to it. The control fills the client area, the client size
 * matches the control's size, and the minimum size is the control's minimum plus the window
 * border. The form is placed at screen centre, centred on the given parent form, or left at the
 * default position. While PreventClosing is set, closing is refused and an error box is shown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WinControls.Controls;

namespace WinControls.Forms;
public class ContainerForm : BaseForm
{
    public enum Type
    {
        NonResizable,
        Normal,
    }

    public enum Positioning
    {
        CenterScreen,
        CenterParent,
        Default
    }

    public Form _initForm;
    private BaseControl _control;
    public new bool PreventClosing { get; set; }

    /// <summary>
    /// The chained constructor runs first and centres the form on the parent. NonResizable then
    /// fixes the border and removes the minimize and maximize boxes.
    /// </summary>
    public ContainerForm(Form parentForm, BaseControl control, string resourceId, string title, Type type) : this(parentForm, control, resourceId, title)
    {
        if(type == Type.NonResizable)
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
        }
        PreventClosing = false;
    }

    public ContainerForm(Form parentForm, BaseControl control, string resourceId, string title) : this(parentForm, control, resourceId, title, Positioning.CenterParent)
    {
    }
        
    public ContainerForm(Form parentForm, BaseControl control, string resourceId, string title, Positioning positioning)
    {
        SuspendLayout();
        _initForm = parentForm;

        // Border sizes are the outer size minus the client size. They are measured before
        // ClientSize changes and turn the control's minimum size into a window minimum.
        int borderWidth = (Width - ClientSize.Width);
        int borderHeight = (Height - ClientSize.Height);

        control.Dock = DockStyle.Fill;
        control.TabIndex = 0;
        _control = control;

        BackColor = SystemColors.Window;
        Controls.Add(control);
        Text = title;
        ClientSize = control.Size;
        MinimumSize = new Size(control.MinimumSize.Width + borderWidth, control.MinimumSize.Height + borderHeight);
        Name = resourceId;

        if (positioning == Positioning.CenterScreen)
        {
            StartPosition = FormStartPosition.CenterScreen;
        }
        else if (positioning == Positioning.CenterParent)
        {
            StartPosition = FormStartPosition.Manual;

            // Example: parent X 100, width 800, and this form 400 wide give x = 100 + 400 - 200 =
            // 300. A negative result is clamped to 0 so the corner never gets a negative
            // coordinate.
            int x = _initForm.Location.X + _initForm.Width / 2 - Width / 2;
            int y = _initForm.Location.Y + _initForm.Height / 2 - Height / 2;

            if (x < 0)
            {
                x = 0;
            }

            if (y < 0)
            {
                y = 0;
            }

            Location = new Point(x, y);
        }

        ResumeLayout(false);
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
    }

    /// <summary>
    /// Recomputes the minimum size from the current border thickness, so border changes made after
    /// construction are reflected.
    /// </summary>
    public void SetMinSize()
    {
        var borderWidth = Width - ClientSize.Width;
        var borderHeight = Height - ClientSize.Height;

        this.MinimumSize = new Size(_control.MinimumSize.Width + borderWidth, _control.MinimumSize.Height + borderHeight);
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
        // A close already cancelled by another handler is left alone, without the message.
        if (e.Cancel)
            return;

        // This is the PreventClosing declared here, separate from the base one. After Cancel is
        // set, base.OnFormClosing sees it and returns early.
        if (PreventClosing)
        {
            e.Cancel = true;
            MessageBoxForm.Show(ParentForm, "Error", "It's not possible to close this window now. Please wait until process is done.", MessageBoxIcons.Error, MessageBoxButtons.OK);
        }

        base.OnFormClosing(e);
    }
}
