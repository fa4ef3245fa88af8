/*
 * Pairs an Id, compared with Equals when a selection is matched, with a display Text that ToString
 * returns for drawing.
 */
namespace WinControls.Controls
{
    public class ListBoxItem
    {
        public object Id { get; private set; }
        public string Text { get; private set; }

        public ListBoxItem(object id, string text)
        {
            Id = id;
            Text = text;
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
