/*
 * Exposes a single event, OnBarcodeReceived, which carries AIRBarcodeEventArgs.
 */
using System;
using Cal2.Device.Base.InstrumentRecognizer;

namespace Cal2.Device.Interfaces.InstrumentRecognizer
{
    public interface IAIRBarcodeEvent
    {
        event EventHandler<AIRBarcodeEventArgs> OnBarcodeReceived;
    }
}
