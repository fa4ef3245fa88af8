/*
 * Acts as a dropdown: a label with an arrow image which, when clicked, opens a popup holding a
 * ComboBoxPopupControl built from the current items. Choosing an entry closes the popup, stores
 * the entry's Id, shows its Text in the label and raises SelectedIndexChanged. The selection is
 * kept as an Id rather than an index, so it survives LoadItems replacing the list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using WinControls.Properties;

namespace WinControls.Controls
{
    public partial class ComboboxControl : BaseControl
    {        
        private PopupControl _popup;
        private ComboBoxPopupControl _comboBoxPopupControl;
        
        private List<ListBoxItem> _items;
        private object _selectedItemId;
        public object SelectedItemId => _selectedItemId;
        
        public event EventHandler SelectedIndexChanged;
        
        public ComboboxControl()
        {
            _items = new List<ListBoxItem>();
            _selectedItemId = null;
            
            InitializeComponent();
        }

        public virtual void LoadItems(List<ListBoxItem> items)
        {
            _items = items;
            // The popup list is redrawn only if a popup has already been created. Otherwise the
            // new items are used on the next click.
            _comboBoxPopupControl?.Redraw(items, _selectedItemId);
            // Re-applying the stored Id refreshes the label from the new list.
            SetSelected(_selectedItemId);
        }

        public List<ListBoxItem> GetItems()
        {
            return _items;
        }
        
        public void SetSelected(object itemId)
        {
            _selectedItemId = itemId;
            
            foreach (var item in _items)
            {
                // If no item matches, the Id is still stored but the label keeps its old text. If
                // several items match, the last one sets the text.
                if (item.Id.Equals(_selectedItemId))
                    comboLabelControl1.Text = item.Text;
            }
        }
        
        protected override void OnLoad(object sender, EventArgs e)
        {
            base.OnLoad(this, e);
            
            // The label and the arrow image both open the popup.
            comboLabelControl1.Click += OnPopupClick;
            pictureBox1.Click += OnPopupClick;
            comboLabelControl1.Cursor = Cursors.Arrow;
            pictureBox1.Cursor = Cursors.Arrow;
        }
 
        private void OnPopupClick(object sender, EventArgs e)
        {
            // A fresh popup is built on every click and sized to this control's width. The earlier
            // one is disposed with its list.
            _popup?.Dispose();
            _comboBoxPopupControl = new ComboBoxPopupControl(ClientRectangle, _items, _selectedItemId);
            _popup = new PopupControl(_comboBoxPopupControl) { Resizable = false };
            _popup.Show(comboLabelControl1);
            _comboBoxPopupControl.SelectedEvent += OnSelected;
        }
        
        private void OnSelected(object sender, EventArgs e)
        {
            _popup.Close();
            // The entry is read from the list box's current selection, which is the one that
            // raised the event.
            var item = _comboBoxPopupControl.Selected;
            _selectedItemId = _comboBoxPopupControl.Selected.Id;
            comboLabelControl1.Text = item.Text;
            
            SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
