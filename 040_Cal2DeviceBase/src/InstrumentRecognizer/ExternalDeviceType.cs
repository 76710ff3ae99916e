/*
 * Enumerates the external devices attached to a recognizer, with -1 and its alias Unkonw marking
 * an unknown device.
 */
namespace Cal2.Device.Base.InstrumentRecognizer
{
    public enum ExternalDeviceType
    {
        Unkonwn = -1,
        None = 0,
        CPS = 1,
        PressureSwitch = 2,
        VentValve = 3,
        PressureSwitchValve = 4,
        Tapper = 5,
        ExternalScannerEnabled = 6,
        VentJunctionBoardV2 = 7,
        PowerSupply = 8,
        /// <summary>Same as <see cref="Unkonwn"/>.</summary>
        Unkonw = Unkonwn,
    }
}
