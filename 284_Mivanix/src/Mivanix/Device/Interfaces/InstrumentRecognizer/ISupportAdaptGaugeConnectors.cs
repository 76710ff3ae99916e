/*
 * Reports whether the connector type adapts automatically, reads the current GaugeConnectorsType,
 * and sets it with a bool result.
 */
using Cal2.MetrologyBase;

namespace Cal2.Device.Interfaces.InstrumentRecognizer
{
    public interface ISupportAdaptGaugeConnectors
    {
        bool IsAutoAdapt { get; } 
        GaugeConnectorsType ConnectorsType { get; }
        bool SetConnectorsType(GaugeConnectorsType connectorType);
    }
}
