/*
 * Shows a caption and a value side by side in a one-row, two-column auto-sizing table. The
 * designer code builds that layout, and the constructor then restyles both labels in dim gray with
 * a larger font.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WinControls.Controls;
public class AlignedLabelsControl : BaseControl
{
    private IContainer components;
    public Label label1;
    public Label label2;
    private TableLayoutPanel tableLayoutPanel1;

    public AlignedLabelsControl()
    {
        InitializeComponent();
        // These settings run after InitializeComponent, so they override the colour and font the
        // designer code leaves on the labels.
        label1.ForeColor = Color.DimGray;
        label2.ForeColor = Color.DimGray;
        label1.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        label2.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
    }

    #region Component Designer generated code

    private void InitializeComponent()
    {
        label1 = new Label();
        label2 = new Label();
        tableLayoutPanel1 = new TableLayoutPanel();
        tableLayoutPanel1.SuspendLayout();
        SuspendLayout();
        // 
        // label1
        // 
        label1.AutoSize = true;
        label1.Location = new Point(3, 0);
        label1.Margin = new Padding(3, 0, 0, 0);
        label1.Name = "label1";
        label1.Size = new Size(46, 13);
        label1.TabIndex = 0;
        label1.Text = "Caption:";
        // 
        // label2
        // 
        label2.AutoSize = true;
        label2.Location = new Point(49, 0);
        label2.Margin = new Padding(0);
        label2.Name = "label2";
        label2.Size = new Size(28, 13);
        label2.TabIndex = 0;
        label2.Text = "Text";
        // 
        // tableLayoutPanel1
        // 
        tableLayoutPanel1.AutoSize = true;
        tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        tableLayoutPanel1.ColumnCount = 2;
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
        tableLayoutPanel1.Controls.Add(label1, 0, 0);
        tableLayoutPanel1.Controls.Add(label2, 1, 0);
        tableLayoutPanel1.Location = new Point(0, 0);
        tableLayoutPanel1.Margin = new Padding(0);
        tableLayoutPanel1.Name = "tableLayoutPanel1";
        tableLayoutPanel1.RowCount = 1;
        tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(SizeType.Absolute, 13F));
        tableLayoutPanel1.Size = new Size(77, 13);
        tableLayoutPanel1.TabIndex = 1;
        // 
        // AlignedLabelsControl
        // 
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        AutoSize = true;
        Controls.Add(tableLayoutPanel1);
        Name = "PropertyLabel";
        Size = new Size(77, 13);
        tableLayoutPanel1.ResumeLayout(false);
        tableLayoutPanel1.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #endregion

    
}
