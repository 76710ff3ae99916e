using System;
using System.Collections.Generic;

namespace Selbera.Comm.Devices.ATC.Data
{
    /// <summary>
    /// A sensor type.
    /// </summary>
    public enum SensorType
    {
        /// <summary>
        /// Unknown.
        /// </summary>
        Unknown,
        /// <summary>
        /// Other.
        /// </summary>
        Other,
        /// <summary>
        /// User.
        /// </summary>
        User,
        /// <summary>
        /// User defined.
        /// </summary>
        User_defined,
        /// <summary>
        /// Custom.
        /// </summary>
        CUSTOM,
        /// <summary>
        /// Standard type.
        /// </summary>
        StandardType,
        /// <summary>
        /// Table.
        /// </summary>
        TABLE,
        /// <summary>
        /// Rtd.
        /// </summary>
        RTD,
        /// <summary>
        /// Cvd.
        /// </summary>
        CVD,
        /// <summary>
        /// Rtdcvd sensor.
        /// </summary>
        RTDCVDSensor,
        /// <summary>
        /// Sprt.
        /// </summary>
        SPRT,
        /// <summary>
        /// Sprt sensor.
        /// </summary>
        SPRTSensor,
        /// <summary>
        /// Sprt std2.
        /// </summary>
        SPRTStd2,
        /// <summary>
        /// Platinum resistance std.
        /// </summary>
        PlatinumResistanceStd,
        /// <summary>
        /// Its90.
        /// </summary>
        ITS90,
        /// <summary>
        /// Loadable its.
        /// </summary>
        LoadableITS,
        /// <summary>
        /// Sensor container.
        /// </summary>
        SensorContainer,
        /// <summary>
        /// Tc.
        /// </summary>
        TC,
        /// <summary>
        /// Type k.
        /// </summary>
        TypeK,
        /// <summary>
        /// Stc.
        /// </summary>
        STC,
        /// <summary>
        /// Btc.
        /// </summary>
        BTC,
        /// <summary>
        /// Thermocouple.
        /// </summary>
        Thermocouple,
        /// <summary>
        /// Thermistor.
        /// </summary>
        THERMISTOR,
        /// <summary>
        /// Thermistor.
        /// </summary>
        Thermistor,
        /// <summary>
        /// Pt10.
        /// </summary>
        Pt10,
        /// <summary>
        /// Pt100.
        /// </summary>
        Pt100,
        /// <summary>
        /// Pt100 385.
        /// </summary>
        Pt100_385,
        /// <summary>
        /// Pt100 3916.
        /// </summary>
        Pt100_3916,
        /// <summary>
        /// Pt50 385.
        /// </summary>
        Pt50_385,
        /// <summary>
        /// Pt500 385.
        /// </summary>
        Pt500_385,
        /// <summary>
        /// Pt1000 385.
        /// </summary>
        Pt1000_385,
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
        /// Din43760 pt100.
        /// </summary>
        DIN43760_Pt100,
        /// <summary>
        /// Din43760 ni100.
        /// </summary>
        DIN43760_Ni100,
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
        /// Oiml r84 2003.
        /// </summary>
        OIML_R84_2003,
        /// <summary>
        /// Sama pt 100 ohm.
        /// </summary>
        SAMA_Pt_100Ohm,
        /// <summary>
        /// User specified callendar van dusen.
        /// </summary>
        User_Specified_Callendar_vanDusen,
        /// <summary>
        /// Cu10.
        /// </summary>
        Cu10,
        /// <summary>
        /// Cu50.
        /// </summary>
        Cu50,
        /// <summary>
        /// Cu53.
        /// </summary>
        Cu53,
        /// <summary>
        /// Cu100.
        /// </summary>
        Cu100,
        /// <summary>
        /// Cu100told.
        /// </summary>
        Cu100told,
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
        /// Cu wire 100 42 7 ohm degree c.
        /// </summary>
        CuWire_100_42_7_Ohm_DegreeC,
        /// <summary>
        /// Cu wire 10 0 427 v ohm degree c.
        /// </summary>
        CuWire_10_0_427V_Ohm_DegreeC,
        /// <summary>
        /// Ni100.
        /// </summary>
        Ni100,
        /// <summary>
        /// Ni120.
        /// </summary>
        Ni120,
        /// <summary>
        /// Ni100120.
        /// </summary>
        Ni100120,
        /// <summary>
        /// Nickel618.
        /// </summary>
        Nickel618,
        /// <summary>
        /// Nickel672.
        /// </summary>
        Nickel672,
        /// <summary>
        /// Ni wire 120 120 ohm 0 000672.
        /// </summary>
        NiWire_120_120_ohm_0_000672
    }
}
