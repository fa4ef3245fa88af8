/*
 * Hosts a metadata grid with an add icon and Ok, Cancel and Reset buttons, all of them wired when
 * the control loads. The add icon appends an empty row named Title to an empty grid and one named
 * NewTag otherwise. Ok and Cancel both close the form that holds the control.
 */
using MediaConfig2.Controls.Grids;
using MediaConfigComponents.Entities;

using WinControls.Controls;

namespace MediaConfig2.Controls.Containers {

    public partial class EditMetadataControl : BaseControl {

        #region Variables

        private int _streamIndex;
        private List<MediaTagData> _tags;
        EventHandler<(int streamIndex, List<MediaTagData> tags)> _callback;
        #endregion

        #region Constructors

        protected EditMetadataControl() {
            InitializeComponent();

            pictureBox1.Cursor = Cursors.Hand;
            new ToolTip().SetToolTip(pictureBox1, "Create meta data");
        }

        /// <summary>
        /// Chains to the parameterless constructor so the designer controls and the add icon's
        /// tooltip exist before the stream index, tags and callback are stored.
        /// </summary>
        public EditMetadataControl(int streamIndex, List<MediaTagData> tags, EventHandler<(int streamIndex, List<MediaTagData> tags)> callback) : this() {
            _streamIndex = streamIndex; 
            _tags = tags;
            _callback = callback;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Handlers are attached before Reset runs.
        /// </summary>
        protected override void OnLoad(object sender, System.EventArgs e) {
            base.OnLoad(sender, e);

            buttonReset.Click += OnResetClick;
            buttonOk.Click += OnOkClick;
            buttonCancel.Click += OnCancelClick; 
            pictureBox1.Click += OnAddClick;
            Reset();
        }

        private void OnAddClick(object sender, System.EventArgs e) {
            MetadataGrid.EditedMediaTagData tag;
            // An empty grid gets a Title row first.
            if (metadataGrid1.GetData().Count == 0)
                tag = new MetadataGrid.EditedMediaTagData("Title", "Title", ""); 
            else
                tag = new MetadataGrid.EditedMediaTagData("NewTag", "NewTag", "");
            metadataGrid1.AddTag(tag);
        }

        #region events

        private void OnResetClick(object sender, System.EventArgs e) {
            Reset();
        }
    
        /// <summary>
        /// Ok reads the grid before closing the form.
        /// </summary>
        private void OnOkClick(object sender, System.EventArgs e) {
            metadataGrid1.GetData();
            ParentForm.Close();
        }

        private void OnCancelClick(object sender, System.EventArgs e) {
            ParentForm.Close();
        }
        #endregion

        private void Reset() {
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion
    }
}
