/*
 * Lists solenoid valve ports and initializes, opens or closes one by integer port ID; each call
 * returns a bool.
 */
using System.Collections.Generic;
using Cal2.MetrologyBase;

namespace Cal2.Device.Interfaces.Pressure
{
    public interface IDriveSolenoidValve
    {
        List<SolenoidValvePort> GetSolenoidValvePorts();
        bool InitializeSolenoidValve(int portId);
        bool OpenSolenoidValve(int portId);
        bool CloseSolenoidValve(int portId);
    }
}
