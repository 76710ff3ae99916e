using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel
{
    /// <summary>
    /// Instrument type IDs the gauge infos and the pressure test programs compare with (the values of
    /// UUTTypeConstant/SubUUTTypeConstant).
    /// </summary>
    public static class UUTTypes
    {
        public const int 信号调理仪表 = UUTTypeConstant.PRO_TEMPERATURE_SWITCH;
        /// <summary>
        /// Type and sub-type IDs the pressure test program compares with, for which the code base
        /// knows no ID (UUTTypeConstant, SubUUTTypeConstant and UUTType.xml have none): values no
        /// configured type has (numbered on from UUTType's), so those branches wait for the real IDs.
        /// </summary>
        public const int Military1362 = int.MinValue + 18;
        public const int Level = int.MinValue + 19;
        public const int ACal = int.MinValue + 20;
        public const int ACal530 = int.MinValue + 21;
        public const int ACal550 = int.MinValue + 22;
        public const int Precision200_Back = int.MinValue + 23;
        public const int Precision200_Front = int.MinValue + 24;
    }
}
