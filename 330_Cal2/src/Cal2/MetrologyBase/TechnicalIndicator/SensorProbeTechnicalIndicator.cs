/*
 * Adds a graduation type and a temperature range to the probe base and formats that range for
 * RangeString. It also declares GetConverter as the hook for turning electrical readings into
 * temperature, which returns null at this level.
 */
using System;
using Cal2.MetrologyBase.Temperatures;
using System.Xml.Serialization;
using Cal2.Wpf.ModuleBase;
using Cal2.MetrologyBase.Temperatures.Conversions;

namespace Cal2.MetrologyBase.TechnicalIndicator
{
    /// <summary>
    /// SensorProbe的技术指标, 测温用
    /// 针形探头
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(Temperature))]
    public class SensorProbeTechnicalIndicator:ProbeTechnicalIndicatorBase
    {
        /// <summary>
        /// Backs GraduationType only where that property is not overridden;
        /// WiredTemperatureProbeTechnicalIndicator keeps its own field.
        /// </summary>
        private UUTType _GraduationType;
        private TemperatureRange _Range;
              
        /// <summary>
        /// 分度类型
        /// </summary>
        public virtual UUTType GraduationType
        {
            get { return _GraduationType; }
            set
            {
                SetPropertyValue(ref _GraduationType, value, () => GraduationType);
            }
        }      

        /// <summary>
        /// 量程
        /// </summary>
        public TemperatureRange Range
        {
            get { return _Range; }
            set { SetPropertyValue(ref _Range, value, () => Range); }
        }

        /// <summary>
        /// 量程的描述字符串
        /// </summary>
        public override string RangeString
        {
            get
            {
                string value = string.Empty;
                // A null range, or one whose IsEmpty is true, gives empty text instead of its
                // ToString output.
                if (Range != null && !Range.IsEmpty())
                {
                    value = this.Range.ToString();
                }
                return value;
            }
        }

        //将电学量转换为温度
        public virtual TSensorConverterBase GetConverter()
        {
            // Only the wired RTD, TC and temperature probe subclasses return a converter; callers
            // of this base version get null.
            return null;
        }
    }
}
