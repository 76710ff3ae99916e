namespace Cal2.Wpf.Modules.LabDevices.ViewModels
{
    /// <summary>
    /// Interface indexes (DeviceInterfaceAttribute.InterfaceIndex) the lab device editor picks
    /// first: 200 is IPressureGauge, the pressure standard.
    /// </summary>
    public enum DeviceInterface
    {
        压力标准器 = 200,
    }
}
