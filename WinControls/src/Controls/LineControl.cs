/*
 * Paints a thin divider line on a control, choosing among four shapes by LineType. The constructor
 * wires the Paint event to OnPaint through InitializeComponent and sets defaults, and the
 * properties only store values that the next paint reads.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace WinControls.Controls
{
    public class LineControl : BaseControl
    {
        /// <summary>
        /// The members take distinct values 1 to 4 and are matched one at a time in OnPaint, not
        /// combined.
        /// </summary>
        public enum LineTypes
        {
            Type1  = 0x00000001,
            Type2  = 0x00000002,
            Vertical  = 0x00000003,
            Type4  = 0x00000004,
        }
       
        private LineTypes _type;
        private Color _color;
        private int _width;

        public LineControl()
            : base()
        {
            InitializeComponent();
            // These defaults give a one-pixel light gray horizontal line with a white line under
            // it.
            _type = LineTypes.Type1;
            _color = Color.FromArgb(225, 225, 225);
            _width = 1;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // Divider
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "Divider";
            this.Paint += new System.Windows.Forms.PaintEventHandler(OnPaint);
            this.Size = new System.Drawing.Size(310, 14);
            this.ResumeLayout(false);
        }

        #endregion

        #region Draw
        private void OnPaint(object sender, PaintEventArgs e)
        {
            using System.Drawing.Graphics graphics = this.CreateGraphics();
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

            switch (_type)
            {
                case LineTypes.Type1:
                    {
                        using System.Drawing.Pen pen = new Pen(_color, _width);
                        using System.Drawing.Pen penWhite = new Pen(Color.White, _width);
                        // The colored line runs along the top edge at y = 0 across the full width,
                        // and the white line sits right below it at y = 1; with the default 310
                        // pixel wide control each spans x = 0 to 310.
                        e.Graphics.DrawLine(pen, new System.Drawing.Point(0, 0), new System.Drawing.Point(Size.Width, 0));
                        e.Graphics.DrawLine(penWhite, new System.Drawing.Point(0, 1), new System.Drawing.Point(Size.Width, 1));
                        break;
                    }
                // Type2 ignores Color and Thickness and always draws a one-pixel line in a fixed
                // gray.
                case LineTypes.Type2:
                    {
                        using Pen pen = new Pen(Color.FromArgb(221, 221, 221), 1);
                        e.Graphics.DrawLine(pen, new System.Drawing.Point(0, 0), new System.Drawing.Point(Size.Width, 0));
                        break;
                    }
                case LineTypes.Vertical:
                    {
                        using System.Drawing.Pen pen = new Pen(_color, _width);
                        // Runs down the left edge at x = 0 over the full height instead of across
                        // the width.
                        e.Graphics.DrawLine(pen, new System.Drawing.Point(0, 0), new System.Drawing.Point(0, Size.Height));
                        break;
                    }
                // Same as Type1 without the white line beneath.
                case LineTypes.Type4:
                    {
                        using System.Drawing.Pen pen = new Pen(_color, _width);
                        e.Graphics.DrawLine(pen, new System.Drawing.Point(0, 0), new System.Drawing.Point(Size.Width, 0));
                        break;
                    }
            }
        }
        #endregion

        #region Properties
        public LineTypes LineType
        {
            get { return _type; }
            set { _type = value; }
        }

        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }

        /// <summary>
        /// Used as the pen width; the pen is centered on the line, so at y = 0 part of a thicker
        /// line falls above the top edge.
        /// </summary>
        public int Thickness
        {
            get { return _width; }
            set { _width = value; }
        }
        #endregion
    }
}
