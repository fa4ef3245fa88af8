/*
 * Context menu item kinds, numbered from 1 so that 0 is not a defined value.
 */
namespace WinControls.Controls
{
    public enum ContextMenuItemType
    {
       Normal = 1,
       Menu = 2,
       Separator = 3
    }
}
