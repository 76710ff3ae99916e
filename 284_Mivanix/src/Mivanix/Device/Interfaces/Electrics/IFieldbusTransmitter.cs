/*
 * Declares connecting to, checking, reading device info from and disconnecting a transmitter, each
 * selected by a transmitter type ID. Connecting also takes a reconnect flag and a cancellation
 * source.
 */
using System.Threading;
using Cal2.DomainModel;

namespace Cal2.Device.Interfaces.Electrics
{
    /// <summary>
    /// PRM communicator    
    /// </summary>
    public interface IFieldbusTransmitter
    {
        bool ConnectTransmitter(int transmitterTypeID, bool reConnect, CancellationTokenSource cancellationTokenSource);
        bool IsTransmitterOnline(int transmitterTypeID);
        TransmitterDeviceInfo GetTransmitterDeviceInfo(int transmitterTypeID);
        bool DisconnectTransmitter(int transmitterTypeID);
    }
}
