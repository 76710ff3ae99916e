/*
 * Disconnects the main circuit or connects it, either with no arguments or to a given channel.
 */
namespace Cal2.Device.Interfaces.Pressure
{
    public interface IPressureSwitchOfMainCircuit
    {
        bool DisconnectedMainCircuit();
        bool ConnectedMainCircuit(int channel);
        bool ConnectedMainCircuit();
    }
}
