/*
 * Requests extra supply power for a pressure transmitter, chosen by an integer transmitter type.
 */
using Cal2.Device.Base;
using Cal2.MetrologyBase;


namespace Cal2.Device.Interfaces.Pressure.Transmitter
{
    public interface IPressureTransmitterAdditionalPowerSupply
    {
        bool SetAdditionalPowersupply(int transmitterType);
    }
}
