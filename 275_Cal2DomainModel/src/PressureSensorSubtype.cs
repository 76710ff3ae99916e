using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel
{
    /// <summary>
    /// The pressure sensor type and its general sub type (UUTTypeConstant, SubUUTTypeConstant).
    /// </summary>
    public enum PressureSensorSubtype
    {
        PressureSensorType = UUTTypeConstant.P_SENSOR,
        Normal = SubUUTTypeConstant.P_SENSOR_GENERAL,
    }
}
