/*
 * Forms the abstract base for the technical indicators used in temperature sensor calibration. It
 * adds a graduation type ID, a smart-sensor flag and a dictionary of named texts to
 * TTechnicalIndicatorBase. The unit and converter members return an unknown unit or null unless a
 * subclass overrides them. CreateTemperatureSensorConversionArguments builds one space-separated
 * argument string from the current UI culture.
 */
using System;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Cal2.Wpf.ModuleBase.Localization;

using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.MetrologyBase.TechnicalIndicator;

namespace Cal2.MetrologyBase.Temperatures
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// 温度传感器校准技术指标
    /// </summary>
    [Serializable]
    public abstract class TSensorTechnicalIndicator : TTechnicalIndicatorBase
    {
        #region Fields

        /// <summary>
        /// 传感器分度类型ID
        /// </summary>
        private string _GraduationTypeID;

        #endregion //Fields

        #region Properties

        /// <summary>
        /// 传感器分度类型ID
        /// </summary>
        public virtual string GraduationTypeID
        {
            get { return _GraduationTypeID; }
            // This uses the string-name overload of SetPropertyValue. IsSmartSensor below uses the
            // expression overload instead.
            set { this.SetPropertyValue<string>(ref _GraduationTypeID, value, "GraduationTypeID"); }
        }

        /// <summary>
        /// 传感器电子信号单位
        /// </summary>
        public virtual Unit ElectricySignalUnit
        {
            // Unless overridden, this is always Unit.unknown.
            get { return Unit.unknown; }
        }

        /// <summary>
        /// 获取热电偶转换器
        /// </summary>
        /// <returns>热电偶转换器</returns>
        public virtual TSensorConverterBase GetConverter()
        {
            // The base implementation returns null, so code that calls it without an override gets
            // no converter.
            return null;
        }

        /// <summary>
        /// 转换成热电偶转换器参数
        /// </summary>
        /// <returns>热电偶转换器参数</returns>
        public virtual TSensorConversionArgs ConvertToConversionArgs()
        {
            // Like GetConverter, the base version yields null.
            return null;
        }

        private bool _IsSmartSensor;
        /// <summary>
        /// 是否是智能传感器
        /// </summary>
        public bool IsSmartSensor
        {
            get { return _IsSmartSensor; }
            set
            {
                this.SetPropertyValue<bool>(ref _IsSmartSensor, value, () => this.IsSmartSensor);
            }
        }

        /// <summary>
        /// Readonly means each indicator has exactly one dictionary, which is never replaced,
        /// though its entries can change. XmlIgnore keeps it out of XML serialization.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, string> _Attributes = new System.Collections.Generic.Dictionary<string, string>();
        /// <summary>
        /// Named texts of the indicator, e.g. "IsSmart" with "True" or "False" (kept as the
        /// strings its parser reads).
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public System.Collections.Generic.Dictionary<string, string> Attributes
        {
            get { return _Attributes; }
        }

        #endregion //Properties

        #region 压制3501新增
        /// <summary>
        /// 生成N3501A特供字符串
        /// </summary>
        /// <returns>字符串</returns>
        public virtual string CreateTemperatureSensorConversionArguments()
        {
            string sCultureInfo = "en-US";
            // Only three cultures pass through as they are; any other value, for example "fr-FR",
            // falls back to "en-US".
            switch (LanguageHelper.Instance.CurrentCulture)
            {
                case "en-US":
                    sCultureInfo = "en-US";
                    break;
                case "zh-CHS":
                    sCultureInfo = "zh-CHS";
                    break;
                case "zh-CHT":
                    sCultureInfo = "zh-CHT";
                    break;
                default:
                    sCultureInfo = "en-US";
                    break;
            }

            // With culture "zh-CHS", the result is "ACAL_TOOL_LANGUAGE=zh-CHS 0 ", then the text
            // of TemperatureUnit.C, a space and 20000001.
            string strValue = "ACAL_TOOL_LANGUAGE=" + sCultureInfo;
            strValue += " ";
            strValue += "0 " + TemperatureUnit.C.ToString();
            strValue += " ";

            // This number is the last space-separated token, and no space follows it.
            strValue += 20000001.ToString();

            return strValue;
        }
        #endregion

        #region Constructors

        /// <summary>
        /// 构造函数
        /// </summary>
        protected TSensorTechnicalIndicator()
            : base()
        { }

        #endregion //Constructors
    }
}
