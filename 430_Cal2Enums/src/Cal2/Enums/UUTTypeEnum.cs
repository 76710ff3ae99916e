using Cal2.Wpf.ModuleBase;

namespace Cal2.Enums
{
    /// <summary>
    /// Instrument type IDs the temperature calibration task and channel views compare with.
    /// </summary>
    public static class UUTTypeEnum
    {
        /// <summary>
        /// The temperature scanning inspector (温度巡检仪): the certificate charts read it as type
        /// 400060 ("温度巡检仪-热电阻").
        /// </summary>
        public const int 巡回检测仪 = UUTTypeConstant.PRO_TEMPERATURE_DISPLAY;
        /// <summary>
        /// Type IDs for which the code base knows no ID (UUTTypeConstant, SubUUTTypeConstant and
        /// UUTType.xml have none): values no configured type has (numbered on from UUTTypeHelper's),
        /// so those branches wait for the real IDs.
        /// </summary>
        public const int 标准温度计 = int.MinValue + 33;
        public const int 标准温度计普通 = int.MinValue + 34;
        public const int 指针温度计 = int.MinValue + 35;
        public const int 温度开关校验仪器 = int.MinValue + 36;
    }

    /// <summary>
    /// Type IDs of the sensor kinds whose set-point unit the temperature task keeps as the output
    /// signal unit, for which the code base knows no ID (UUTTypeConstant, SubUUTTypeConstant and
    /// UUTType.xml have none): values no configured type has, so those branches wait for the real IDs.
    /// </summary>
    public static class UUTCategory
    {
        public const int SurfaceSensor = int.MinValue + 37;
        public const int WorkPieceThermocouple = int.MinValue + 38;
        public const int ThermocoupleBatch = int.MinValue + 39;
    }
}
