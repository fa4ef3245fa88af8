namespace MediaConfig2.Controls.Containers {

    partial class EditMediaMetadataControl {

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pictureBox1;
        private MediaConfig2.Controls.Grids.MetadataGrid metadataGrid1;
        private WinControls.Controls.ComboboxControl comboboxControl1;

        #region Component Designer generated code

        private void InitializeComponent() {
            pictureBox1 = new System.Windows.Forms.PictureBox();
            metadataGrid1 = new MediaConfig2.Controls.Grids.MetadataGrid();
            comboboxControl1 = new WinControls.Controls.ComboboxControl();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            SuspendLayout();
            // 
            // pictureBox1
            // 
            pictureBox1.Image = MediaConfig2.Properties.Resources.plus;
            pictureBox1.Location = new System.Drawing.Point(16, 55);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new System.Drawing.Size(12, 12);
            pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            pictureBox1.TabIndex = 18;
            pictureBox1.TabStop = false;
            // 
            // metadataGrid1
            // 
            metadataGrid1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            metadataGrid1.Location = new System.Drawing.Point(13, 75);
            metadataGrid1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            metadataGrid1.Name = "metadataGrid1";
            metadataGrid1.RowContextMenu = null;
            metadataGrid1.Size = new System.Drawing.Size(646, 348);
            metadataGrid1.TabIndex = 17;
            // 
            // comboboxControl1
            // 
            comboboxControl1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            comboboxControl1.Location = new System.Drawing.Point(13, 16);
            comboboxControl1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            comboboxControl1.Name = "comboboxControl1";
            comboboxControl1.Size = new System.Drawing.Size(646, 33);
            comboboxControl1.TabIndex = 20;
            // 
            // EditMediaMetadataControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(pictureBox1);
            Controls.Add(metadataGrid1);
            Controls.Add(comboboxControl1);
            Name = "EditMediaMetadataControl";
            Size = new System.Drawing.Size(673, 438);
            ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
