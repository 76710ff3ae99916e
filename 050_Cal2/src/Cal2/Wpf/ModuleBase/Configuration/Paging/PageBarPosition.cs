/*
 * Where a page bar is shown; Both's value 3 equals Top | Bottom.
 */
namespace Cal2.Wpf.ModuleBase.Configuration.Paging
{
    public enum PageBarPosition
    {
        None = 0,
        Top = 1,
        Bottom = 2,
        Both = 3
    }
}
