/*
 * Numbers a multimeter's display resolution; each member's Description holds a text key, and the
 * unset member's key is empty.
 */
using System.ComponentModel;

namespace Cal2.DomainModel.Multimeter
{
    public enum DisplayBitsType
    {
        /// <summary>
        /// This is 0, so unset fields read as this member.
        /// </summary>
        [Description("")]
        Unkown,
        [Description("LANG_MULTIMETER_DISPLAY_BIT_THREEPOINTFIVE")]
        ThreePointFiveBits,
        [Description("LANG_MULTIMETER_DISPLAY_BIT_FOURPOINTFIVE")]
        FourPointFiveBits,
        [Description("LANG_MULTIMETER_DISPLAY_BIT_FIVEPOINTFIVE")]
        FivePointFiveBits,
        [Description("LANG_MULTIMETER_DISPLAY_BIT_SIXPOINTFIVE")]
        SixPointFiveBits,
        [Description("LANG_MULTIMETER_DISPLAY_BIT_SEVENPOINTFIVE")]
        SevenPointFiveBits,
    }
}
