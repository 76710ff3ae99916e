namespace Cal2.Wpf.Modules.LabDevices.ViewModels.TempFieldProbe
{
    /// <summary>
    /// Wire counts of a temperature field probe, as TempFieldProbeView.WireType holds them.
    /// ThreeWire is the WireType of the probes that may share a channel (SingelChannelContainerViewModel's
    /// setters let only those keep the other slot): the two-wire ones, 2, as the channel view (WireType 2
    /// leaves B free), AnalysisProbeViews and the probe solution's pairing of two-wire probes in A and B
    /// take it.
    /// </summary>
    public static class WireType
    {
        public const int ThreeWire = 2;
    }
}
