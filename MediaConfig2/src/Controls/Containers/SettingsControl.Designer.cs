using WinControls.Controls;

namespace MediaConfig2.Controls.Containers;

partial class SettingsControl
{
  private System.ComponentModel.IContainer components = null;

  protected override void Dispose(bool disposing)
  {
    if (disposing && (components != null))
    {
      components.Dispose();
    }
    base.Dispose(disposing);
  }

  #region Component Designer generated code

  private void InitializeComponent()
  {
    textBoxControl1 = new TextBoxControl();
    buttonBrowse = new Button();
    label2 = new Label();
    textBoxControl2 = new TextBoxControl();
    button1 = new Button();
    label1 = new Label();
    buttonCancel = new Button();
    buttonOk = new Button();
    label3 = new Label();
    label4 = new Label();
    SuspendLayout();
    // 
    // textBoxControl1
    // 
    textBoxControl1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
    textBoxControl1.Location = new Point(19, 47);
    textBoxControl1.Name = "textBoxControl1";
    textBoxControl1.ReadOnly = false;
    textBoxControl1.Size = new Size(509, 28);
    textBoxControl1.TabIndex = 1;
    textBoxControl1.WebBehavior = true;
    // 
    // buttonBrowse
    // 
    buttonBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
    buttonBrowse.Location = new Point(534, 45);
    buttonBrowse.Name = "buttonBrowse";
    buttonBrowse.Size = new Size(120, 32);
    buttonBrowse.TabIndex = 2;
    buttonBrowse.Text = "Browse";
    buttonBrowse.UseVisualStyleBackColor = true;
    // 
    // label2
    // 
    label2.AutoSize = true;
    label2.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 204);
    label2.Location = new Point(19, 24);
    label2.Name = "label2";
    label2.Size = new Size(102, 17);
    label2.TabIndex = 26;
    label2.Text = "Path to FFmpeg:";
    // 
    // textBoxControl2
    // 
    textBoxControl2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
    textBoxControl2.Location = new Point(19, 145);
    textBoxControl2.Name = "textBoxControl2";
    textBoxControl2.ReadOnly = false;
    textBoxControl2.Size = new Size(509, 28);
    textBoxControl2.TabIndex = 3;
    textBoxControl2.WebBehavior = true;
    // 
    // button1
    // 
    button1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
    button1.Location = new Point(534, 143);
    button1.Name = "button1";
    button1.Size = new Size(120, 32);
    button1.TabIndex = 4;
    button1.Text = "Browse";
    button1.UseVisualStyleBackColor = true;
    // 
    // label1
    // 
    label1.AutoSize = true;
    label1.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 204);
    label1.Location = new Point(19, 122);
    label1.Name = "label1";
    label1.Size = new Size(102, 17);
    label1.TabIndex = 29;
    label1.Text = "Path to log files:";
    // 
    // buttonCancel
    // 
    buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
    buttonCancel.Location = new Point(534, 335);
    buttonCancel.Name = "buttonCancel";
    buttonCancel.Size = new Size(120, 32);
    buttonCancel.TabIndex = 6;
    buttonCancel.Text = "Cancel";
    buttonCancel.UseVisualStyleBackColor = true;
    // 
    // buttonOk
    // 
    buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
    buttonOk.Location = new Point(408, 335);
    buttonOk.Name = "buttonOk";
    buttonOk.Size = new Size(120, 32);
    buttonOk.TabIndex = 5;
    buttonOk.Text = "Ok";
    buttonOk.UseVisualStyleBackColor = true;
    // 
    // label3
    // 
    label3.AutoSize = true;
    label3.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 204);
    label3.Location = new Point(19, 78);
    label3.Name = "label3";
    label3.Size = new Size(433, 17);
    label3.TabIndex = 26;
    label3.Text = "You can keep it empty if FFmpeg path is refered in environment variables";
    // 
    // label4
    // 
    label4.AutoSize = true;
    label4.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 204);
    label4.Location = new Point(19, 176);
    label4.Name = "label4";
    label4.Size = new Size(439, 17);
    label4.TabIndex = 26;
    label4.Text = "You can use both - absolute path or path relative to the application folder";
    // 
    // SettingsControl
    // 
    AutoScaleDimensions = new SizeF(7F, 15F);
    AutoScaleMode = AutoScaleMode.Font;
    Controls.Add(buttonCancel);
    Controls.Add(buttonOk);
    Controls.Add(textBoxControl2);
    Controls.Add(button1);
    Controls.Add(label1);
    Controls.Add(textBoxControl1);
    Controls.Add(buttonBrowse);
    Controls.Add(label4);
    Controls.Add(label3);
    Controls.Add(label2);
    MinimumSize = new Size(673, 389);
    Name = "SettingsControl";
    Size = new Size(673, 389);
    ResumeLayout(false);
    PerformLayout();
  }

  #endregion

  private TextBoxControl textBoxControl1;
  private Button buttonBrowse;
  private Label label2;
  private TextBoxControl textBoxControl2;
  private Button button1;
  private Label label1;
  private Button buttonCancel;
  private Button buttonOk;
  private Label label3;
  private Label label4;
}
