/*
 * Shows an About window filled by a browser control. The window is centred over the form passed
 * in, and a fixed page loads each time the window loads.
 */
using System.ComponentModel;
using System.Net.Mime;
using WinControls;
using WinControls.Controls.WebControls;
using WinControls.Forms;

namespace MediaConfig2.Forms
{
    public class AboutForm : BaseForm
    {
        private Form _parent;

        private IContainer components = null;
        private WebBrowserControl webBrowserControl1;

        /// <summary>
        /// Builds the browser control; callers use the constructor that takes the parent form.
        /// </summary>
        protected AboutForm()
        {
            InitializeComponent();
        }

        public AboutForm(Form parent) : this()
        {
            _parent = parent;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Manual placement is needed so that the Location set below is used.
            StartPosition = FormStartPosition.Manual;
            // For example, a parent at X 100 and 800 wide, with this form 744 wide, gives 100 +
            // 400 − 372 = 128.
            int x = _parent.Location.X + _parent.Width / 2 - Width / 2;
            int y = _parent.Location.Y + _parent.Height / 2 - Height / 2;
            // Clamping keeps the top-left corner at or above zero when the parent is small or
            // close to the screen's top or left edge.
            if (x < 0)
            {
                x = 0;
            }
            if (y < 0)
            {
                y = 0;
            }
            Location = new Point(x, y);

            webBrowserControl1.LoadSite("https://www.product-site.example/parking-page-new.shtml");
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AboutForm));
            this.webBrowserControl1 = new WebBrowserControl();
            this.SuspendLayout();
            // 
            // webBrowserControl1
            // 
            this.webBrowserControl1.Dock = DockStyle.Fill;
            this.webBrowserControl1.Location = new Point(0, 0);
            this.webBrowserControl1.Margin = new Padding(4, 3, 4, 3);
            this.webBrowserControl1.Name = "webBrowserControl1";
            this.webBrowserControl1.Size = new Size(744, 521);
            this.webBrowserControl1.TabIndex = 0;
            // 
            // AboutForm
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(744, 521);
            this.Controls.Add(this.webBrowserControl1);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MinimumSize = new Size(619, 477);
            this.Name = "AboutForm";
            this.Text = "About MediaConfig";
            this.ResumeLayout(false);
        }
    }
}
