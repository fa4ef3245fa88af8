namespace MediaConfig2.Controls.Containers {

    partial class EditMetadataControl {

        private System.ComponentModel.IContainer components;
        private MediaConfig2.Controls.Grids.MetadataGrid metadataGrid1;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonReset;
        private System.Windows.Forms.PictureBox pictureBox1;

        #region Component Designer generated code

        private void InitializeComponent() {
            metadataGrid1 = new MediaConfig2.Controls.Grids.MetadataGrid();
            buttonCancel = new System.Windows.Forms.Button();
            buttonOk = new System.Windows.Forms.Button();
            buttonReset = new System.Windows.Forms.Button();
            pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            SuspendLayout();
            // 
            // metadataGrid1
            // 
            metadataGrid1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            metadataGrid1.Location = new System.Drawing.Point(13, 36);
            metadataGrid1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            metadataGrid1.Name = "metadataGrid1";
            metadataGrid1.RowContextMenu = null;
            metadataGrid1.Size = new System.Drawing.Size(646, 348);
            metadataGrid1.TabIndex = 0;
            // 
            // buttonCancel
            // 
            buttonCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            buttonCancel.Location = new System.Drawing.Point(539, 390);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(120, 32);
            buttonCancel.TabIndex = 15;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOk
            // 
            buttonOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            buttonOk.Location = new System.Drawing.Point(413, 390);
            buttonOk.Name = "buttonOk";
            buttonOk.Size = new System.Drawing.Size(120, 32);
            buttonOk.TabIndex = 15;
            buttonOk.Text = "Ok";
            buttonOk.UseVisualStyleBackColor = true;
            // 
            // buttonReset
            // 
            buttonReset.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            buttonReset.Location = new System.Drawing.Point(13, 390);
            buttonReset.Name = "buttonReset";
            buttonReset.Size = new System.Drawing.Size(120, 32);
            buttonReset.TabIndex = 15;
            buttonReset.Text = "Reset";
            buttonReset.UseVisualStyleBackColor = true;
            // 
            // pictureBox1
            // 
            pictureBox1.Image = MediaConfig2.Properties.Resources.plus;
            pictureBox1.Location = new System.Drawing.Point(16, 16);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new System.Drawing.Size(12, 12);
            pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            pictureBox1.TabIndex = 16;
            pictureBox1.TabStop = false;
            // 
            // EditMetadataControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(pictureBox1);
            Controls.Add(buttonOk);
            Controls.Add(buttonReset);
            Controls.Add(buttonCancel);
            Controls.Add(metadataGrid1);
            MinimumSize = new System.Drawing.Size(551, 397);
            Name = "EditMetadataControl";
            Size = new System.Drawing.Size(673, 438);
            ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
