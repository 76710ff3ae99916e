using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.MetrologyBase
{
    /// <summary>
    /// Kinds of switch output: mechanical contact or NPN or PNP transistor.
    /// </summary>
    public enum SwitSubtype
    {
        Mechanical = 0,
        NPN = 1,
        PNP = 2,
        NormallyClosed = 3,
        Dual = 4,
        NormallyOpen = 5,
        Passive = 6,
    }
}
