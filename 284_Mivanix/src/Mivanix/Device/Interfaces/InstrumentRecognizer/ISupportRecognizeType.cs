using System.Collections.Generic;
using Mivanix.Device.Base.AutoCamera;

namespace Mivanix.Device.Interfaces.InstrumentRecognizer
{
    /// <summary>
    /// Meter types this recognizer can read; compare before SetRecognizeMeterType.
    /// </summary>
    public interface ISupportRecognizeType
    {
       List<MeterType> SupportTypes { get; }
        
    }
}
