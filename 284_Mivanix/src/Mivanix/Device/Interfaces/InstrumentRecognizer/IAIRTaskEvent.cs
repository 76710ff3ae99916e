using System;
using Mivanix.Device.Base.InstrumentRecognizer;

namespace Mivanix.Device.Interfaces.InstrumentRecognizer
{
    /// <summary>
    /// Raised when the recognizer receives a task.
    /// </summary>
    public interface IAIRTaskEvent
    {
        event EventHandler<AIRTaskEventArgs> OnTaskReceived;
    }
}
