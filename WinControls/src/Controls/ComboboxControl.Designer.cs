using System.ComponentModel;
using System.Windows.Forms;

namespace WinControls.Controls
{
    public partial class ComboboxControl
    {
        private System.Windows.Forms.PictureBox pictureBox1;
        private WinControls.Controls.ComboLabelControl comboLabelControl1;

        private void InitializeComponent()
        {
            pictureBox1 = new PictureBox();
            comboLabelControl1 = new WinControls.Controls.ComboLabelControl();
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).BeginInit();
            SuspendLayout();
            // 
            // pictureBox1
            // 
            pictureBox1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            pictureBox1.Image = Properties.Resources.down;
            pictureBox1.Location = new System.Drawing.Point(242, 11);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new System.Drawing.Size(10, 7);
            pictureBox1.SizeMode = PictureBoxSizeMode.AutoSize;
            pictureBox1.TabIndex = 4;
            pictureBox1.TabStop = false;
            // 
            // comboLabelControl1
            // 
            comboLabelControl1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            comboLabelControl1.Location = new System.Drawing.Point(0, 0);
            comboLabelControl1.Name = "comboLabelControl1";
            comboLabelControl1.Size = new System.Drawing.Size(262, 28);
            comboLabelControl1.TabIndex = 5;
            // 
            // ComboboxControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(pictureBox1);
            Controls.Add(comboLabelControl1);
            Name = "ComboboxControl";
            Size = new System.Drawing.Size(262, 28);
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
