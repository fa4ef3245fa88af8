/*
 * Sort direction values, numbered from 1 so that 0 is not a defined value.
 */
namespace WinControls.Entities
{
    public enum DataSortOrder
    {
        None = 1,
        Ascending = 2,
        Descending = 3
    }
}
