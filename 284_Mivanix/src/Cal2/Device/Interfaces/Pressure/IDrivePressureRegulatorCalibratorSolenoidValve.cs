/*
 * Declares opening and closing a solenoid valve, each returning a bool.
 */
namespace Cal2.Device.Interfaces.Pressure
{
    public interface IDrivePressureRegulatorCalibratorSolenoidValve
    {
        bool OpenSolenoidValve();
        bool CloseSolenoidValve();
    }
}
