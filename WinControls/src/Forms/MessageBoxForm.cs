/*
 * Shows a modal message box whose title, description and creation time appear in a web-based text
 * control, with an icon and one to three buttons chosen by enum values. A public constructor
 * stores the choices and loads the text. OnLoad then centers the box on the calling form, sets the
 * icon image and labels the buttons. Each button handler, and Escape, maps the pressed button to a
 * MessageBoxResult in the public Result field and closes the form. The static Show overloads build
 * the form, block in ShowDialog and return Result once it closes, while a copy icon puts the same
 * text on the clipboard.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using WinControls.Controls.WebControls.Internal;
using WinControls.Properties;

namespace WinControls.Forms;
public class MessageBoxForm : BaseForm
{
    /// <summary>
    /// Stored by the constructor and read only in OnLoad, where the matching image is chosen.
    /// </summary>
    private MessageBoxIcons _iconType;
    /// <summary>
    /// Form to center over; may be null.
    /// </summary>
    private Form _initForm;
    /// <summary>
    /// Read in OnLoad to label buttons and in every click and Escape handler, so all of them must
    /// agree on which values are supported.
    /// </summary>
    private MessageBoxButtons _buttons;
    private int _width;
    private int _height;
    /// <summary>
    /// Built once in the constructor from the same strings passed to the text control.
    /// </summary>
    private string _toClipboard;

    /// <summary>
    /// Stays default(MessageBoxResult) until a button or Escape sets it.
    /// </summary>
    public MessageBoxResult Result;

    private IContainer components;
    private MessageBoxWebControl messageBoxWebControl1;
    private Button button3;
    private Button button2;
    private Button button1;
    private PictureBox pictureBox1;
    private PictureBox pictureBox2;

    /// <summary>
    /// Wires the button and copy handlers once; both public constructors chain here.
    /// </summary>
    private MessageBoxForm()
    {
        // Must run first, because the public constructor chains here and then calls LoadData on
        // the control created by it.
        InitializeComponent();
        // Clears the designer caption "MessageBoxForm"; the title is shown inside the text control
        // instead.
        Text = "";
        // Keeps the box above other windows, since Show gives ShowDialog no owner.
        TopMost = true;
        var toolTip = new ToolTip();
        toolTip.SetToolTip(pictureBox2, "Copy to clipboard");
        button1.Click += OnButton1Click;
        button2.Click += OnButton2Click;
        button3.Click += OnButton3Click;
        pictureBox2.Click += OnCopyToClipboard;
    }

    /// <summary>
    /// Uses a default outer size of 673 by 366, larger than the designer's client size of 657 by
    /// 327.
    /// </summary>
    public MessageBoxForm(Form initForm, string title, string description, MessageBoxIcons iconType, MessageBoxButtons buttons) : this(initForm, title, description, iconType, buttons, 673, 366)
    {
     
    }

    public MessageBoxForm(Form initForm, string title, string description, MessageBoxIcons iconType, MessageBoxButtons buttons, int width, int height) : this()
    {
        _iconType = iconType;
        // Taken once so the shown and the copied time always match.
        var time = DateTime.Now.ToString(CultureInfo.CurrentCulture);
        messageBoxWebControl1.LoadData(title, description, time);
        _initForm = initForm;
        _buttons = buttons;

        // Clipboard text is the title, description and time, each on its own line.
        _toClipboard = title + "\n" + description + "\n" + time;

        _width = width;
        _height = height;
        // Replaces the designer size; the designer MinimumSize of 511 by 251 keeps smaller
        // requests from shrinking the form below that.
        Size = new System.Drawing.Size(_width, _height);
    }

    protected override void OnLoad(object sender, EventArgs e)
    {
        base.OnLoad(sender, e);

        // Centered on initForm's outer bounds; with no initForm the default start position stays.
        if (_initForm != null)
        {
            // Uses integer halving. For example, an initForm at X 100 with width 1000 and the
            // default width 673 gives 100 + 500 - 336 = 264. This runs before the Exception case
            // widens the form, so that box is centered on its narrower width.
            Location = new System.Drawing.Point(_initForm.Location.X + _initForm.Width / 2 - Width / 2, _initForm.Location.Y + _initForm.Height / 2 - Height / 2);
        }

        // Icons and buttons are applied at load, so an unlisted value throws when the box is
        // shown, not when it is built.
        switch (_iconType)
        {
            case MessageBoxIcons.InputFailed:
                pictureBox1.Image = Resources.input;
                break;
            case MessageBoxIcons.Error:
                pictureBox1.Image = Resources.error;
                break;
            case MessageBoxIcons.Exception:
                // Widens the window by 50 and moves the text area 50 right, leaving that space to
                // the left of it for this icon.
                Size = new System.Drawing.Size(Size.Width + 50, Size.Height);
                messageBoxWebControl1.Location = new System.Drawing.Point(messageBoxWebControl1.Location.X + 50, messageBoxWebControl1.Location.Y);
                pictureBox1.Image = Resources.Exception;
                break;
            // Confirmation and Warning reuse the error image.
            case MessageBoxIcons.Confirmation:
            case MessageBoxIcons.Warning:
                pictureBox1.Image = Resources.error;
                break;
            case MessageBoxIcons.Question:
                // Shifts the icon 8 pixels left, from the designer X of 23 to 15.
                pictureBox1.Location = new System.Drawing.Point(pictureBox1.Location.X - 8, pictureBox1.Location.Y);
                pictureBox1.Image = Resources.question;
                break;
            case MessageBoxIcons.Info:
                pictureBox1.Location = new System.Drawing.Point(pictureBox1.Location.X - 8, pictureBox1.Location.Y);
                pictureBox1.Image = Resources.info;
                break;
            default:
                throw new System.ApplicationException("Unknown icon in MessageBoxForm");
        }

        // button1 is rightmost and button3 leftmost. OK shows only button1; OKCancel adds button2
        // as Ok; YesNoCancel adds button3 as Yes. Any other value throws.
        switch (_buttons)
        {
            case MessageBoxButtons.OK:
                // Hidden buttons keep their designer text and click handlers but cannot be
                // clicked, so the throwing branches in OnButton2Click and OnButton3Click are
                // reached only if this visibility changes.
                button3.Visible = false;
                button2.Visible = false;
                button1.Text = "Ok";
                // Enter clicks the AcceptButton: the lone Ok here, and in the other cases the
                // positive choice, button2 or button3, never button1.
                this.AcceptButton = button1;
                break;
            case MessageBoxButtons.OKCancel:
                button3.Visible = false;
                button2.Text = "Ok";
                button1.Text = "Cancel";
                this.AcceptButton = button2;
                break;
            case MessageBoxButtons.YesNoCancel:
                button3.Text = "Yes";
                button2.Text = "No";
                button1.Text = "Cancel";
                this.AcceptButton = button3;
                break;
            default:
                throw new System.ApplicationException("Unsupported MessageBoxButtons enum value.");
        }
    }

    protected override void OnClose(object sender, FormClosingEventArgs e)
    {
        base.OnClose(sender, e);
    }

    /// <summary>
    /// button1 is always the dismiss button: Ok when it is alone, otherwise Cancel. Escape maps the
    /// same way.
    /// </summary>
    private void OnButton1Click(object sender, EventArgs e)
    {
        switch (_buttons)
        {
            case MessageBoxButtons.OK:
                Result = MessageBoxResult.Ok;
                break;
            case MessageBoxButtons.OKCancel:
            case MessageBoxButtons.YesNoCancel:
                Result = MessageBoxResult.Cancel;
                break;
            default:
                throw new System.ApplicationException("Unsupported MessageBoxButtons enum value.");
        }

        // Close ends ShowDialog, after which Show reads Result.
        Close();
    }

    /// <summary>
    /// button2 is the middle button, shown for OKCancel as Ok and for YesNoCancel as No.
    /// </summary>
    private void OnButton2Click(object sender, EventArgs e)
    {
        switch (_buttons)
        {
            case MessageBoxButtons.OKCancel:
                Result = MessageBoxResult.Ok;
                break;
            case MessageBoxButtons.YesNoCancel:
                Result = MessageBoxResult.No;
                break;
            default:
                throw new System.ApplicationException("Unsupported MessageBoxButtons enum value.");
        }

        Close();
    }

    /// <summary>
    /// button3 is the leftmost button, shown only for YesNoCancel, where it means Yes.
    /// </summary>
    private void OnButton3Click(object sender, EventArgs e)
    {
        if (_buttons == MessageBoxButtons.YesNoCancel)
        {
            Result = MessageBoxResult.Yes;
        }
        else
        {
            throw new System.ApplicationException("Unsupported MessageBoxButtons enum value.");
        }

        Close();
    }

    /// <summary>
    /// Stores the text under the "Text" data format, replacing whatever the clipboard held.
    /// </summary>
    private void OnCopyToClipboard(object sender, EventArgs e)
    {
        // Clipboard access requires an STA thread.
        Clipboard.SetData("Text", _toClipboard);
    }

    /// <summary>
    /// Escape is handled here rather than through CancelButton; returning true consumes the key.
    /// Closing from the title bar sets no Result, which keeps its default.
    /// </summary>
    protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
    {
        if (keyData == System.Windows.Forms.Keys.Escape)
        {
            // Same mapping as OnButton1Click, so Escape and the rightmost button give the same
            // Result; change both together.
            switch (_buttons)
            {
                case MessageBoxButtons.OK:
                    Result = MessageBoxResult.Ok;
                    break;
                case MessageBoxButtons.OKCancel:
                case MessageBoxButtons.YesNoCancel:
                    Result = MessageBoxResult.Cancel;
                    break;
                default:
                    throw new System.ApplicationException("Unsupported MessageBoxButtons enum value.");
            }

            Close();

            return true;
        }

        return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>
    /// Blocks until the box closes, then returns the Result set by a button or the Escape handler.
    /// </summary>
    public static MessageBoxResult Show(Form initForm, string title, string description, MessageBoxIcons iconType, MessageBoxButtons buttons)
    {
        // The using block disposes the form only after Result has been read.
        using (var dialog = new MessageBoxForm(initForm, title, description, iconType, buttons))
        {
            dialog.ShowDialog();
            return dialog.Result;
        }
    }

    /// <summary>
    /// Same as the overload above but passes a custom outer size through to the seven-argument
    /// constructor.
    /// </summary>
    public static MessageBoxResult Show(Form initForm, string title, string description, MessageBoxIcons iconType, MessageBoxButtons buttons, int width, int height)
    {
        using (var dialog = new MessageBoxForm(initForm, title, description, iconType, buttons, width, height))
        {
            dialog.ShowDialog();
            return dialog.Result;
        }
    }

    /// <summary>
    /// Releases the designer container when one exists, then lets the base form dispose its child
    /// controls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Lays out the three buttons along the bottom, anchored bottom-right so they follow resizing.
    /// The icon sits top-left, the text control is anchored on all sides so it stretches, and the
    /// copy icon is anchored top-right. Button texts and the pictureBox1 image set here are
    /// replaced in OnLoad for every control that is shown.
    /// </summary>
    private void InitializeComponent()
    {
        button3 = new Button();
        button2 = new Button();
        button1 = new Button();
        pictureBox1 = new PictureBox();
        messageBoxWebControl1 = new MessageBoxWebControl();
        pictureBox2 = new PictureBox();
        ((ISupportInitialize)(pictureBox1)).BeginInit();
        ((ISupportInitialize)(pictureBox2)).BeginInit();
        SuspendLayout();
        // 
        // button3
        // 
        button3.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        button3.Location = new Point(369, 289);
        button3.Name = "button3";
        button3.Size = new Size(88, 26);
        button3.TabIndex = 1;
        button3.Text = "Yes";
        button3.UseVisualStyleBackColor = true;
        // 
        // button2
        // 
        button2.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        button2.Location = new Point(463, 289);
        button2.Name = "button2";
        button2.Size = new Size(88, 26);
        button2.TabIndex = 2;
        button2.Text = "No";
        button2.UseVisualStyleBackColor = true;
        // 
        // button1
        // 
        button1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        button1.Location = new Point(557, 289);
        button1.Name = "button1";
        button1.Size = new Size(88, 26);
        button1.TabIndex = 3;
        button1.Text = "Cancel";
        button1.UseVisualStyleBackColor = true;
        // 
        // pictureBox1
        // 
        pictureBox1.Image = Resources.error;
        pictureBox1.Location = new Point(23, 33);
        pictureBox1.Name = "pictureBox1";
        pictureBox1.Size = new Size(38, 36);
        pictureBox1.SizeMode = PictureBoxSizeMode.AutoSize;
        pictureBox1.TabIndex = 5;
        pictureBox1.TabStop = false;
        // 
        // messageBoxWebControl1
        // 
        messageBoxWebControl1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        messageBoxWebControl1.Location = new Point(67, 12);
        messageBoxWebControl1.Name = "messageBoxWebControl1";
        messageBoxWebControl1.Size = new Size(578, 261);
        messageBoxWebControl1.TabIndex = 0;
        // 
        // pictureBox2
        // 
        pictureBox2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        pictureBox2.Cursor = Cursors.Hand;
        pictureBox2.Image = Resources.copy;
        pictureBox2.Location = new Point(606, 36);
        pictureBox2.Name = "pictureBox2";
        pictureBox2.Size = new Size(17, 19);
        pictureBox2.SizeMode = PictureBoxSizeMode.AutoSize;
        pictureBox2.TabIndex = 6;
        pictureBox2.TabStop = false;
        // 
        // MessageBoxForm
        // 
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = SystemColors.Window;
        ClientSize = new Size(657, 327);
        Controls.Add(pictureBox2);
        Controls.Add(pictureBox1);
        Controls.Add(button3);
        Controls.Add(button2);
        Controls.Add(button1);
        Controls.Add(messageBoxWebControl1);
        MaximizeBox = false;
        MinimizeBox = false;
        MinimumSize = new Size(511, 251);
        Name = "MessageBoxForm";
        ShowIcon = false;
        ShowInTaskbar = false;
        Text = "MessageBoxForm";
        ((ISupportInitialize)(pictureBox1)).EndInit();
        ((ISupportInitialize)(pictureBox2)).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion
}
