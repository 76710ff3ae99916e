using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// The display language of an instrument.
    /// </summary>
    [Serializable]
    public enum Languages
    {
        Chinese,
        English,
        /// <summary>Not read.</summary>
        UnKnown,
        German_Simplify,
        French_Simplify,
        Spanish_Simplify,
        Italian_Simplify,
        Portuguese_Simplify,
        Russian_Simplify,
        Japanese_Simplify,
        Chinese_Traditional,
        /// <summary>Same as <see cref="Chinese"/> (simplified Chinese).</summary>
        Chinese_Simplify = Chinese,
        /// <summary>Same as <see cref="English"/>.</summary>
        English_Simplify = English,
        /// <summary>Same as <see cref="UnKnown"/>.</summary>
        unknown = UnKnown,
    }
}
