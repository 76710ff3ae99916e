using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel
{
    /// <summary>
    /// The pressure sensor type and its general sub type (the IDs of UUTTypeConstant and SubUUTTypeConstant), as the sensor info passes them to the type helper.
    /// </summary>
    public static class PressureSensorSubtype
    {
        public const int PressureSensorType = UUTTypeConstant.P_SENSOR;
        public const int Normal = SubUUTTypeConstant.P_SENSOR_GENERAL;
    }
}
