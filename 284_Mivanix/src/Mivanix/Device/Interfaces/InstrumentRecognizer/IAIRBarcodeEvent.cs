using System;
using Mivanix.Device.Base.InstrumentRecognizer;

namespace Mivanix.Device.Interfaces.InstrumentRecognizer
{
    /// <summary>
    /// Raised when the recognizer reports a scanned barcode; handlers run on the raising thread.
    /// </summary>
    public interface IAIRBarcodeEvent
    {
        event EventHandler<AIRBarcodeEventArgs> OnBarcodeReceived;
    }
}
