/*
 * Scans DUT model info and reads the knob's angle as a double, along with its gear info.
 */
using System;
using Cal2.Device.Base.AutoCamera;

namespace Cal2.Device.Interfaces.InstrumentRecognizer
{
    public interface IRecognizingDutModelInfo
    {
        RecognizedDutModelInfo ScanDutModelInfo();
        Double GetKnobAngle();
        KnobGearInfo GetKnobGearInfo();
    }
}
