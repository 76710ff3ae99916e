/*
 * Extends the fieldbus transmitter contract with a byte-array address, a pressure reading, and
 * access to the communication cycle (current, minimum, original, settable) plus a delayed
 * data-collection time.
 */
using System;
using Cal2.DomainModel;
using Cal2.MetrologyBase;

namespace Cal2.Device.Interfaces.Electrics
{
    /// <summary>
    /// A11 Fieldbus of pressure transmitter
    /// </summary>
    public interface IA11PressureTransmitter : IFieldbusTransmitter
    {
        byte[] CurrentAddress64 { get; set; }
        Cal2.MetrologyBase.Pressure GetA11MeasurementValue();

        TimeSpan DelayedDataCollectionTime { get; set; }
        TimeSpan MinCommunicationCycle { get; }
        TimeSpan GetCommunicationCycle();
        bool SetCommunicationCycle(TimeSpan time);
        TimeSpan OriginalCommunicationCycle { get; set; }
    }
}
