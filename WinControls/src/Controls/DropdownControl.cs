using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace WinControls.Controls
{
    /// <summary>
    /// Drop-down list of items with ids. SelectedIndexChanged is raised only when the user picks an
    /// item, not when the list is filled or SetSelected is called.
    /// </summary>
    public class DropdownControl : BaseControl
    {
        public class SelectorItem : ListBoxItem
        {
            public SelectorItem(object id, string text) : base(id, text)
            {
            }
        }

        private readonly ComboBox _comboBox;
        private bool _settingFromCode;

        public event EventHandler SelectedIndexChanged;

        /// <summary>
        /// When true, LoadData selects the first item.
        /// </summary>
        public bool AutoSelect { get; set; }

        public bool ReadOnly
        {
            get => !_comboBox.Enabled;
            set => _comboBox.Enabled = !value;
        }

        public SelectorItem SelectedItem => (SelectorItem)_comboBox.SelectedItem;

        public DropdownControl()
        {
            _comboBox = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
            // Mono raises SelectionChangeCommitted for a mouse pick only, so a keyboard pick is
            // seen through SelectedIndexChanged.
            _comboBox.SelectedIndexChanged += (_, e) =>
            {
                if (!_settingFromCode)
                {
                    SelectedIndexChanged?.Invoke(this, e);
                }
            };
            Controls.Add(_comboBox);
        }

        public void LoadData(IEnumerable<SelectorItem> items)
        {
            _settingFromCode = true;
            _comboBox.Items.Clear();
            _comboBox.Items.AddRange(items.ToArray());
            if (AutoSelect && _comboBox.Items.Count > 0)
            {
                _comboBox.SelectedIndex = 0;
            }
            _settingFromCode = false;
        }

        public void SetSelected(object id)
        {
            _settingFromCode = true;
            _comboBox.SelectedItem = _comboBox.Items.Cast<SelectorItem>().FirstOrDefault(item => item.Id.Equals(id));
            _settingFromCode = false;
        }
    }
}
