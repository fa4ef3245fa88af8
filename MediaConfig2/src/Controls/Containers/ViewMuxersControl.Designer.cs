using System.ComponentModel;
using System.Windows.Forms;
using MediaConfig2.Controls.Grids;
using WinControls.Controls;

namespace MediaConfig2.Controls.Containers
{
    partial class ViewMuxersControl
    {
        private IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.muxersGrid1 = new MuxersGrid();
            this.splitContainer1 = new SplitContainer();
            this.label1 = new Label();
            this.searchControl1 = new SearchControl();
            this.richTextBoxControl1 = new RichTextBoxControl();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            //
            // muxersGrid1
            //
            this.muxersGrid1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom
                                                       | AnchorStyles.Left
                                                       | AnchorStyles.Right;
            this.muxersGrid1.Location = new System.Drawing.Point(14, 40);
            this.muxersGrid1.Margin = new Padding(4, 3, 4, 3);
            this.muxersGrid1.Name = "muxersGrid1";
            this.muxersGrid1.RowContextMenu = null;
            this.muxersGrid1.Size = new System.Drawing.Size(639, 339);
            this.muxersGrid1.TabIndex = 2;
            //
            // splitContainer1
            //
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Margin = new Padding(0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = Orientation.Horizontal;
            //
            // splitContainer1.Panel1
            //
            this.splitContainer1.Panel1.Controls.Add(this.label1);
            this.splitContainer1.Panel1.Controls.Add(this.searchControl1);
            this.splitContainer1.Panel1.Controls.Add(this.muxersGrid1);
            //
            // splitContainer1.Panel2
            //
            this.splitContainer1.Panel2.Controls.Add(this.richTextBoxControl1);
            this.splitContainer1.Size = new System.Drawing.Size(667, 579);
            this.splitContainer1.SplitterDistance = 382;
            this.splitContainer1.TabIndex = 1;
            //
            // label1
            //
            this.label1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.label1.Location = new System.Drawing.Point(550, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 23);
            this.label1.TabIndex = 2;
            this.label1.Text = "label1";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            //
            // searchControl1
            //
            this.searchControl1.Location = new System.Drawing.Point(14, 3);
            this.searchControl1.Margin = new Padding(4, 3, 4, 3);
            this.searchControl1.Name = "searchControl1";
            this.searchControl1.Size = new System.Drawing.Size(222, 31);
            this.searchControl1.TabIndex = 0;
            //
            // richTextBoxControl1
            //
            this.richTextBoxControl1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom
                                                                | AnchorStyles.Left
                                                                | AnchorStyles.Right;
            this.richTextBoxControl1.Location = new System.Drawing.Point(14, 3);
            this.richTextBoxControl1.Name = "richTextBoxControl1";
            this.richTextBoxControl1.ReadOnly = false;
            this.richTextBoxControl1.Size = new System.Drawing.Size(639, 175);
            this.richTextBoxControl1.TabIndex = 1;
            //
            // ViewMuxersControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "ViewMuxersControl";
            this.Size = new System.Drawing.Size(667, 579);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private MuxersGrid muxersGrid1;
        private SplitContainer splitContainer1;
        private SearchControl searchControl1;
        private Label label1;
        private RichTextBoxControl richTextBoxControl1;
    }
}
