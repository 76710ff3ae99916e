namespace Selbera.Comm.Devices.ATC.Task.Types
{
    /// <summary>
    /// A resistance thermometer type.
    /// </summary>
    public enum RTDSensorType
    {
        /// <summary>
        /// Cu10 427.
        /// </summary>
        CU10_427,
        /// <summary>
        /// Cu10 v.
        /// </summary>
        CU10_V,
        /// <summary>
        /// Copper10 425.
        /// </summary>
        Copper10_425,
        /// <summary>
        /// Copper10 427.
        /// </summary>
        Copper10_427,
        /// <summary>
        /// Copper10 428.
        /// </summary>
        Copper10_428,
        /// <summary>
        /// Cu10.
        /// </summary>
        Cu10,
        /// <summary>
        /// Cu100.
        /// </summary>
        Cu100,
        /// <summary>
        /// Cu100told.
        /// </summary>
        Cu100told,
        /// <summary>
        /// Cu50.
        /// </summary>
        Cu50,
        /// <summary>
        /// Cu53.
        /// </summary>
        Cu53,
        /// <summary>
        /// Cu w100.
        /// </summary>
        CuW100,
        /// <summary>
        /// Cu wire 100 42 7 ohm degree c.
        /// </summary>
        CuWire_100_42_7_Ohm_DegreeC,
        /// <summary>
        /// Cu wire 10 0 427 v ohm degree c.
        /// </summary>
        CuWire_10_0_427V_Ohm_DegreeC,
        /// <summary>
        /// Din43760 ni100.
        /// </summary>
        DIN43760_Ni100,
        /// <summary>
        /// Din43760 pt100.
        /// </summary>
        DIN43760_Pt100,
        /// <summary>
        /// En60751 pt100 gost6651 94.
        /// </summary>
        EN60751_Pt100_GOST6651_94,
        /// <summary>
        /// En60751 pt100 its 68.
        /// </summary>
        EN60751_Pt100_ITS_68,
        /// <summary>
        /// En60751 pt100 its 90.
        /// </summary>
        EN60751_Pt100_ITS_90,
        /// <summary>
        /// Heat sensor platinum3852.
        /// </summary>
        HeatSensorPlatinum3852,
        /// <summary>
        /// Iec pt385 100 ohm.
        /// </summary>
        IEC_Pt385_100Ohm,
        /// <summary>
        /// Iec pt392 100 ohm.
        /// </summary>
        IEC_Pt392_100Ohm,
        /// <summary>
        /// Ipts 1968 its 1990.
        /// </summary>
        IPTS_1968_ITS_1990,
        /// <summary>
        /// Jis1604 jpt100.
        /// </summary>
        JIS1604_JPT100,
        /// <summary>
        /// Jis1604 pt10.
        /// </summary>
        JIS1604_PT10,
        /// <summary>
        /// Jis1604 pt100.
        /// </summary>
        JIS1604_PT100,
        /// <summary>
        /// Jis1604 pt25.
        /// </summary>
        JIS1604_PT25,
        /// <summary>
        /// Jis1604 pt50.
        /// </summary>
        JIS1604_PT50,
        /// <summary>
        /// Jis 1604 1604.
        /// </summary>
        JIS_1604_1604,
        /// <summary>
        /// Ni120 672.
        /// </summary>
        NI120_672,
        /// <summary>
        /// Ni100.
        /// </summary>
        Ni100,
        /// <summary>
        /// Ni100120.
        /// </summary>
        Ni100120,
        /// <summary>
        /// Ni120.
        /// </summary>
        Ni120,
        /// <summary>
        /// Ni w100.
        /// </summary>
        NiW100,
        /// <summary>
        /// Ni w120.
        /// </summary>
        NiW120,
        /// <summary>
        /// Ni w140.
        /// </summary>
        NiW140,
        /// <summary>
        /// Ni w1 300.
        /// </summary>
        NiW1_300,
        /// <summary>
        /// Ni wire 120 120 ohm 0 000672.
        /// </summary>
        NiWire_120_120_ohm_0_000672,
        /// <summary>
        /// Nickel618.
        /// </summary>
        Nickel618,
        /// <summary>
        /// Nickel672.
        /// </summary>
        Nickel672,
        /// <summary>
        /// Oiml r84 2003.
        /// </summary>
        OIML_R84_2003,
        /// <summary>
        /// Other.
        /// </summary>
        Other,
        /// <summary>
        /// Pt1000 385.
        /// </summary>
        PT1000_385,
        /// <summary>
        /// Pt100 385 din.
        /// </summary>
        PT100_385DIN,
        /// <summary>
        /// Pt100 391.
        /// </summary>
        PT100_391,
        /// <summary>
        /// Pt100 3916.
        /// </summary>
        PT100_3916,
        /// <summary>
        /// Pt100 392.
        /// </summary>
        PT100_392,
        /// <summary>
        /// Pt100 4.
        /// </summary>
        PT100_4,
        /// <summary>
        /// Pt25 3916 ecm.
        /// </summary>
        PT25_3916_ECM,
        /// <summary>
        /// Platinum3852.
        /// </summary>
        Platinum3852,
        /// <summary>
        /// Platinum3902.
        /// </summary>
        Platinum3902,
        /// <summary>
        /// Platinum3905.
        /// </summary>
        Platinum3905,
        /// <summary>
        /// Platinum3916.
        /// </summary>
        Platinum3916,
        /// <summary>
        /// Platinum3926.
        /// </summary>
        Platinum3926,
        /// <summary>
        /// Pt10.
        /// </summary>
        Pt10,
        /// <summary>
        /// Pt100.
        /// </summary>
        Pt100,
        /// <summary>
        /// Pt1000 385.
        /// </summary>
        Pt1000_385,
        /// <summary>
        /// Pt100 385.
        /// </summary>
        Pt100_385,
        /// <summary>
        /// Pt100 3916.
        /// </summary>
        Pt100_3916,
        /// <summary>
        /// Pt500 385.
        /// </summary>
        Pt500_385,
        /// <summary>
        /// Pt50 385.
        /// </summary>
        Pt50_385,
        /// <summary>
        /// Pt w100 385.
        /// </summary>
        PtW100_385,
        /// <summary>
        /// Pt w100 391.
        /// </summary>
        PtW100_391,
        /// <summary>
        /// Pt w100 3926.
        /// </summary>
        PtW100_3926,
        /// <summary>
        /// Pt w1 385.
        /// </summary>
        PtW1_385,
        /// <summary>
        /// Pt w1 3925.
        /// </summary>
        PtW1_3925,
        /// <summary>
        /// Sama pt 100 ohm.
        /// </summary>
        SAMA_Pt_100Ohm,
        /// <summary>
        /// Unknown.
        /// </summary>
        Unknown,
        /// <summary>
        /// User.
        /// </summary>
        User,
        /// <summary>
        /// User specified callendar van dusen.
        /// </summary>
        User_Specified_Callendar_vanDusen,
        /// <summary>
        /// User defined.
        /// </summary>
        User_defined,
        /// <summary>
        /// Other.
        /// </summary>
        other
    }
}
