/*
 * Declares two settable strings, one for measure range and one for accuracy.
 */
namespace Cal2.MetrologyBase.TechnicalIndicator
{
    public interface IMultimeterMeasureTechinicalIndicatorInfo
    {
        string MeasureRangeInfo { get; set; }

        string AccuracyInfo { get; set; }
    }
}
