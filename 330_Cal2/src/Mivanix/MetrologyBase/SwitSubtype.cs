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
        /// <summary>The electric (mechanical contact) switch; same as <see cref="Mechanical"/>.</summary>
        Electric = Mechanical,
        /// <summary>The electronic switch; same as <see cref="NPN"/>.</summary>
        Electronic = NPN,
        /// <summary>The process switch; same as <see cref="PNP"/>.</summary>
        Process = PNP,
        NormallyClosed = 6,
        Dual = 7,
        NormallyOpen = 8,
        Passive = 9,
        Single = 10,
    }
}
