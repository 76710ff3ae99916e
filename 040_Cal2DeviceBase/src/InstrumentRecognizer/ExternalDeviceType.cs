namespace Cal2.Device.Base.InstrumentRecognizer
{
    public enum ExternalDeviceType
    {
        Unkonwn = -1,
        None = 0,
        CPS = 1,
        PressureSwitch = 2,
    }
}
