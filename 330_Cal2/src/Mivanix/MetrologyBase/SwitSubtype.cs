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
        /// <summary>A name the callers use; next free value.</summary>
        Electric = 3,
        /// <summary>A name the callers use; next free value.</summary>
        Electronic = 4,
        /// <summary>A name the callers use; next free value.</summary>
        Process = 5,
    }
}
