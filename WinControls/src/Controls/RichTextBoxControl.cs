/*
 * Wraps a borderless RichTextBox inside two panels so that the outer panel's back color, showing
 * through a one-pixel gap, works as a border that reflects focus, read-only and enabled state.
 * ReadOnly and Enabled each keep their own flag and combine them into the inner box's ReadOnly.
 * Every change to either, and every focus gain or loss, ends in Redraw to recolor. On each text
 * change the box checks whether its vertical scroll bar has appeared or vanished and shifts its
 * width by 6 pixels to match.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using WinControls.Controls;

namespace WinControls.Controls
{
  public class RichTextBoxControl : BaseControl
  {
    /// <summary>
    /// Native call that VerticalScrollBarVisible uses to read the inner box's window style bits.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
    private static extern int GetWindowLong(IntPtr hWnd, int index);
    private bool _readOnly;
    private bool _alreadyFocused;
    private bool _enabled = true;
    private bool _scrollVisible;
    private System.ComponentModel.IContainer components;
    private Panel panel1;
    private Panel panel2;
    private RichTextBox richTextBox1;
    public RichTextBox Control => richTextBox1;

    public override string Text
    {
      get => richTextBox1.Text;
      set => richTextBox1.Text = value;
    }

    public bool ReadOnly
    {
      get => this._readOnly;
      set
      {
        this._readOnly = value;
        // While disabled, only the flag is recorded, and the box stays read-only; the Enabled
        // setter applies the stored value later.
        if (!this._enabled)
          return;
        this.richTextBox1.ReadOnly = value;
        this.Redraw();
      }
    }

    public bool Enabled
    {
      get => this._enabled;
      set
      {
        this._enabled = value;
        // Disabling always forces the inner box read-only, but enabling makes it editable again
        // only when ReadOnly is false.
        if (!this._enabled)
          this.richTextBox1.ReadOnly = true;
        if (this._enabled && !this._readOnly)
          this.richTextBox1.ReadOnly = false;
        this.Redraw();
      }
    }

    public bool WebBehavior { get; set; }

    public RichTextBoxControl()
    {
      this.WebBehavior = true;
      this.InitializeComponent();
      this.panel1.BorderStyle = BorderStyle.None;
      this.panel2.BorderStyle = BorderStyle.None;
      this.panel1.BackColor = System.Drawing.Color.White;
      this.panel2.BackColor = System.Drawing.Color.White;
      // This gray replaces the white set two lines above and is the starting border color before
      // any Redraw.
      this.panel1.BackColor = System.Drawing.Color.FromArgb(204, 204, 204);
      this.richTextBox1.GotFocus += new EventHandler(this.OnGotFocus);
      this.richTextBox1.LostFocus += new EventHandler(this.OnLostFocus);
      this.richTextBox1.TextChanged += new EventHandler(this.OnTextChanged);
    }

    private void OnTextChanged(object sender, EventArgs e)
    {
      // _scrollVisible remembers the last state seen, so the width changes once per transition:
      // the bar appears and the width grows by 6, it disappears and the width shrinks by 6, which
      // returns it to where it started.
      if (!this._scrollVisible && this.VerticalScrollBarVisible())
      {
        this.richTextBox1.Width += 6;
        this._scrollVisible = true;
      }
      else if (this._scrollVisible && !this.VerticalScrollBarVisible())
      {
        this.richTextBox1.Width -= 6;
        this._scrollVisible = false;
      }
    }

    private void OnGotFocus(object sender, EventArgs e)
    {
      this.Redraw();
      // Select all only when focus arrived with no mouse button held, as with Tab, so that a click
      // keeps its own caret position.
      if (!this.WebBehavior || System.Windows.Forms.Control.MouseButtons != MouseButtons.None)
        return;
      this.richTextBox1.SelectAll();
      this._alreadyFocused = true;
    }

    private void OnLostFocus(object sender, EventArgs e) => this.Redraw();

    private void Redraw()
    {
      if (this._enabled)
      {
        this.richTextBox1.ForeColor = System.Drawing.Color.Black;
        this.richTextBox1.BackColor = System.Drawing.Color.White;
        // The border uses the focus color only when the box is focused and editable, light gray
        // when it is read-only, and darker gray when it is unfocused and editable.
        if (this.richTextBox1.ContainsFocus)
        {
          if (this.richTextBox1.ReadOnly)
            this.panel1.BackColor = System.Drawing.Color.FromArgb(204, 204, 204);
          else
            this.panel1.BackColor = System.Drawing.Color.FromArgb(0, 120, 215);
        }
        else if (this.richTextBox1.ReadOnly)
          this.panel1.BackColor = System.Drawing.Color.FromArgb(204, 204, 204);
        else
          this.panel1.BackColor = System.Drawing.Color.FromArgb(122, 122, 122);
      }
      else
      {
        this.panel1.BackColor = System.Drawing.Color.FromArgb(204, 204, 204);
        this.richTextBox1.ForeColor = System.Drawing.Color.FromArgb(173, 178, 181);
      }
    }

    private bool VerticalScrollBarVisible()
    {
      // Tests a single bit of the style value that GetWindowLong returns; a nonzero result means
      // the bar is shown.
      return (GetWindowLong(this.richTextBox1.Handle, -16) & 2097152) != 0;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.panel1 = new Panel();
      this.panel2 = new Panel();
      this.richTextBox1 = new RichTextBox();
      this.panel1.SuspendLayout();
      this.panel2.SuspendLayout();
      this.SuspendLayout();
      this.panel1.Controls.Add(this.panel2);
      this.panel1.Dock = DockStyle.Fill;
      this.panel1.Location = new System.Drawing.Point(0, 0);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(150, 150);
      this.panel1.TabIndex = 0;
      this.panel2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      this.panel2.Controls.Add(this.richTextBox1);
      this.panel2.Location = new System.Drawing.Point(1, 1);
      this.panel2.Name = "panel2";
      this.panel2.Size = new System.Drawing.Size(148, 148);
      this.panel2.TabIndex = 0;
      this.richTextBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      this.richTextBox1.BorderStyle = BorderStyle.None;
      this.richTextBox1.Location = new System.Drawing.Point(8, 5);
      this.richTextBox1.Name = "richTextBox1";
      this.richTextBox1.Size = new System.Drawing.Size(133, 138);
      this.richTextBox1.TabIndex = 0;
      this.richTextBox1.Text = "";
      this.AutoScaleDimensions = new System.Drawing.SizeF(7f, 15f);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.panel1);
      this.Name = "RichTextBoxControl";
      this.Size = new System.Drawing.Size(150, 150);
      this.panel1.ResumeLayout(false);
      this.panel2.ResumeLayout(false);
      this.ResumeLayout(false);
    }
  }
}
