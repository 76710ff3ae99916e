using Mivanix.Device.Base.InstrumentRecognizer;

namespace Mivanix.Device.Interfaces.InstrumentRecognizer
{
    /// <summary>
    /// Current communication state of the recognizer, for checking before issuing commands.
    /// </summary>
    public interface IAIRCommStatus
    {
        AIRCommStatus AIRStatus { get; }
        
    }
}
