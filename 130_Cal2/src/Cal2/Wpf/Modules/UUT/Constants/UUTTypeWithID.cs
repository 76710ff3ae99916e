namespace Cal2.Wpf.Modules.UUT.Constants
{
    /// <summary>
    /// Type IDs of the instrument wizard pages, in the wizard's own numbering (RTD instruments
    /// 2001xx indicators, 2002xx transmitters, 2003xx switches; thermocouple instruments 3001xx,
    /// 3002xx, 3003xx), as the other wizard pages set them.
    /// </summary>
    public enum UUTTypeWithID
    {
        RTDTansmitter = 200200,
        TCIndicatorsRecorders = 300100,
        TSSwitcheAndThermostat = 300300
    }

    /// <summary>
    /// Sub-type IDs of the RTD transmitters, as the RTD transmitter feature view model compares
    /// them.
    /// </summary>
    public enum UUTSubTypeWithID
    {
        RTDGeneralTemperatureTransmitter = 30002010,
        RTDCurrentTransmitter = 30002020,
        RTDHallSignalTransmitter = 30002030,
        OthersRTDTransmitter = 30002040
    }
}
