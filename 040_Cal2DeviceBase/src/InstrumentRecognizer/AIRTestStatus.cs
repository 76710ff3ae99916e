namespace Cal2.Device.Base.InstrumentRecognizer
{
    public enum AIRTestStatus
    {
        Stopped,
        Starting,
        Testing,
        Stopping,
        NoTestTask = 4,
        PreviewTest = 5,
        EntryValueTest = 6,
    }
}
