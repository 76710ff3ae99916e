/*
 * Valve positions that DSA5000.SetCalValveState turns into VALVE command text.
 */
namespace Selbera.Comm.Devices.ScanivalveScanner
{
    public enum  CalValveState
    {
        PX=1,
        CAL=2,
        PRG=3
    }
}
