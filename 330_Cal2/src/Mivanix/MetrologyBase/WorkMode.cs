/*
 * Lists three work modes, numbered 0 to 2 by declaration order.
 */
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.MetrologyBase
{
    public enum WorkMode
    {
        FAST,
        HSTable,
        MANual
    }
}
