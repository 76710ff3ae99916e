/*
 * Exposes a single event, OnTaskReceived, whose handlers receive AIRTaskEventArgs.
 */
using System;
using Cal2.Device.Base.InstrumentRecognizer;

namespace Cal2.Device.Interfaces.InstrumentRecognizer
{
    public interface IAIRTaskEvent
    {
        event EventHandler<AIRTaskEventArgs> OnTaskReceived;
    }
}
