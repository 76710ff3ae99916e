using System;
using Mivanix.Device.Base.AutoCamera;

namespace Mivanix.Device.Interfaces.InstrumentRecognizer
{
    /// <summary>
    /// Reads DUT model info and knob position from the image.
    /// </summary>
    public interface IRecognizingDutModelInfo
    {
        RecognizedDutModelInfo ScanDutModelInfo();
        Double GetKnobAngle();
        KnobGearInfo GetKnobGearInfo();
    }
}
