/*
 * Shows the codec list from CodecsCache in a grid, narrowed by a search box and a media-type combo
 * box. OnLoad takes the cache list, fills the combo with an "All" entry and three media types,
 * hooks both controls to Reload and runs it. Each Reload filters the full list again from scratch,
 * then updates the grid and the record count.
 */
namespace MediaConfig2.Controls.Containers
{
    using MediaConfig2.UiComponents.Caches;
    using MediaConfigComponents.Entities;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using MediaConfig2.Controls.Grids;
    using WinControls.Controls;
    using System.Linq;

    public class ViewCodecsControl : BaseControl
    {
        /// <summary>
        /// Full unfiltered list, replaced by the cache contents in OnLoad and only read after that.
        /// </summary>
        private List<CodecData> _data;

        private IContainer? components = null;
        private CodecsGrid codecsGrid1;
        private SearchControl searchControl1;
        private Label label1;
        private ComboboxControl comboboxControl1;

        public ViewCodecsControl()
        {
            _data = new List<CodecData>();
            InitializeComponent();

            label1.Text = "";
        }

        protected override void OnLoad(Object? sender, EventArgs e)
        {
            base.OnLoad(sender, e);

            _data = CodecsCache.Instance.Get();

            // -1 marks "All", and the other ids are MediaType values, which Reload compares with
            // each codec's Type as Int32.
            var items = new List<ListBoxItem>()
            {
                new ListBoxItem(-1, "All"),
                new ListBoxItem(MediaType.Audio, "Audio"),
                new ListBoxItem(MediaType.Subtitle, "Subtitle"),
                new ListBoxItem(MediaType.Video, "Video")
            };

            comboboxControl1.LoadItems(items);
            comboboxControl1.SetSelected(-1);
            comboboxControl1.SelectedIndexChanged += OnTypeChanged;

            searchControl1.SearchFired += OnSearch;

            Reload();
        }

        private void OnTypeChanged(Object? sender, EventArgs e)
        {
            Reload();
        }

        private void OnSearch(Object? sender, EventArgs e)
        {
            Reload();
        }

        private void Reload()
        {
            // The match is a case-insensitive substring test on Id or Description. Search text "
            // AAC " becomes "aac" and keeps any codec whose Id or Description contains it.
            var filter = searchControl1.Text.Trim().ToLower();

            var data = new List<CodecData>();

            if (String.IsNullOrEmpty(filter))
            {
                // With no search text the grid is handed _data itself, unless the type filter
                // below builds a new list.
                data = _data;
            }
            else
            {
                foreach (var rec in _data)
                {
                    if ((rec.Id.ToLower().IndexOf(filter) != -1) || (rec.Description.ToLower().IndexOf(filter) != -1))
                    {
                        data.Add(rec);
                    }
                }
            }

            // The type filter runs after the text filter, and the value -1 skips it.
            if ((Int32)comboboxControl1.SelectedItemId! != -1)
            {
                data = data.Where(c => (Int32)c.Type == (Int32)comboboxControl1.SelectedItemId!).ToList();
            }

            codecsGrid1.LoadData(data);
            label1.Text = data.Count.ToString() + " records";
        }

        protected override void Dispose(Boolean disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            codecsGrid1 = new CodecsGrid();
            searchControl1 = new SearchControl();
            label1 = new Label();
            comboboxControl1 = new ComboboxControl();
            SuspendLayout();
            // 
            // codecsGrid1
            // 
            codecsGrid1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            codecsGrid1.Location = new Point(14, 40);
            codecsGrid1.Margin = new Padding(4, 3, 4, 3);
            codecsGrid1.Name = "codecsGrid1";
            codecsGrid1.RowContextMenu = null;
            codecsGrid1.Size = new Size(856, 503);
            codecsGrid1.TabIndex = 0;
            // 
            // searchControl1
            // 
            searchControl1.Location = new Point(14, 3);
            searchControl1.Margin = new Padding(4, 3, 4, 3);
            searchControl1.Name = "searchControl1";
            searchControl1.Size = new Size(222, 31);
            searchControl1.TabIndex = 1;
            // 
            // label1
            // 
            label1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label1.Location = new Point(770, 16);
            label1.Name = "label1";
            label1.Size = new Size(100, 23);
            label1.TabIndex = 3;
            label1.Text = "label1";
            label1.TextAlign = ContentAlignment.TopRight;
            // 
            // comboboxControl1
            // 
            comboboxControl1.Location = new Point(243, 3);
            comboboxControl1.Name = "comboboxControl1";
            comboboxControl1.Size = new Size(222, 28);
            comboboxControl1.TabIndex = 4;
            // 
            // ViewCodecsControl
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(comboboxControl1);
            Controls.Add(label1);
            Controls.Add(searchControl1);
            Controls.Add(codecsGrid1);
            MinimumSize = new Size(563, 392);
            Name = "ViewCodecsControl";
            Size = new Size(885, 556);
            ResumeLayout(false);
        }
    }
}
