/*
 * Lists the supported MeterType values as a List returned from a getter.
 */
using System.Collections.Generic;
using Cal2.Device.Base.AutoCamera;

namespace Cal2.Device.Interfaces.InstrumentRecognizer
{
    public interface ISupportRecognizeType
    {
       List<MeterType> SupportTypes { get; }
        
    }
}
