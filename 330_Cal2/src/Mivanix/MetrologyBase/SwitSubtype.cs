using Mivanix.Wpf.ModuleBase.Localization;

namespace Mivanix.MetrologyBase
{
    /// <summary>
    /// Kinds of switch output: mechanical contact or NPN or PNP transistor.
    /// </summary>
    public enum SwitSubtype
    {
        Mechanical = 0,
        NPN = 1,
        PNP = 2,
    }
}
