/*
 * Base for probe indicators: digit counts for electrical and temperature values, certificate
 * uncertainty with its coverage factor, a correction-value object and accuracy text. IsWireTwo and
 * RangeString are virtual with fixed base answers, true and empty text, which the sensor and
 * humidity probe classes override.
 */
using System;
using System.Xml.Serialization;
using Cal2.MetrologyBase.Temperatures;

namespace Cal2.MetrologyBase.TechnicalIndicator
{
    /// <summary>
    /// 有线探头，温度探头，RTD温度探头的类
    /// </summary>
    [Serializable]
    public class ProbeTechnicalIndicatorBase : TechnicalIndicatorBase
    {
        /// <summary>
        /// The base answers true for any probe; WiredRTDProbeTechnicalIndicator derives the answer
        /// from WireType, and WiredTemperatureProbeTechnicalIndicator returns false.
        /// </summary>
        public virtual bool IsWireTwo
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Starts at 4 digits for electrical quantities, against 3 for temperatures below.
        /// </summary>
        public Int16 _ElectricDecimalDigits = 4;
        /// <summary>
        /// 电学量有效位数
        /// </summary>
        public Int16 ElectricDecimalDigits
        {
            get { return _ElectricDecimalDigits; }
            set { SetPropertyValue(ref _ElectricDecimalDigits, value, () => ElectricDecimalDigits); }
        }

        public Int16 _DecimalDigits = 3;
        /// <summary>
        /// 温度有效位数
        /// </summary>
        public Int16 DecimalDigits
        {
            get { return _DecimalDigits; }
            set { SetPropertyValue(ref _DecimalDigits, value, () => DecimalDigits); }
        }
               
        /// <summary>
        /// Nullable, so a missing certificate value stays null instead of reading as 0; nothing
        /// here ties it to KofUncertainty.
        /// </summary>
        private double? _UncertaintyOfCertificate;

        /// <summary>
        /// 不确定度
        /// </summary>
        public double? UncertaintyOfCertificate
        {
            get { return _UncertaintyOfCertificate; }
            set { SetPropertyValue(ref _UncertaintyOfCertificate, value, () => UncertaintyOfCertificate); }
        }

        private double? _KofUncertainty;

        /// <summary>
        /// 包含因子
        /// </summary>
        public double? KofUncertainty
        {
            get { return _KofUncertainty; }
            set { SetPropertyValue(ref _KofUncertainty, value, () => KofUncertainty); }
        }

        /// <summary>
        /// Created by the initializer, so CorrectionValue is non-null on a new instance unless a
        /// caller later assigns null.
        /// </summary>
        private TempFieldProbeCorrectionValue _CorrectionValue = new TempFieldProbeCorrectionValue();

        /// <summary>
        /// 系数
        /// </summary>
        public TempFieldProbeCorrectionValue CorrectionValue
        {
            get { return _CorrectionValue; }
            set { SetPropertyValue(ref _CorrectionValue, value, () => CorrectionValue); }
        }

        private string _AccuracyString;

        /// <summary>
        /// 精度
        /// </summary>
        public string AccuracyString
        {
            get { return _AccuracyString; }
            set { SetPropertyValue(ref _AccuracyString, value, () => AccuracyString); }
        }
        
        /// <summary>
        /// 测量范围的描述字符串
        /// </summary>
        public virtual string RangeString
        {
            get 
            { 
                // No range is known at this level; the subclasses that hold limits override this.
                return string.Empty;
            }           
        }
    }
}
