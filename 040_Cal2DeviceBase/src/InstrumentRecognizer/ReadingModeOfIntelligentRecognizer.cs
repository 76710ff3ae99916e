namespace Cal2.Device.Base.InstrumentRecognizer
{
    public enum ReadingModeOfIntelligentRecognizer
    {
        Preview,
        Analysis
    }
}
