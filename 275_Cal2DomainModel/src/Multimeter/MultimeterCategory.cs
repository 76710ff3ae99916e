/*
 * Sets how a multimeter is operated; values start at 1, so 0 matches no member.
 */
using System.ComponentModel;


namespace Cal2.DomainModel.Multimeter
{
    public enum MultimeterCategory
    {
        [Description("LANG_MULTIMETER_DEVICE_CATEGORY_AUTO")]
        Auto = 1,
        [Description("LANG_MULTIMETER_DEVICE_CATEGORY_MANUAL")]
        Manual = 2,
        [Description("LANG_MULTIMETER_DEVICE_CATEGORY_FULLAUTO")]
        FullAuto = 3,
        /// <summary>A name the callers use; next free value.</summary>
        Statistics = 4,
    }
}
