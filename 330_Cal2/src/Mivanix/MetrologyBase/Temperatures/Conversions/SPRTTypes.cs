using System.ComponentModel;


namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    /// <summary>
    /// Coefficient sets for the high-temperature range, with the valid span in each description.
    /// </summary>
    public enum SPRT_HR_Type
    {
        /// <summary>
        /// -1 means no set is chosen, so valid sets start at zero.
        /// </summary>
        [Description("None")]
        None = -1,
        [Description("A6,B6,C6,D6,W660_323 (0~960)°C")]
        A6B6C6D6W660_323 = 0,
        [Description("A7,B7,C7 (0~660)°C")]
        A7B7C7 = 1,
        [Description("A8,B8 (0~420)°C")]
        A8B8 = 2,
        [Description("A9,B9 (0~232)°C")]
        A9B9 = 3,
        [Description("A10 (0~157)°C")]
        A10 = 4,
        [Description("A11 (0~30)°C")]
        A11 = 5,
        /// <summary>Same as <see cref="A6B6C6D6W660_323"/>.</summary>
        I = A6B6C6D6W660_323,
        /// <summary>Same as <see cref="A6B6C6D6W660_323"/>.</summary>
        Ag_Al_Zn_Sn = A6B6C6D6W660_323,
        /// <summary>Same as <see cref="A7B7C7"/>.</summary>
        II = A7B7C7,
        /// <summary>Same as <see cref="A7B7C7"/>.</summary>
        Al_Zn_Sn = A7B7C7,
        /// <summary>Same as <see cref="A7B7C7"/>.</summary>
        CAE = A7B7C7,
        /// <summary>Same as <see cref="A8B8"/>.</summary>
        III = A8B8,
        /// <summary>Same as <see cref="A8B8"/>.</summary>
        Zn_Sn = A8B8,
        /// <summary>Same as <see cref="A8B8"/>.</summary>
        CAB = A8B8,
        /// <summary>Same as <see cref="A9B9"/>.</summary>
        IV = A9B9,
        /// <summary>Same as <see cref="A9B9"/>.</summary>
        Sn_In = A9B9,
        /// <summary>Same as <see cref="A9B9"/>.</summary>
        TCE = A9B9,
        /// <summary>Same as <see cref="A10"/>.</summary>
        V = A10,
        /// <summary>Same as <see cref="A10"/>.</summary>
        In = A10,
        /// <summary>Same as <see cref="A10"/>.</summary>
        TPW313K = A10,
        /// <summary>Same as <see cref="A11"/>.</summary>
        V_1 = A11,
        /// <summary>Same as <see cref="A11"/>.</summary>
        Ga = A11,
        /// <summary>Same as <see cref="A11"/>.</summary>
        TPW303K = A11,
        /// <summary>Same as <see cref="None"/>.</summary>
        Hr25_25_Ohms = None,
        /// <summary>Same as <see cref="None"/>.</summary>
        Undefined = None,
        /// <summary>A probe type the UUT module (130) offers for the high range; the next free value.</summary>
        HRT_259 = 6,
        /// <summary>A probe type the UUT module (130) offers for the high range; the next free value.</summary>
        HRT_420 = 7,
        /// <summary>A probe type the UUT module (130) offers for the high range; the next free value.</summary>
        HRT_804_15 = 8,
        /// <summary>A probe type the UUT module (130) offers for the high range; the next free value.</summary>
        HRT_419_527_15 = 9,
        /// <summary>A probe type the UUT module (130) offers for the high range; the next free value.</summary>
        HRIPI_419_527_15 = 10,
        /// <summary>A probe type the UUT module (130) offers for the high range; the next free value.</summary>
        HRT_230_00 = 11,
        /// <summary>A probe type the UUT module (130) offers for the high range; the next free value.</summary>
        HRBlack = 12,
        /// <summary>A probe type the UUT module (130) offers for the high range; the next free value.</summary>
        HRCrimson = 13,
        /// <summary>A probe type the UUT module (130) offers for the high range; the next free value.</summary>
        HRGrey = 14,
        /// <summary>A probe type the UUT module (130) offers for the high range; the next free value.</summary>
        HRPink = 15,
        /// <summary>A probe type the UUT module (130) offers for the high range; the next free value.</summary>
        HRPurple = 16,
        /// <summary>A probe type the UUT module (130) offers for the high range; the next free value.</summary>
        HRRed = 17,
        /// <summary>Named by the calibrator module's task import (280).</summary>
        TPW_630 = 18,
        /// <summary>Named by the calibrator module's task import (280).</summary>
        HITT = 19,
    }

    /// <summary>
    /// Coefficient sets for the low-temperature range below 0 °C.
    /// </summary>
    public enum SPRT_LR_Type
    {
        [Description("None")]
        None = -1,
        /// <summary>
        /// A4,B4 
        /// T68(-200~0)°C 
        /// T90(-200~ 0)℃
        /// </summary>
        [Description("A4,B4 (-200~0)°C")]
        A4B4 = 0,
        /// <summary>
        /// A5,B5
        /// T68(-40~0)°C
        /// T90(-40~0)℃
        /// </summary>
        [Description("A5,B5 (-40~0)°C")]
        A5B5 = 1,
        /// <summary>Same as <see cref="A4B4"/>.</summary>
        A = A4B4,
        /// <summary>Same as <see cref="A4B4"/>.</summary>
        One = A4B4,
        /// <summary>Same as <see cref="A4B4"/>.</summary>
        Ar_Hg = A4B4,
        /// <summary>Same as <see cref="A5B5"/>.</summary>
        B = A5B5,
        /// <summary>Same as <see cref="A5B5"/>.</summary>
        Two = A5B5,
        /// <summary>Same as <see cref="A5B5"/>.</summary>
        Hg_Ga = A5B5,
        /// <summary>Same as <see cref="None"/>.</summary>
        Lr0_25_Ohms = None,
        Custom = 2,
        /// <summary>Same as <see cref="None"/>.</summary>
        Undefined = None,
        /// <summary>A probe type the UUT module (130) offers for the low range; the next free value.</summary>
        HRO__5_85_1_1_0925 = 3,
        /// <summary>A probe type the UUT module (130) offers for the low range; the next free value.</summary>
        PRT_25 = 4,
        /// <summary>A probe type the UUT module (130) offers for the low range; the next free value.</summary>
        PRT_100 = 5,
        /// <summary>A probe type the UUT module (130) offers for the low range; the next free value.</summary>
        LR659_4Probe = 6,
        /// <summary>A probe type the UUT module (130) offers for the low range; the next free value.</summary>
        LR659KProbe = 7,
        /// <summary>A probe type the UUT module (130) offers for the low range; the next free value.</summary>
        STP100_420 = 8,
        /// <summary>Named by the calibrator module's task import (280).</summary>
        TPW_0 = 9,
        /// <summary>Named by the calibrator module's task import (280).</summary>
        WZPB2_80 = 10,
        /// <summary>Named by the calibrator module's task import (280).</summary>
        Others = 11,
    }
}
