/*
 * Holds the two grid options that BaseGrid.SetProperties applies; both default to false.
 */
namespace WinControls.Controls
{
    public class GridProperties
    {
        public bool AutoSize { get; set; }
        public bool MultiSelect { get; set; }

        public GridProperties()
        {
            AutoSize = false;
            MultiSelect = false;
        }
    }
}
