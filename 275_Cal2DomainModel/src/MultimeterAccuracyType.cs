using System.ComponentModel;

namespace Cal2.DomainModel
{
    /// <summary>
    /// The Description values are language resource keys, not display text, so renaming a key
    /// breaks the lookup.
    /// </summary>
    public enum MultimeterAccuracyType
    {
        /// <summary>
        /// 读数读数(Reading + Digit)
        /// </summary>
        [Description("LANG_MULTIMETER_ACCURACY_TYPE_RDDGT")]
        RDG_DGT = 0,
        /// <summary>
        /// 读数读数(Reading + Full Scale)
        /// </summary>
        [Description("LANG_MULTIMETER_ACCURACY_TYPE_RDFS")]
        RDG_FS = 1,
        /// <summary>Same as <see cref="RDG_DGT"/>.</summary>
        RDDigit = RDG_DGT,
        /// <summary>Same as <see cref="RDG_DGT"/>.</summary>
        TYPE1 = RDG_DGT,
        /// <summary>Specified accuracy, which the UUT module (130) offers for a multimeter model; the next free value.</summary>
        Specification = 2,
        /// <summary>Typical accuracy, which the UUT module (130) offers for a multimeter model; the next free value.</summary>
        Typicaly = 3,
    }
}
