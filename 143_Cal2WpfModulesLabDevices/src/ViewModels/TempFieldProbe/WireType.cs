namespace Cal2.Wpf.Modules.LabDevices.ViewModels.TempFieldProbe
{
    /// <summary>
    /// Wire counts of a temperature field probe, as TempFieldProbeView.WireType holds them.
    /// </summary>
    public static class WireType
    {
        public const int ThreeWire = 3;
    }
}
