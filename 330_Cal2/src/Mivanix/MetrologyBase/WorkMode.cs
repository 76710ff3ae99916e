using Mivanix.Wpf.ModuleBase.Localization;

namespace Mivanix.MetrologyBase
{
    /// <summary>
    /// Working modes; the values follow declaration order.
    /// </summary>
    public enum WorkMode
    {
        FAST,
        HSTable,
        MANual
    }
}
