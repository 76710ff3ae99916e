/*
 * Describes a transformer winding thermometer, a temperature instrument with an optional
 * remote-transmission signal. The flag says whether one exists and SignalInfo describes it, though
 * nothing here ties the two together.
 */
using System;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;

namespace Selbera.ACal.Dto.Instruments.Temperatures
{
    /// <summary>
    /// 变压器温度计
    /// 
    /// <p>包含示值温度计和电接点温度计，远传功能</p>
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Temperarure_TransformerWindingThermometer)]
    public class TransformerWindingThermometerInfo : TemperatureDUTInfo
    {

        /// <summary>
        /// 是否带远传信号
        /// </summary>
        public Boolean IsEnabledTeletransmissionSignal { get; set; }

        /// <summary>
        /// 远传功能信息
        /// </summary>
        public TeletransmissionSignalInfo SignalInfo { get; set; }

        public TransformerWindingThermometerInfo()
        {
            // Sets the enum value the locator attribute names.
            InstrumentType = InstrumentType.Temperarure_TransformerWindingThermometer;
        }


    }
}
