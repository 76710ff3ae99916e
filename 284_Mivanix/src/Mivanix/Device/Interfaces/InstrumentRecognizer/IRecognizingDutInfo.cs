/*
 * Gets DUT info either by scanning or through OnDutInfoReceived. It also sets and gets a gauge
 * archive, checks MeterType support, and exposes the target object and a flag for whether a DUT is
 * present.
 */
using System;
using Cal2.Device.Base.InstrumentRecognizer;
using Cal2.Device.Base.AutoCamera;

namespace Cal2.Device.Interfaces.InstrumentRecognizer
{
    public interface IRecognizingDutInfo
    {
        event EventHandler<AIRDUTInfoEventArgs> OnDutInfoReceived;
        RecognizedDutInfo ScanDutInfo();
        bool SetGageArchive(DutArchiveInfo dutArchiveInfo);
        DutArchiveInfo GetGageArchive();
        bool IsSupport(MeterType meterType);
        AutoReaderDutInfo TargetObjectInfo { get; }
        bool HasDut { get; }
    }
}
