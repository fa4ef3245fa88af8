/*
 * Fills the list shown inside the combobox popup and highlights the item whose Id equals the
 * current selection. It raises SelectedEvent when the list's selection changes. The list is filled
 * in OnLoad the first time, and in Redraw when the items change while the popup exists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace WinControls.Controls
{
    class ComboBoxPopupControl : BaseControl
    {
        private List<ListBoxItem> _items;
        private object _selectedItemId;
        
        private CustomListBox customListBox1;

        public event EventHandler SelectedEvent;
        
        public ListBoxItem Selected => (ListBoxItem)customListBox1.SelectedItem;
        
        public ComboBoxPopupControl(Rectangle clientRectangle, List<ListBoxItem> items, object selectedItemId)
        {
            _items = items;
            _selectedItemId = selectedItemId;

            InitializeComponent();
            
            // Height fits at most 10 rows of 28 pixels plus 4. For example, 3 items give 88, 25
            // items give 284, and an empty list is sized as 2 rows, giving 60.
            var count = 10;
            if (items.Count < 10)
                count = items.Count;
            if (count == 0)
                count = 2;
            
            Size = new Size(clientRectangle.Width, 28 * count + 4);
        }

        public void Redraw(List<ListBoxItem> items, object selectedItemId)
        {
            _items = items;
            _selectedItemId = selectedItemId;
            
            customListBox1.Items.Clear();
            foreach (var item in _items)
                customListBox1.Items.Add(item);
            // FindIndex returns -1 when no Id matches, which leaves no row highlighted.
            customListBox1.SetHighlighted(_items.FindIndex(item => item.Id.Equals(_selectedItemId)));
        }
        
        protected override void OnLoad(object sender, EventArgs e)
        {
            base.OnLoad(this, e);

            var selectedIndex = -1;
            var index = 0;
            foreach (var item in _items)
            {
                customListBox1.Items.Add(item);
                
                // Id.Equals compares values, so a boxed id such as 5 matches another boxed 5.
                if (item.Id.Equals(_selectedItemId))
                        selectedIndex = index;
                index++;
            }

            customListBox1.SetHighlighted(selectedIndex);
            // The handler is attached only after filling, so loading the items never raises
            // SelectedEvent.
            customListBox1.SelectedIndexChanged += OnSelected;
        }
        
        private void OnSelected(object sender, EventArgs e)
        {
            SelectedEvent?.Invoke(this, System.EventArgs.Empty);
        }
        
         private void InitializeComponent()
        {
            customListBox1 = new CustomListBox();
            SuspendLayout();
            // 
            // customListBox1
            // 
            customListBox1.Dock = DockStyle.Fill;
            customListBox1.DrawMode = DrawMode.OwnerDrawFixed;
            customListBox1.FormattingEnabled = true;
            customListBox1.Location = new Point(0, 0);
            customListBox1.Name = "customListBox1";
            customListBox1.Size = new Size(89, 187);
            customListBox1.TabIndex = 2;
            // 
            // ComboBoxPopupControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(customListBox1);
            Name = "ComboBoxPopupControl";
            Size = new Size(89, 187);
            ResumeLayout(false);
        }
    }
}
