/*
 * Declares CalibratorMode as an empty class with no members or behaviour.
 */
namespace Selbera.Comm.Devices.Cyrivik.RTC
{
    public class CalibratorMode {
       
    }
}
