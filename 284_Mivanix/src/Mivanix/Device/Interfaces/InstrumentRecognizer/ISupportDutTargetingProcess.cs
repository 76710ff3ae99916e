/*
 * A single read-only flag that tells whether DUT targeting is supported.
 */
namespace Cal2.Device.Interfaces.InstrumentRecognizer
{
    public interface ISupportDutTargetingProcess
    {
        bool IsSupportDutTargetingProcess { get; }
        
    }
}
