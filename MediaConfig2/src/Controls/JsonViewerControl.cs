/*
 * Shows a JSON token as text under a title, with Copy and Close buttons, inside a control that
 * some form hosts. The public constructor only stores the title and token. The text box is filled
 * in OnLoad, so the token is rendered when the control loads, not when it is built.
 */
using Newtonsoft.Json.Linq;
using MediaConfigComponents.Entities;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WinControls;
using WinControls.Controls;

namespace MediaConfig2.Controls
{
    public class JsonViewerControl : BaseControl
    {
        private MediaStreamData _stream;
        private JToken _data;
        private string _title;

        private IContainer components = null;
        private Label label1;
        private RichTextBox richTextBox1;
        private Button buttonCopy;
        private Button buttonClose;

        /// <summary>
        /// Builds the child controls and attaches the button handlers. Only the two-argument
        /// constructor can reach it.
        /// </summary>
        private JsonViewerControl()
        {
            InitializeComponent();

            // Setup label1

            this.label1.Font = new Font("Microsoft Sans Serif", 9.75F,
                FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label1.AutoSize = true;

            // Event Handlers

            this.buttonClose.Click += OnCloseClick;
            this.buttonCopy.Click += OnCopyClick;
        }

        public JsonViewerControl(string title, JToken data) : this()
        {
            _title = title;
            _data = data;
        }

        protected override void OnLoad(object sender, EventArgs e)
        {
            base.OnLoad(sender, e);

            label1.Text = _title;
            // JToken.ToString() gives indented JSON. A null token would throw here.
            richTextBox1.Text = _data.ToString();
        }

        private void OnCloseClick(object? sender, EventArgs e)
        {
            // Closes the whole hosting form, not just this control.
            ParentForm.Close();
        }

        private void OnCopyClick(object? sender, EventArgs e)
        {
            // "Text" is the plain-text clipboard format name.
            Clipboard.SetData("Text", richTextBox1.Text);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.richTextBox1 = new RichTextBox();
            this.buttonCopy = new Button();
            this.buttonClose = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 10);
            this.label1.Name = "label1";
            this.label1.Size = new Size(38, 15);
            this.label1.TabIndex = 0;
            this.label1.Text = "label1";
            // 
            // richTextBox1
            // 
            this.richTextBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.richTextBox1.Location = new Point(15, 39);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new Size(655, 404);
            this.richTextBox1.TabIndex = 1;
            this.richTextBox1.Text = "";
            // 
            // buttonCopy
            // 
            this.buttonCopy.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonCopy.Location = new Point(424, 449);
            this.buttonCopy.Name = "buttonCopy";
            this.buttonCopy.Size = new Size(120, 32);
            this.buttonCopy.TabIndex = 2;
            this.buttonCopy.Text = "Copy";
            this.buttonCopy.UseVisualStyleBackColor = true;
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonClose.Location = new Point(550, 449);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new Size(120, 32);
            this.buttonClose.TabIndex = 2;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            // 
            // JsonViewerControl
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonCopy);
            this.Controls.Add(this.richTextBox1);
            this.Controls.Add(this.label1);
            this.Name = "JsonViewerControl";
            this.Size = new Size(683, 491);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
