/*
 * Abstract base for space temperature field devices under calibration. It holds the temperature
 * range and display digits, plus humidity bounds and digits stored as separate doubles rather than
 * a range object.
 */
using System.Xml.Serialization;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Instruments.SpaceTemperatureFields
{
    public abstract class SpaceTemperatureFieldDUTInfo : Instrument
    {
        /// <summary>
        /// The constructor is empty and sets no InstrumentType, so each concrete subclass must set
        /// it.
        /// </summary>
        public SpaceTemperatureFieldDUTInfo()
            : base()
        {

        }

        /// <summary>
        /// 温度测量范围
        /// </summary>
        public PhysicalQuantityRange TemperatureMeasureRange { get; set; }

        /// <summary>
        /// 温度数据位数
        /// </summary>
        public int TemperatureDataDigits { get; set; }

        /// <summary>
        /// 湿度范围上限
        /// </summary>
        public double HumidityRangeUpper { get; set; }

        /// <summary>
        /// 湿度范围下限
        /// </summary>
        public double HumidityRangeLower { get; set; }

        /// <summary>
        /// 湿度数据位数
        /// </summary>
        public int HumidityDataDigits { get; set; }
    }
}
