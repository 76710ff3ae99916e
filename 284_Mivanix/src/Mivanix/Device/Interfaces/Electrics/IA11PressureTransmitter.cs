using System;
using Mivanix.DomainModel;
using Mivanix.MetrologyBase;

namespace Mivanix.Device.Interfaces.Electrics
{
    /// <summary>
    /// A11 Fieldbus of pressure transmitter
    /// </summary>
    public interface IA11PressureTransmitter : IFieldbusTransmitter
    {
        /// <summary>
        /// The 64-bit device address as raw bytes. DelayedDataCollectionTime sets how long to wait
        /// before sampling.
        /// </summary>
        byte[] CurrentAddress64 { get; set; }
        Mivanix.MetrologyBase.Pressure GetA11MeasurementValue();

        TimeSpan DelayedDataCollectionTime { get; set; }
        TimeSpan MinCommunicationCycle { get; }
        /// <summary>
        /// SetCommunicationCycle should not go below MinCommunicationCycle.
        /// OriginalCommunicationCycle holds a value that can be restored later.
        /// </summary>
        TimeSpan GetCommunicationCycle();
        bool SetCommunicationCycle(TimeSpan time);
        TimeSpan OriginalCommunicationCycle { get; set; }
    }
}
