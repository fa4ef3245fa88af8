/*
 * Draws a ListBox with fixed 28-pixel rows and its own colors, and keeps a highlighted index that
 * follows the mouse. The highlighted row is painted in the same colors as the selected row.
 * Mouse-move handling updates the index and repaints only the row that lost the highlight and the
 * row that gained it, and CustomDrawItem picks the colors for each row from that index and from
 * the selection state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace WinControls.Controls
{
    public class CustomListBox : ListBox
    {        
        /// <summary>
        /// Static, so every instance shares the same colors.
        /// </summary>
        private static readonly CustomStyle Style = new CustomStyle()
        {
            TextColor = Color.FromArgb(32, 33, 36),
            BackColor = Color.White,
            SelectedTextColor = Color.FromArgb(255, 255, 255),
            SelectedBackColor = Color.FromArgb(50, 197, 233)
        }; 
        
        public class CustomStyle
        {
            public Color TextColor { get; set; }
            public Color BackColor { get; set; }
            public Color SelectedTextColor { get; set; }
            public Color SelectedBackColor { get; set; }
        }

        private Dictionary<int, int> _lastStateByIndex;
        private int _counter;

        /// <summary>
        /// -1 means no row is highlighted.
        /// </summary>
        private int _highlightedIndex = -1;
        private int _lastIndex = -1;
        private int _lastState = -1;

        public CustomListBox()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
            DrawItem += CustomDrawItem;
            ItemHeight = 28;
            _lastStateByIndex = new Dictionary<int, int>();
        }

        public void SetHighlighted(int highlightedIndex)
        {
            // Only stores the index, so the change appears the next time the row is painted.
            this._highlightedIndex = highlightedIndex;
        }

        private void CustomDrawItem(object sender, DrawItemEventArgs e)
        {
            // A negative index arrives when there is no item to paint, for example in an empty
            // list, so nothing is drawn.
            if (e.Index < 0)
                return;
            
            var foreColor = Style.TextColor;
            var backColor = Style.BackColor;
            
            // A highlighted row and a selected row get the same colors, so the mouse-over row
            // looks chosen before any click.
            if (e.Index == _highlightedIndex)
            {
                foreColor = Style.SelectedTextColor;
                backColor = Style.SelectedBackColor;
                e = new DrawItemEventArgs(e.Graphics, e.Font, e.Bounds, e.Index, e.State, e.ForeColor, backColor);
            }
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                foreColor = Style.SelectedTextColor;
                backColor = Style.SelectedBackColor;
                e = new DrawItemEventArgs(e.Graphics, e.Font, e.Bounds, e.Index, e.State, e.ForeColor, backColor);
            }
            
            using var backBrush = new SolidBrush(backColor);
            using var foreBrush = new SolidBrush(foreColor);
            e.Graphics.FillRectangle(backBrush, e.Bounds);
            var bounds = e.Bounds;
            // The text is moved 10 pixels right and 5 down inside the 28-pixel row.
            // ListBoxItem.ToString supplies the Text that is drawn.
            bounds.Offset(10, 5);
            e.Graphics.DrawString(Items[e.Index].ToString(), e.Font, foreBrush, bounds, StringFormat.GenericDefault);
        }
        
        private bool ExcessiveCall(DrawItemEventArgs e)
        {
            if(e.Index != 0)
                return false;
            
            if (_lastState == -1)
            {
                _counter++;
                if (_counter > 1)
                    _lastState = GetState(e);
                return false;
            }

            var state = GetState(e);
            if (_lastState != state)
            {
                _lastState = -1;
                return false;
            }

            return true;
        }

        private int GetState(DrawItemEventArgs e)
        {
            var state = 1;
            if (e.Index == _highlightedIndex)
                state = 2;
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                state = 3;
            
            return state;
        }
        
        
        protected override void WndProc(ref Message m)
        {
            try
            {
                if (m.Msg == 0x0200)
                {
                    // For message 0x0200, the low 16 bits of LParam are read as a signed x, and
                    // the bits shifted down by 16 give y.
                    short xPos = (short)m.LParam.ToInt32();
                    int yPos = m.LParam.ToInt32() >> 16;

                    Point pt = new Point(xPos, yPos);

                    var itemIndex = IndexFromPoint(pt);

                    // IndexFromPoint gives a negative value off the items. Repainting happens only
                    // when the row under the pointer changes; for example, moving from row 2 to
                    // row 3 invalidates just those two rows.
                    if (itemIndex >= 0 && itemIndex != _highlightedIndex)
                    {
                        var prevHighlighted = _highlightedIndex;
                        _highlightedIndex = itemIndex;

                        if (prevHighlighted != -1)
                            Invalidate(GetItemRectangle(prevHighlighted));

                        Invalidate(GetItemRectangle(itemIndex));
                    }
                }
            }
            catch (Exception exception)
            {
                throw new ApplicationException(exception.Message);
            }
            
            // Every message, including the one handled above, still reaches the base ListBox.
            base.WndProc(ref m);
        }
    }
}
