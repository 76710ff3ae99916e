/*
 * Exposes the current AIRCommStatus through the read-only AIRStatus property.
 */
using Cal2.Device.Base.InstrumentRecognizer;

namespace Cal2.Device.Interfaces.InstrumentRecognizer
{
    public interface IAIRCommStatus
    {
        AIRCommStatus AIRStatus { get; }
        
    }
}
