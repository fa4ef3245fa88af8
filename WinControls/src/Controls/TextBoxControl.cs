/*
 * A single-line text box held at a fixed 28-pixel height, built from a borderless TextBox inside
 * two panels; the outer panel's color forms a border that changes with state. ReadOnly, Enabled
 * and DisableInput each keep a flag, and together these decide the inner box's ReadOnly; Redraw
 * recolors after state or focus changes. With WebBehavior on, the first keyboard focus or the
 * first click selects all the text, and leaving the box resets that. Click and TextChanged
 * subscriptions are forwarded to the inner controls, and Enter raises EnterKeyDownEvent.
 */
using System;
using System.Windows.Forms;
using WinControls.Controls;

namespace WinControls.Controls
{
  public class TextBoxControl : BaseControl
  {
    public const int DEFAULT_CONTROL_HEIGHT = 28;
    private bool _disabledInput;
    private bool _readOnly;
    /// <summary>
    /// Set once the text has been auto-selected, so that later mouse-ups in the same visit keep the
    /// user's caret; Leave clears it.
    /// </summary>
    private bool _alreadyFocused;
    private bool _enabled = true;
    private System.ComponentModel.IContainer components;
    private Panel panel2;
    private Panel panel1;
    protected TextBox textBox1;
    public override string Text
    {
      get => textBox1.Text;
      set => textBox1.Text = value;
    }

    public bool ReadOnly
    {
      get => this._readOnly;
      set
      {
        this._readOnly = value;
        // While disabled, or after DisableInput, the inner box stays read-only; the stored value
        // takes effect when Enabled turns back on.
        if (!this._enabled || this._disabledInput)
          return;
        this.textBox1.ReadOnly = value;
        this.Redraw();
      }
    }

    public bool Enabled
    {
      get => this._enabled;
      set
      {
        this._enabled = value;
        // Disabling forces read-only; re-enabling clears it only when ReadOnly is false and input
        // was not disabled, keeping both flags independent.
        if (!this._enabled)
          this.textBox1.ReadOnly = true;
        if (this._enabled && !this._readOnly && !this._disabledInput)
          this.textBox1.ReadOnly = false;
        this.Redraw();
      }
    }

    public bool WebBehavior { get; set; }

    /// <summary>
    /// Adds the handler to this control, to the inner box and to both panels, so a click anywhere
    /// on the control reaches it; remove mirrors add exactly.
    /// </summary>
    public event EventHandler Click
    {
      add
      {
        base.Click += value;
        this.textBox1.Click += value;
        this.panel2.Click += value;
        this.panel1.Click += value;
      }
      remove
      {
        base.Click -= value;
        this.textBox1.Click -= value;
        this.panel2.Click -= value;
        this.panel1.Click -= value;
      }
    }

    /// <summary>
    /// The text lives in the inner box, so subscribers must also be attached there to see typing.
    /// </summary>
    public event EventHandler TextChanged
    {
      add
      {
        base.TextChanged += value;
        this.textBox1.TextChanged += value;
      }
      remove
      {
        base.TextChanged -= value;
        this.textBox1.TextChanged -= value;
      }
    }

    public event EventHandler<EventArgs> EnterKeyDownEvent;

    public TextBoxControl()
    {
      this.WebBehavior = true;
      this.InitializeComponent();
      this.textBox1.BackColor = System.Drawing.Color.White;
      this.panel1.BorderStyle = BorderStyle.None;
      this.panel2.BorderStyle = BorderStyle.None;
      this.panel2.BackColor = System.Drawing.Color.White;
      this.panel1.BackColor = System.Drawing.Color.White;
      this.panel2.BackColor = System.Drawing.Color.FromArgb(204, 204, 204);
      this.textBox1.GotFocus += new EventHandler(this.OnGotFocus);
      this.textBox1.LostFocus += new EventHandler(this.OnLostFocus);
      this.textBox1.MouseUp += new MouseEventHandler(this.OnMouseUp);
      this.textBox1.Leave += new EventHandler(this.OnLeave);
      this.textBox1.KeyDown += new KeyEventHandler(this.OnKeyDownHandler);
    }

    /// <summary>
    /// Assigning Size passes through SetBoundsCore, so the outer control only resizes when the
    /// height is 28. The panels take the given size with a 1-pixel inset, and the box is centered
    /// vertically again.
    /// </summary>
    public void SetSize(int width, int height)
    {
      System.Drawing.Size size = new System.Drawing.Size(width, height);
      Size = size;
      this.panel2.Size = size;
      this.panel1.Size = new System.Drawing.Size(size.Width - 2, size.Height - 2);
      this.textBox1.Location = new System.Drawing.Point(8, this.CalculateTextBoxLocation(height));
    }

    public void SetTextColor(System.Drawing.Color textColor) => this.textBox1.ForeColor = textColor;

    /// <summary>
    /// No setter ever clears this flag, so the box stays read-only from here on and Redraw stops
    /// recoloring.
    /// </summary>
    public void DisableInput()
    {
      this._disabledInput = true;
      this.textBox1.ReadOnly = true;
    }

    private void OnGotFocus(object sender, EventArgs e)
    {
      this.Redraw();
      if (!this.WebBehavior || Control.MouseButtons != MouseButtons.None)
        return;
      this.textBox1.SelectAll();
      this._alreadyFocused = true;
    }

    private void OnLeave(object sender, EventArgs e)
    {
      if (!this.WebBehavior)
        return;
      this._alreadyFocused = false;
    }

    private void OnMouseUp(object sender, MouseEventArgs e)
    {
      // Select all on the first click only when nothing is already selected; a click-drag leaves a
      // nonzero SelectionLength, and that selection is kept.
      if (!this.WebBehavior || this._alreadyFocused || this.textBox1.SelectionLength != 0)
        return;
      this._alreadyFocused = true;
      this.textBox1.SelectAll();
    }

    private void OnLostFocus(object sender, EventArgs e) => this.Redraw();

    private void OnKeyDownHandler(object sender, KeyEventArgs e)
    {
      if (e.KeyCode != Keys.Return)
        return;
      this.EnterKeyDownEvent?.Invoke(this, System.EventArgs.Empty);
    }

    private void Redraw()
    {
      if (this._disabledInput)
        return;
      if (this._enabled)
      {
        this.textBox1.ForeColor = System.Drawing.Color.Black;
        if (this.textBox1.ContainsFocus)
        {
          if (this.textBox1.ReadOnly)
            this.panel2.BackColor = System.Drawing.Color.FromArgb(204, 204, 204);
          else
            this.panel2.BackColor = System.Drawing.Color.FromArgb(0, 120, 215);
        }
        else if (this.textBox1.ReadOnly)
          this.panel2.BackColor = System.Drawing.Color.FromArgb(204, 204, 204);
        else
          this.panel2.BackColor = System.Drawing.Color.FromArgb(122, 122, 122);
      }
      else
      {
        this.panel2.BackColor = System.Drawing.Color.FromArgb(204, 204, 204);
        this.textBox1.ForeColor = System.Drawing.Color.FromArgb(173, 178, 181);
      }
    }

    public int CalculateTextBoxLocation(int height)
    {
      // Centers the box vertically: for height 28, box height 16 and panel1 at X 1, the result is
      // (28 − (16 + 2)) / 2 = 5.
      return (height - (this.textBox1.Size.Height + this.panel1.Location.X * 2)) / 2;
    }

    protected override void SetBoundsCore(
      int x,
      int y,
      int width,
      int height,
      BoundsSpecified specified)
    {
      // Any bounds call that specifies a height other than 28 is dropped entirely, including x, y
      // and width; every other call goes through with the height forced to 28.
      if ((specified & BoundsSpecified.Height) != BoundsSpecified.None && height != DEFAULT_CONTROL_HEIGHT)
        return;
      base.SetBoundsCore(x, y, width, DEFAULT_CONTROL_HEIGHT, specified);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.panel2 = new Panel();
      this.panel1 = new Panel();
      this.textBox1 = new TextBox();
      this.panel2.SuspendLayout();
      this.panel1.SuspendLayout();
      this.SuspendLayout();
      this.panel2.Controls.Add(this.panel1);
      this.panel2.Dock = DockStyle.Fill;
      this.panel2.Location = new System.Drawing.Point(0, 0);
      this.panel2.Name = "panel2";
      this.panel2.Size = new System.Drawing.Size(219, DEFAULT_CONTROL_HEIGHT);
      this.panel2.TabIndex = 0;
      this.panel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      this.panel1.Controls.Add(this.textBox1);
      this.panel1.Location = new System.Drawing.Point(1, 1);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(217, 26);
      this.panel1.TabIndex = 0;
      this.textBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      this.textBox1.BorderStyle = BorderStyle.None;
      this.textBox1.Size = new System.Drawing.Size(197, 16);
      this.textBox1.Location = new System.Drawing.Point(8, this.CalculateTextBoxLocation(DEFAULT_CONTROL_HEIGHT));
      this.textBox1.Name = "textBox1";
      this.textBox1.TabIndex = 0;
      this.AutoScaleDimensions = new System.Drawing.SizeF(7f, 15f);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.panel2);
      this.Name = "TextBoxControl";
      this.Size = new System.Drawing.Size(219, DEFAULT_CONTROL_HEIGHT);
      this.panel2.ResumeLayout(false);
      this.panel1.ResumeLayout(false);
      this.panel1.PerformLayout();
      this.ResumeLayout(false);
    }
  }
}
