/*
 * Holds the measured-quantity side of a temperature-humidity instrument under test: both
 * measurement ranges, display digit counts, fixed tolerance values with their rounded "±" strings,
 * the tolerance model, communication identifiers and extra report fields. The digit and tolerance
 * setters rebuild the matching rounded string each time, and the string getters build it lazily if
 * it was never set. ParseUUT and ConvertToUUT map these fields to and from the UUT record, after
 * the base class has done its part. IsHumidity chooses which channel GetMeasureRangeUnit reports
 * on, and derived types use it the same way.
 */
using System;
using System.Collections.Generic;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase.Accuracy;
using Cal2.Util;
using Cal2.DomainModel.Calibration.UUTInfo.Thermohygrometer.Domain;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase.Humiditys;
using Cal2.MetrologyBase.Temperatures;

using Cal2.Metro;
using System.Xml.Serialization;

namespace Cal2.DomainModel.Calibration.UUTInfo
{
    /// <summary>
    /// 被检温湿度变送器信息
    /// </summary>
    [Serializable]
    public class ThermohygrometerDUTInfo : UUTBaseInfo
    {
        /// <summary>
        /// 温度测量范围
        /// </summary>
        private TemperatureRange _TemperatureMeasureRange = TemperatureRange.Empty;
        /// <summary>
        /// Starts as TemperatureRange.Empty. ConvertToUUT writes the range only when it is non-null
        /// and not empty.
        /// </summary>
        public TemperatureRange TemperatureMeasureRange
        {
            get { return _TemperatureMeasureRange; }
            set { SetPropertyValue<TemperatureRange>(ref this._TemperatureMeasureRange, value, "TemperatureMeasureRange"); }
        }
        /// <summary>
        /// 湿度测量范围
        /// </summary>
        private HumidityRange _HumidityMeasureRange = new HumidityRange(double.NaN, double.NaN);
        /// <summary>
        /// Starts with NaN for both bounds when no humidity range has been parsed.
        /// </summary>
        public HumidityRange HumidityMeasureRange
        {
            get { return _HumidityMeasureRange; }
            set { SetPropertyValue<HumidityRange>(ref this._HumidityMeasureRange, value, "HumidityMeasureRange"); }
        }

        private int _TemperatureDataDigits;
        /// <summary>
        /// 温度数据位数
        /// </summary>
        public int TemperatureDataDigits
        {
            // Number of decimal digits used to round FixedTemperatureToleranceValue for display.
            get { return _TemperatureDataDigits; }
            set
            {
                SetPropertyValue<int>(ref this._TemperatureDataDigits, value, "TemperatureDataDigits");
                // The digit count is stored before the string is rebuilt, so the rounding uses the
                // new count.
                this.FixedTemperatureToleranceValueString = string.Format("±{0}", DecimalDigitsRound.Round(this.FixedTemperatureToleranceValue, this.TemperatureDataDigits));
            }
        }

        private int _HumidityDataDigits;
        /// <summary>
        /// 湿度数据位数
        /// </summary>
        public int HumidityDataDigits
        {
            get { return _HumidityDataDigits; }
            set
            {
                SetPropertyValue<int>(ref this._HumidityDataDigits, value, "HumidityDataDigits");
                // Rebuilds the humidity tolerance string with the new digit count, in the same way
                // as for temperature.
                this.FixedHumidityToleranceValueString = string.Format("±{0}", DecimalDigitsRound.Round(this.FixedHumidityToleranceValue, this.HumidityDataDigits));
            }
        }

        private double _FixedTemperatureToleranceValue;
        /// <summary>
        /// 固定的允许误差量值，选择AccuracyType为ValueAccuracy时才使用
        /// </summary>
        public double FixedTemperatureToleranceValue
        {
            get { return _FixedTemperatureToleranceValue; }
            set
            {
                SetPropertyValue<double>(ref this._FixedTemperatureToleranceValue, value, "FixedTemperatureToleranceValue");
                // Both this setter and the TemperatureDataDigits setter rebuild the string. The
                // order in which ParseUUT sets them therefore does not change the final text.
                this.FixedTemperatureToleranceValueString = string.Format("±{0}", DecimalDigitsRound.Round(this._FixedTemperatureToleranceValue, this.TemperatureDataDigits));
            }
        }

        private double _FixedHumidityToleranceValue;
        /// <summary>
        /// 固定的允许误差量值，选择AccuracyType为ValueAccuracy时才使用
        /// </summary>
        public double FixedHumidityToleranceValue
        {
            get { return _FixedHumidityToleranceValue; }
            set
            {
                SetPropertyValue<double>(ref this._FixedHumidityToleranceValue, value, "FixedHumidityToleranceValue");
                // Rounds the new humidity tolerance to HumidityDataDigits and stores it as
                // "±value".
                this.FixedHumidityToleranceValueString = string.Format("±{0}", DecimalDigitsRound.Round(this._FixedHumidityToleranceValue, this.HumidityDataDigits));
            }
        }

        private string _FixedTemperatureToleranceValueString;
        /// <summary>
        /// 修约后的允许误差量值
        /// </summary>
        public string FixedTemperatureToleranceValueString
        {
            get
            {
                // A null or empty cache is rebuilt on read. This covers an object on which neither
                // setter has run, which then shows the rounded default of 0.
                if (string.IsNullOrEmpty(this._FixedTemperatureToleranceValueString))
                {
                    this._FixedTemperatureToleranceValueString = string.Format("±{0}", DecimalDigitsRound.Round(this.FixedTemperatureToleranceValue, this.TemperatureDataDigits));
                }
                return this._FixedTemperatureToleranceValueString;
            }
            // The setter is private, so the text can only change through the digit and tolerance
            // setters, or through the lazy build in the getter.
            private set { SetPropertyValue<string>(ref this._FixedTemperatureToleranceValueString, value, "FixedTemperatureToleranceValueString"); }
        }

        private string _FixedHumidityToleranceValueString;
        /// <summary>
        /// 修约后的允许误差量值
        /// </summary>
        public string FixedHumidityToleranceValueString
        {
            get
            {
                // Builds the humidity string lazily, under the same rule as the temperature string
                // above.
                if (string.IsNullOrEmpty(this._FixedHumidityToleranceValueString))
                {
                    this._FixedHumidityToleranceValueString = string.Format("±{0}", DecimalDigitsRound.Round(this.FixedHumidityToleranceValue, this.HumidityDataDigits));
                }
                return this._FixedHumidityToleranceValueString;
            }
            private set { SetPropertyValue<string>(ref this._FixedHumidityToleranceValueString, value, "FixedHumidityToleranceValueString"); }
        }

        /// <summary>
        /// 湿度误差容许值计算模型
        /// </summary>
        public TemperatureAccuracyType SelectedHumidityToleranceType
        {
            // Which tolerance model applies to humidity. The field defaults to FixedValue.
            get { return this._SelectedHumidityToleranceType; }
            set { SetPropertyValue<TemperatureAccuracyType>(ref this._SelectedHumidityToleranceType, value, "SelectedHumidityToleranceType"); }
        }
        TemperatureAccuracyType _SelectedHumidityToleranceType = TemperatureAccuracyType.FixedValue;
        /// <summary>
        /// 分段容许误差配置
        /// </summary>
        private SegmentTolerance _SegmentTolerance;
        public SegmentTolerance SegmentTolerance
        {
            // Segmented tolerance settings. They are copied to and from the UUT record without any
            // check, so null passes straight through.
            get { return this._SegmentTolerance; }
            set { SetPropertyValue<SegmentTolerance>(ref this._SegmentTolerance, value, "SegmentTolerance"); }
        }

        /// <summary>
        /// 测试点对应的仪表通道信息
        /// </summary>
        public virtual List<DUTRequiredChannelInfo> MeasuringGears
        {
            // The base type requests no meter channels. It returns a new empty list on each read,
            // and derived types override it.
            get { return new List<DUTRequiredChannelInfo>(); }
        }

        #region 通讯相关

        private string _CommunicationLineNo;
        /// <summary>
        /// DUT通信线路编号
        /// </summary>
        public string CommunicationLineNo
        {
            get { return _CommunicationLineNo; }
            // Uses the expression overload of SetPropertyValue instead of a property-name string.
            set { SetPropertyValue<string>(ref this._CommunicationLineNo, value, () => this.CommunicationLineNo); }
        }

        private string _CommunicableDUTDevicePrimaryKey;
        /// <summary>
        /// 可通讯被检温湿度仪表的主键ID
        /// </summary>
        public string CommunicableDUTDevicePrimaryKey
        {
            get { return _CommunicableDUTDevicePrimaryKey; }
            set { SetPropertyValue<string>(ref this._CommunicableDUTDevicePrimaryKey, value, () => this.CommunicableDUTDevicePrimaryKey); }
        }

        #endregion

        #region 为了兼容温湿度变送器报告模板
        private string _Uncertainty2;

        public string Uncertainty2
        {
            get { return _Uncertainty2; }
            set { SetPropertyValue<string>(ref this._Uncertainty2, value, "Uncertainty2"); }
        }
        private string _EUncertainty2;

        public string EUncertainty2
        {
            get { return _EUncertainty2; }
            set { SetPropertyValue<string>(ref this._EUncertainty2, value, "EUncertainty2"); }
        }
        #endregion

        public bool IsHumidity
        {
            // True makes GetMeasureRangeUnit, and the derived GetOutputRangeUnit, report on the
            // humidity channel instead of the temperature channel.
            get { return _IsHumidity; }
            set { SetPropertyValue<bool>(ref this._IsHumidity, value, "IsHumidity"); }
        }       
        bool _IsHumidity = false;


        public ThermohygrometerDUTInfo()
            : base()
        { }
        /// <summary>
        /// 构造函数
        /// </summary>
        public ThermohygrometerDUTInfo(UUT uut)
            : base(uut)
        { }
        /// <summary>
        /// 操作数据变换
        /// </summary>
        /// <param name="uut"></param>
        public override void ParseUUT(UUT uut)
        {
            base.ParseUUT(uut);

            // The range is replaced only when both bounds and a non-empty unit are present.
            // Otherwise the current range is kept.
            if (uut.InputSignalLRV.HasValue && uut.InputSignalURV.HasValue && !uut.TemperatureUnitObject.IsEmpty())
                TemperatureMeasureRange = new TemperatureRange(uut.InputSignalLRV.Value, uut.InputSignalURV.Value, uut.TemperatureUnitObject);
            if (uut.InputSignalLRV2.HasValue && uut.InputSignalURV2.HasValue && !uut.HumidityUnitObject.IsEmpty())
                HumidityMeasureRange = new HumidityRange(uut.InputSignalLRV2.Value, uut.InputSignalURV2.Value, uut.HumidityUnitObject);

            // The int cast drops any fractional part of the record's resolution value.
            if(uut.UUTResolution.HasValue)
                this.TemperatureDataDigits = (int)uut.UUTResolution.Value;
            if(uut.UUTResolution2.HasValue)
                this.HumidityDataDigits = (int)uut.UUTResolution2.Value;
            // A missing tolerance leaves the current value in place, which is 0 on a new instance.
            if (uut.ToleranceFullSpan.HasValue)
                this.FixedTemperatureToleranceValue = uut.ToleranceFullSpan.Value;
            if (uut.ToleranceFullSpan2.HasValue)
                this.FixedHumidityToleranceValue = uut.ToleranceFullSpan2.Value;
            // The tolerance type and SegmentTolerance are copied without condition, unlike the
            // nullable fields above.
            this.SelectedHumidityToleranceType = uut.SelectedHumidityToleranceType;
            this.SegmentTolerance = uut.SegmentTolerance;
        }

        public override UUT ConvertToUUT()
        {
            UUT uut = base.ConvertToUUT();

            if (this.TemperatureMeasureRange != null && !this.TemperatureMeasureRange.IsEmpty())
            {
                // InputSignalTypeID is set to 0 whenever the temperature range is written.
                uut.InputSignalTypeID = 0;
                uut.InputSignalLRV = this.TemperatureMeasureRange.Lower.Value;
                uut.InputSignalURV = this.TemperatureMeasureRange.Upper.Value;
                uut.TemperatureUnitObject = this.TemperatureMeasureRange.Unit;
                uut.InputSignalString = this.TemperatureMeasureRange.ToString();
            }

            if (this.HumidityMeasureRange != null && !this.HumidityMeasureRange.IsEmpty())
            {
                uut.InputSignalTypeID2 = 0;
                uut.InputSignalLRV2 = this.HumidityMeasureRange.Lower.Value;
                uut.InputSignalURV2 = this.HumidityMeasureRange.Upper.Value;
                uut.HumidityUnitObject = this.HumidityMeasureRange.Unit;
                uut.InputSignalString2 = this.HumidityMeasureRange.ToString();
            }

            // The digit counts are always written, so a digit count that was never set is stored
            // as 0.
            uut.UUTResolution = this.TemperatureDataDigits;
            uut.UUTResolution2 = this.HumidityDataDigits;
            // NaN is stored as null. The field defaults to 0 rather than NaN, so a tolerance that
            // was never set is stored as 0.
            uut.ToleranceFullSpan = double.IsNaN(this.FixedTemperatureToleranceValue) ? null : this.FixedTemperatureToleranceValue;
            uut.ToleranceFullSpan2 = double.IsNaN(this.FixedHumidityToleranceValue) ? null : this.FixedHumidityToleranceValue;
            uut.SelectedHumidityToleranceType = this.SelectedHumidityToleranceType;
            uut.SegmentTolerance = this.SegmentTolerance;
            return uut;
        }

        /// <summary>
        /// 获取被测温湿度信号的测量范围所使用的单位，为了解决报告模板中处理范围为单位时不知道使用的是输出信号单位还是测量范围单位的问题
        /// </summary>
        /// <returns></returns>
        public override string GetMeasureRangeUnit()
        {
            // Returns an empty string when the chosen range is null or empty. Otherwise it returns
            // the Display text of that range's unit.
            if (this.IsHumidity)
                return this.HumidityMeasureRange == null || this.HumidityMeasureRange.IsEmpty() ? string.Empty : this.HumidityMeasureRange.Unit.Display;
            else
                return this.TemperatureMeasureRange == null || this.TemperatureMeasureRange.IsEmpty() ? string.Empty : this.TemperatureMeasureRange.Unit.Display;
        }
    }
}
