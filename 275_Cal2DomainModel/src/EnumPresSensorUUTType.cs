using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel
{
    /// <summary>
    /// Pressure instrument types the pressure records test for (the values of UUTTypeConstant).
    /// </summary>
    public enum EnumPresSensorUUTType
    {
        ElectricContactPressureGauge = UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE,
    }
}
