/*
 * One calibration pair: a reference point and the value recorded for it.
 */
namespace Selbera.Comm.Devices.TCB_P.Data
{
    public class StandardCalibration
    {
        public double point { get; set; }
        public double value { get; set; }
    }
}
