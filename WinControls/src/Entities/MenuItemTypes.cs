/*
 * Menu item kinds numbered from 1, so a default 0 matches none of them.
 */
namespace WinControls.Entities
{
    public enum MenuItemTypes
    {
        Normal = 1,
        Link = 2,
        Separator = 3
    }
}
