using WinControls.Controls;

namespace MediaConfig2.Controls.Containers
{
    /// <summary>
    /// Shows a control of the given type, created for one path, and takes its size.
    /// </summary>
    public class DataBrowserControl : BaseControl
    {
        public DataBrowserControl(Type controlType, string path)
        {
            var control = (BaseControl)Activator.CreateInstance(controlType, path);
            control.Dock = DockStyle.Fill;
            Size = control.Size;
            MinimumSize = control.MinimumSize;
            Controls.Add(control);
        }
    }
}
