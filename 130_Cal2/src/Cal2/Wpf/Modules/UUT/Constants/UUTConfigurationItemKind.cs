using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.UUT.Constants
{
    /// <summary>
    /// Pressure gauge types whose defaults differ from the other pressure instruments.
    /// </summary>
    public enum UUTConfigurationItemKind
    {
        BarometerUUTType = UUTTypeConstant.P_DIAL_PRESSURE_GAUGE,
        LocomotiveBarometerUUTType = UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE
    }
}
