/*
 * Shows the container list from ContainersCache in a grid with a search box. OnLoad takes the
 * cache list, hooks the search to Reload and runs it. Each Reload filters the full list afresh and
 * writes the record count.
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

    public class ViewContainersControl : BaseControl
    {
        /// <summary>
        /// Unfiltered list loaded once in OnLoad; Reload never changes it.
        /// </summary>
        private List<ContainerData> _data;

        private IContainer? components = null;
        private Label label1;
        private SearchControl searchControl1;
        private ContainersGrid containersGrid1;

        public ViewContainersControl()
        {
            _data = new List<ContainerData>();
            InitializeComponent();

            // Cleared so the designer text doesn't show before Reload writes the count.
            label1.Text = "";
        }

        protected override void OnLoad(Object? sender, EventArgs e)
        {
            base.OnLoad(sender, e);

            _data = ContainersCache.Instance.Get();

            searchControl1.SearchFired += OnSearch;

            Reload();
        }

        private void OnSearch(Object? sender, EventArgs e)
        {
            Reload();
        }

        private void Reload()
        {
            // Trimmed and lower-cased, so the search is a case-insensitive substring match on Id
            // or Description, and an empty box shows every container.
            var filter = searchControl1.Text.Trim().ToLower();

            var data = new List<ContainerData>();

            if (String.IsNullOrEmpty(filter))
            {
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

            containersGrid1.LoadData(data);
            // Counts the filtered records, so three matches give "3 records".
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
            label1 = new Label();
            searchControl1 = new SearchControl();
            containersGrid1 = new ContainersGrid();
            SuspendLayout();
            // 
            // label1
            // 
            label1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label1.Location = new Point(770, 16);
            label1.Name = "label1";
            label1.Size = new Size(100, 23);
            label1.TabIndex = 5;
            label1.Text = "label1";
            label1.TextAlign = ContentAlignment.TopRight;
            // 
            // searchControl1
            // 
            searchControl1.Location = new Point(14, 3);
            searchControl1.Margin = new Padding(4, 3, 4, 3);
            searchControl1.Name = "searchControl1";
            searchControl1.Size = new Size(222, 31);
            searchControl1.TabIndex = 4;
            // 
            // containersGrid1
            // 
            containersGrid1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            containersGrid1.Location = new Point(14, 40);
            containersGrid1.Margin = new Padding(4, 3, 4, 3);
            containersGrid1.Name = "containersGrid1";
            containersGrid1.RowContextMenu = null;
            containersGrid1.Size = new Size(856, 503);
            containersGrid1.TabIndex = 6;
            // 
            // ViewContainersControl
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(containersGrid1);
            Controls.Add(label1);
            Controls.Add(searchControl1);
            MinimumSize = new Size(563, 392);
            Name = "ViewContainersControl";
            Size = new Size(885, 556);
            ResumeLayout(false);
        }
    }
}
