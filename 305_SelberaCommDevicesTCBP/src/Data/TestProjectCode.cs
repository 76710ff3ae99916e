/*
 * Numbers the three test projects a calibration can refer to, starting at zero.
 */
namespace Selbera.Comm.Devices.TCB_P.Data
{
    public enum TestProjectCode
    {
        MES_TC_MV = 0,
        MES_COLD_External = 1,
        MES_COLD_Inner = 2,
    }
}
