namespace Cal2.Device.Base.InstrumentRecognizer
{
    public enum AIRTestStatus
    {
        Stopped,
        Starting,
        Testing,
        Stopping,
    }
}
