using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.UUT.Constants
{
    /// <summary>
    /// Type and sub-type IDs the instrument import sets and compares: the types of
    /// UUTTypeConstant and the sub-type IDs the tree uses for them (type ID followed by the
    /// sub-type number). Kinds that no type or sub-type of this product stands for are below
    /// zero, which no instrument type has.
    /// </summary>
    public static class UUTClassType
    {
        public const int BOURDON_PRESSURE_GAUGE = UUTTypeConstant.P_DIAL_PRESSURE_GAUGE;
        public const int PRESSURE_GAUGE_ELECTRIC_CONTACT = UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE;

        public const int ELECTRICAL_MEASUREMENT = UUTTypeConstant.P_TRANSMITTER;
        public const int ELECTRICAL_MEASUREMENT_SIGNAL_OUTPUT = 10030010;
        public const int ELECTRICAL_MEASUREMENT_HART = 10030020;
        public const int ELECTRICAL_MEASUREMENT_PROFIBUS = 10030030;
        public const int ELECTRICAL_MEASUREMENT_FF = 10030040;

        public const int PRESSURE_SENSOR = UUTTypeConstant.P_SENSOR;
        public const int PRESSURE_SENSOR_ISOLATION = 10060010;
        public const int PRESSURE_SENSOR_LOW_IMPEDANCE = 10060020;

        public const int SPHYGMOMANOMETER = UUTTypeConstant.P_SPHYGMOMANOMETER;
        public const int SPHYGMOMANOMETER_BLOODPRESSUREMETER = 10080001;
        public const int SPHYGMOMANOMETER_BLOODPRESSUREGAUGE = 10080002;

        public const int LOCOMOTIVEPRESSUREGAUGE = UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE;
        public const int LOCOMOTIVEPRESSUREGAUGE_GENERAL = 100100010;
        public const int LOCOMOTIVEPRESSUREGAUGE_DOUBLEPIPE = 100100020;

        public const int ANEROIDBAROMETER = UUTTypeConstant.P_ANEROID_BAROMETER;
        public const int ANEROIDBAROMETER_GENERAL = 100120000;
        public const int ANEROIDBAROMETER_PRECISE = 100120005;
        public const int ANEROIDBAROMETER_HIGHLAND = 100120010;
        public const int ANEROIDBAROGRAPH_DIARY = 100120015;
        public const int ANEROIDBAROGRAPH_WEEKLY = 100120020;

        public const int THERMOMETER_DIGITAL = UUTTypeConstant.T_DIGITAL_THERMOMETER;
        public const int THERMOMETER_TRANSMITTER = UUTTypeConstant.T_TRANSMITTER;

        public const int PRESSURE_COMPARISON = -1;
        public const int ADJUSTABLE_PRECISE_PRESSURE_GAUGE = -2;
        public const int TANK_LEVEL = -3;
        public const int THERMOMETER_THERMOCOUPLE = -4;
        public const int THERMOMETER_ELETRIC_SIGNAL = -5;
        public const int THERMOMETER_HART = -6;
        public const int THERMOMETER10 = -7;
        public const int THERMOMETER50 = -8;
        public const int THERMOMETER100 = -9;
    }
}
