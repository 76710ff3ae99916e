/*
 * Enumerates the reading modes of the intelligent recognizer.
 */
namespace Cal2.Device.Base.InstrumentRecognizer
{
    public enum ReadingModeOfIntelligentRecognizer
    {
        Preview,
        Analysis,
        Normalize = 2,
        Normal = 3,
        Voting = 4,
    }
}
