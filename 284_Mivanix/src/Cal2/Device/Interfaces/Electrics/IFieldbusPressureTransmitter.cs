/*
 * Declares the operations of a fieldbus pressure transmitter reached over HART: connecting and
 * checking presence by type ID, reading process values, writing named parameters and reading
 * device information.
 */
using Cal2.DomainModel;
using Cal2.MetrologyBase;

namespace Cal2.Device.Interfaces.Electrics
{
    /// <summary>
    /// 现场总线变送器接口，需要通过HART通讯接口
    /// </summary>
    public interface IFieldbusPressureTransmitter
    {
        bool ConnectTransmitter(int transmitterTypeID);
        bool IsTransmitterOnline(int transmitterTypeID);
        ElectricValue GetHARTProcessValue(int hartProcessTypeID);
        bool SetHARTParameter(string parameterID, string parameterValue);
        TransmitterDeviceInfo GetTransmitterDeviceInfo(int transmitterTypeID);
    }
}
