/*
 * Holds a form's window state, location and size, all set once through the constructor.
 */
using System.Windows.Forms;

namespace MediaConfig2.Entities
{
    public class WindowSettingsData
    {
        public FormWindowState State { get; private set; }
        public Point Location { get; private set; }
        public Size Size { get; private set; }

        public WindowSettingsData(FormWindowState state, Point location, Size size)
        {
            State = state;
            Location = location;
            Size = size;
        }

        public string Serialize()
        {
            return "";
        }

        public static WindowSettingsData Deserialize(string data)
        {
            return null;
        }
    }
}
