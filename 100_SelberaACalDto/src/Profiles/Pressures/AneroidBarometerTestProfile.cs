/*
 * Extends the pressure profile with temperature settings for aneroid barometers, and replaces the
 * Pressure_Instrument type set by the base constructor with Pressure_AneroidBarometer. The added
 * numbers are non-nullable doubles, so an unset coefficient, set point or interval reads as 0, and
 * nothing here checks that the low set point is below the high one.
 */
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Instruments.Pressures.Data;

namespace Selbera.ACal.Dto.Profiles.Pressures
{
    [InstrumentTestProfileTypeLocator(InstrumentTestProfileType.Pressure_AneroidBarometer)]
    public class AneroidBarometerTestProfile : PressureInstrumentTestProfile
    {
        public AneroidBarometerTestProfile()
        {
            ProfileType = InstrumentTestProfileType.Pressure_AneroidBarometer;
        }

        /// <summary>
        /// TemperatureCoefficient is a plain value kept beside the
        /// IsManualInputTemperatureCoefficient flag, and nothing in this class switches between
        /// them, so both are stored whatever the flag says.
        /// </summary>
        public AneroidBarometerType BarometerType { get; set; }

        /// <summary>
        /// 是否手动输入温度系数
        /// </summary>
        public bool IsManualInputTemperatureCoefficient { get; set; }

        /// <summary>
        /// 温度系数(Pa/℃)
        /// </summary>
        public double TemperatureCoefficient { get; set; }

        /// <summary>
        /// 温度稳定性要求(℃/30min)
        /// </summary>
        public double TemperatureStableTimeSpanRequired { get; set; }


        /// <summary>
        /// 低温点温度设定值 (℃)
        /// </summary>
        public double LowTemperatureSetPoint { get; set; }

        /// <summary>
        /// 高温点温度设定值 (℃)
        /// </summary>
        public double HighTemperatureSetPoint { get; set; }

        /// <summary>
        /// 是否先进行低温检定 (高温太低，无法检定)
        /// </summary>
        public bool IsLowTemperatureFirst { get; set; }
        /// <summary>
        /// 读数间隔 (秒)
        /// </summary>
        public double ReadingInterval { get; set; }
    }
}
