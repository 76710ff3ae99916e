/*
 * Holds one set point's readings for a single rising-and-falling cycle of a switch calibration.
 * These are the reference temperatures with their EMF equivalents, the UUT values captured on the
 * way up and down, and the set point and switch errors derived from them. Every numeric property
 * has a text twin for UI binding, and each numeric setter rewrites that twin, rounded to a
 * reference or UUT digit count read from TestData, so TestData must be set before any setter runs.
 * AssignmentData pushes edited text back into the numbers, ValidData requires both UUT values, and
 * Calculate fills the errors and pass flags only for digital indicator profiles.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Util;


namespace Cal2.DomainModel.Calibration.SetPointData
{
    /// <summary>
    /// Marked serializable, so this class's fields, including the text twins and the collection
    /// flags, travel with the object when it is serialized.
    /// </summary>
    [Serializable]
    public class ProSwitch_SingleCyclePointData_Base : SetPointDataBase
    {
        /// <summary>
        /// Hands the test data and calibration point to the base constructor; this class sets
        /// nothing here beyond its field initializers.
        /// </summary>
        public ProSwitch_SingleCyclePointData_Base(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
        }

        /// <summary>
        /// Used when no calibration point is given: runs the base's parameterless constructor and
        /// assigns only TestData, which every setter below reads for its digit counts.
        /// </summary>
        public ProSwitch_SingleCyclePointData_Base(TestDataBase testData)
        {
            this.TestData = testData;
        }

        #region 基准标准器的值
        /// <summary>
        /// 上升基准标准器的值
        /// </summary>
        private double _AscRefValue;
        /// <summary>
        /// Setting a temperature fans out in three steps. The raw value goes into the EMF backing
        /// field via TemperatureToEMF, bypassing the AscRefEMFValue setter, then the temperature
        /// text is rewritten, and that text's setter recomputes the EMF text. For example, with
        /// ReferenceDecimalDigits 2, the value 100.1234 becomes the text 100.12, and the EMF text
        /// is derived from 100.12, not from 100.1234.
        /// </summary>
        public double AscRefValue
        {
            get { return _AscRefValue; }
            set
            {
                SetPropertyValue(ref _AscRefValue, value, "AscRefValue");

                // Requires UUTInfo to be a Pro_TemperatureGaugeInfoBase; with any other type the
                // cast yields null and the next line throws NullReferenceException.
                Pro_TemperatureGaugeInfoBase temperatureInfo = this.TestData.UUTInfo as Pro_TemperatureGaugeInfoBase;
                SetPropertyValue(ref _AscRefEMFValue, temperatureInfo.TemperatureToEMF(value), "AscRefEMFValue");
                // A NaN temperature blanks the text, which in turn blanks the EMF text because an
                // empty string does not parse.
                if (double.IsNaN(value)) AscRefValueStr = ""; else AscRefValueStr = Cal2.Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
            }
        }

        /// <summary>
        /// 上升基准标准器冷端补偿值
        /// </summary>
        private double _AscCJCValue = Double.NaN;
        /// <summary>
        /// Starts as NaN and is only stored and notified here; nothing in this class derives or
        /// reads it.
        /// </summary>
        public double AscCJCValue
        {
            get { return _AscCJCValue; }
            set { SetPropertyValue(ref _AscCJCValue, value, "AscCJCValue"); }
        }




        /// <summary>
        /// 上升基准标准器的值，字符型（给UI绑定用的）
        /// </summary>
        private string _AscRefValueStr = string.Empty;
        /// <summary>
        /// Text set by the UI or by the AscRefValue setter recomputes the EMF text but does not
        /// touch AscRefValue itself, which AssignmentData updates later.
        /// </summary>
        public string AscRefValueStr
        {
            get { return _AscRefValueStr; }
            set
            {
                SetPropertyValue(ref _AscRefValueStr, value, "AscRefValueStr");
                Pro_TemperatureGaugeInfoBase temperatureInfo = this.TestData.UUTInfo as Pro_TemperatureGaugeInfoBase;
                double valueDb;
                // Non-numeric or empty text clears the EMF text instead of leaving a value
                // computed from earlier text.
                if (double.TryParse(value, out valueDb))
                    AscRefEMFValueStr = Cal2.Util.DecimalDigitsRound.Round(temperatureInfo.TemperatureToEMF(valueDb), TestData.ReferenceDecimalDigits);
                else AscRefEMFValueStr = string.Empty;
            }
        }
        /// <summary>
        /// 下降基准标准器的值
        /// </summary>
        private double _DescRefValue;
        /// <summary>
        /// Same fan-out as AscRefValue for the falling side: the raw EMF goes into the backing
        /// field, then the rounded temperature text is written, then the EMF text is computed from
        /// that text.
        /// </summary>
        public double DescRefValue
        {
            get { return _DescRefValue; }
            set
            {
                SetPropertyValue(ref _DescRefValue, value, "DescRefValue");

                // Carries the same requirement that UUTInfo be a Pro_TemperatureGaugeInfoBase.
                Pro_TemperatureGaugeInfoBase temperatureInfo = this.TestData.UUTInfo as Pro_TemperatureGaugeInfoBase;
                SetPropertyValue(ref _DescRefEMFValue, temperatureInfo.TemperatureToEMF(value), "DescRefEMFValue");
                if (double.IsNaN(value)) DescRefValueStr = ""; else DescRefValueStr = Cal2.Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
            }
        }
        /// <summary>
        /// 下降基准标准器的冷端补偿值
        /// </summary>
        private double _DescCJCValue = Double.NaN;
        public double DescCJCValue
        {
            get { return _DescCJCValue; }
            set { SetPropertyValue(ref _DescCJCValue, value, "DescCJCValue"); }
        }
        /// <summary>
        /// 下降基准标准器的值，字符型（给UI绑定用的）
        /// </summary>
        private string _DescRefValueStr = string.Empty;
        /// <summary>
        /// Unlike the rising twin, the EMF text is recomputed before this property's own value is
        /// stored, so listeners see DescRefEMFValueStr change before DescRefValueStr.
        /// </summary>
        public string DescRefValueStr
        {
            get { return _DescRefValueStr; }
            set
            {
                Pro_TemperatureGaugeInfoBase temperatureInfo = this.TestData.UUTInfo as Pro_TemperatureGaugeInfoBase;
                double valueDb;
                if (double.TryParse(value, out valueDb))
                    DescRefEMFValueStr = Cal2.Util.DecimalDigitsRound.Round(temperatureInfo.TemperatureToEMF(valueDb), TestData.ReferenceDecimalDigits);
                else DescRefEMFValueStr = string.Empty;

                SetPropertyValue(ref _DescRefValueStr, value, "DescRefValueStr");

            }
        }
        /// <summary>
        /// 上升基准标准器EMF值
        /// </summary>
        private double _AscRefEMFValue;
        /// <summary>
        /// Within this class, the setter is reached only from AssignmentData; the AscRefValue
        /// setter writes the backing field itself and never runs this code.
        /// </summary>
        public double AscRefEMFValue
        {
            get { return _AscRefEMFValue; }
            set
            {
                SetPropertyValue(ref _AscRefEMFValue, value, "AscRefEMFValue");
                // The value is already an EMF, so the string is that value rounded. A NaN value
                // leaves the previous string unchanged.
                if (!double.IsNaN(value))
                {
                    AscRefEMFValueStr = Cal2.Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                }
            }
        }
        /// <summary>
        /// 上升基准标准器EMF值，字符型（给UI绑定用的）
        /// </summary>
        private string _AscRefEMFValueStr = string.Empty;
        public string AscRefEMFValueStr
        {
            get { return _AscRefEMFValueStr; }
            set { SetPropertyValue(ref _AscRefEMFValueStr, value, "AscRefEMFValueStr"); }
        }
        /// <summary>
        /// 下降基准标准器EMF值
        /// </summary>
        public double _DescRefEMFValue;
        /// <summary>
        /// Falling-side twin of AscRefEMFValue: AssignmentData sets it from parsed text, while
        /// DescRefValue writes the backing field directly, and a NaN assignment leaves
        /// DescRefEMFValueStr as it was.
        /// </summary>
        public double DescRefEMFValue
        {
            get { return _DescRefEMFValue; }
            set
            {
                SetPropertyValue(ref _DescRefEMFValue, value, "DescRefEMFValue");
                if (!double.IsNaN(value))
                {
                    DescRefEMFValueStr = Cal2.Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                }
            }
        }
        /// <summary>
        /// 下降基准标准器EMF值，字符型（给UI绑定用的）
        /// </summary>
        private string _DescRefEMFValueStr = string.Empty;
        public string DescRefEMFValueStr
        {
            get { return _DescRefEMFValueStr; }
            set { SetPropertyValue(ref _DescRefEMFValueStr, value, "DescRefEMFValueStr"); }
        }
        #endregion

        #region UUT的值
        /// <summary>
        /// UUT values start as NaN, the marker that ValidData treats as not yet captured.
        /// </summary>
        private double _AscUUTValue = Double.NaN;
        /// <summary>
        /// Collection flags: the collecting flag is the live state, and the collected flag is
        /// latched true whenever collecting turns on.
        /// </summary>
        private bool _IsAscCollecting;
        private bool _IsAscCollected;
        private string _AscUUTValueStr = string.Empty;
        private double _DescUUTValue = Double.NaN;
        private bool _IsDescCollecting;
        private bool _IsDescCollected;
        private string _DescUUTValueStr = string.Empty;

        /// <summary>
        /// UUT上升值，是通过UUTInfo.PressureConvert完成的
        /// </summary>
        public double AscUUTValue
        {
            get { return _AscUUTValue; }
            set
            {
                SetPropertyValue(ref _AscUUTValue, value, "AscUUTValue");
                // The UUT text is rounded with ReferenceDecimalDigits here; AssignmentData
                // re-rounds it to UUTDecimalDigits when the profile's IsSwitchCalTypeT is set.
                if (double.IsNaN(value)) AscUUTValueStr = ""; else AscUUTValueStr = Cal2.Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
            }
        }

        /// <summary>
        /// 正在采集上升UUT标准器值的状态信号
        /// </summary>
        public bool IsAscCollecting
        {
            get { return _IsAscCollecting; }
            set
            {
                SetPropertyValue(ref _IsAscCollecting, value, "IsAscCollecting");
                // Turning collection on also latches IsAscCollected; turning it off leaves
                // IsAscCollected true until something assigns false to it directly.
                if (value) IsAscCollected = true;
            }
        }

        /// <summary>
        /// 已采集上升UUT标准器值的状态信号
        /// </summary>
        public bool IsAscCollected
        {
            get { return _IsAscCollected; }
            set { SetPropertyValue(ref _IsAscCollected, value, "IsAscCollected"); }
        }

        /// <summary>
        /// 上升UUT值，字符型（给UI绑定用的）
        /// </summary>
        public string AscUUTValueStr
        {
            get { return _AscUUTValueStr; }
            set { SetPropertyValue(ref _AscUUTValueStr, value, "AscUUTValueStr"); }
        }

        /// <summary>
        /// UUT下降值，是通过UUTInfo.PressureConvert完成的
        /// </summary>
        public virtual double DescUUTValue
        {
            get { return _DescUUTValue; }
            set
            {
                SetPropertyValue(ref _DescUUTValue, value, "DescUUTValue");
                if (double.IsNaN(value)) DescUUTValueStr = ""; else DescUUTValueStr = Cal2.Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
            }
        }

        /// <summary>
        /// 正在采集下降UUT标准器值的状态信号
        /// </summary>
        public bool IsDescCollecting
        {
            get { return _IsDescCollecting; }
            set
            {
                SetPropertyValue(ref _IsDescCollecting, value, "IsDescCollecting");
                // Same latch as the rising side: IsDescCollected turns true with collecting and is
                // not cleared when collecting stops.
                if (value) IsDescCollected = true;
            }
        }

        /// <summary>
        /// 已采集下降UUT标准器值的状态信号
        /// </summary>
        public bool IsDescCollected
        {
            get { return _IsDescCollected; }
            set { SetPropertyValue(ref _IsDescCollected, value, "IsDescCollected"); }
        }

        /// <summary>
        /// 下降UUT值，字符型（给UI绑定用的）
        /// </summary>
        public string DescUUTValueStr
        {
            get { return _DescUUTValueStr; }
            set { SetPropertyValue(ref _DescUUTValueStr, value, "DescUUTValueStr"); }
        }
        #endregion

        #region UUT显示值和判别值
        /// <summary>
        /// The two error values start as NaN so their text stays empty until Calculate runs; the
        /// other doubles here start at 0 and their text fields at null.
        /// </summary>
        private double _SwitchValue;
        private string _SwitchValueStr;
        private double _AscUUTActualValue;
        private string _AscUUTActualValueStr;
        private double _DescUUTActualValue;
        private string _DescUUTActualValueStr;
        private double _UUTAverageValue;
        private string _UUTAverageValueStr;
        private double _SetPointError = Double.NaN;
        private string _SetPointErrorStr;
        private bool _IsSetPointErrorPassed;
        private double _SwitchError = Double.NaN;
        private string _SwitchErrorStr;
        private bool _IsSwitchErrorPassed;

        /// <summary>
        /// 切换值
        /// </summary>
        public double SwitchValue
        {
            get { return _SwitchValue; }
            set
            {
                SetPropertyValue(ref _SwitchValue, value, "SwitchValue");
                // The switch value and both error texts round to UUTDecimalDigits, whereas the
                // actual-value and average texts round to ReferenceDecimalDigits.
                if (double.IsNaN(value)) SwitchValueStr = string.Empty; else SwitchValueStr = Cal2.Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
            }
        }
        /// <summary>
        /// 切换值，字符型（给UI绑定用的）
        /// </summary>
        public string SwitchValueStr
        {
            get { return _SwitchValueStr; }
            set { SetPropertyValue(ref _SwitchValueStr, value, "SwitchValueStr"); }
        }

        /// <summary>
        /// 上升UUT合成显示值，通过UUTInfo.PressureShow计算得到。
        /// </summary>
        public double AscUUTActualValue
        {
            get { return _AscUUTActualValue; }
            set
            {
                SetPropertyValue(ref _AscUUTActualValue, value, () => AscUUTActualValue);
                if (double.IsNaN(value)) AscUUTActualValueStr = ""; else AscUUTActualValueStr = Cal2.Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
            }
        }

        /// <summary>
        /// 上升UUT合成显示值，字符型（给UI绑定用的）
        /// </summary>
        public string AscUUTActualValueStr
        {
            get { return _AscUUTActualValueStr; }
            set { SetPropertyValue(ref _AscUUTActualValueStr, value, () => AscUUTActualValueStr); }
        }

        /// <summary>
        /// 下降UUT合成显示值，通过UUTInfo.PressureShow计算得到。
        /// </summary>
        public double DescUUTActualValue
        {
            get { return _DescUUTActualValue; }
            set
            {
                SetPropertyValue(ref _DescUUTActualValue, value, () => DescUUTActualValue);
                if (double.IsNaN(value)) DescUUTActualValueStr = ""; else DescUUTActualValueStr = Cal2.Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
            }
        }

        /// <summary>
        /// 下降UUT合成显示值，字符型（给UI绑定用的）
        /// </summary>
        public string DescUUTActualValueStr
        {
            get { return _DescUUTActualValueStr; }
            set { SetPropertyValue(ref _DescUUTActualValueStr, value, () => DescUUTActualValueStr); }
        }
        /// <summary>
        /// UUT平均值,是用上升UUT值和下降UUT值算得到的
        /// </summary>
        public double UUTAverageValue
        {
            get { return _UUTAverageValue; }
            set
            {
                // Nothing in this class computes the average; it is stored exactly as assigned.
                SetPropertyValue(ref _UUTAverageValue, value, () => UUTAverageValue);
                if (double.IsNaN(value)) UUTAverageValueStr = ""; else UUTAverageValueStr = Cal2.Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
            }
        }

        /// <summary>
        /// UUT平均值,字符型（给UI绑定用的)
        /// </summary>
        public string UUTAverageValueStr
        {
            get { return _UUTAverageValueStr; }
            set { SetPropertyValue(ref _UUTAverageValueStr, value, () => UUTAverageValueStr); }
        }
        /// <summary>
        /// 设定点误差值
        /// </summary>
        public double SetPointError
        {
            get { return _SetPointError; }
            set
            {
                SetPropertyValue(ref _SetPointError, value, "SetPointError");
                if (double.IsNaN(value)) SetPointErrorStr = ""; else SetPointErrorStr = Cal2.Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
            }
        }

        /// <summary>
        /// 设定点误差值,字符型（给UI绑定用的)
        /// </summary>
        public string SetPointErrorStr
        {
            get { return _SetPointErrorStr; }
            set { SetPropertyValue(ref _SetPointErrorStr, value, "SetPointErrorStr"); }
        }

        /// <summary>
        /// 设定点误差结论
        /// </summary>
        public bool IsSetPointErrorPassed
        {
            // Set only by Calculate in this class, and only for digital indicator profiles;
            // otherwise it keeps its last value, false by default.
            get { return _IsSetPointErrorPassed; }
            set { SetPropertyValue(ref _IsSetPointErrorPassed, value, "IsSetPointErrorPassed"); }
        }

        /// <summary>
        /// 切换差误差
        /// </summary>
        public double SwitchError
        {
            get { return _SwitchError; }
            set
            {
                SetPropertyValue(ref _SwitchError, value, "SwitchError");
                if (double.IsNaN(value)) SwitchErrorStr = ""; else SwitchErrorStr = Cal2.Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
            }
        }

        /// <summary>
        /// 切换差误差,字符型（给UI绑定用的)
        /// </summary>
        public string SwitchErrorStr
        {
            get { return _SwitchErrorStr; }
            set { SetPropertyValue(ref _SwitchErrorStr, value, "SwitchErrorStr"); }
        }

        /// <summary>
        /// 切换差误差结论
        /// </summary>
        public bool IsSwitchErrorPassed
        {
            get { return _IsSwitchErrorPassed; }
            set { SetPropertyValue(ref _IsSwitchErrorPassed, value, "IsSwitchErrorPassed"); }
        }
        #endregion



        /// <summary>
        /// 数据校验，对于必需的数据填写人工检查并返回bool
        /// </summary>
        /// <returns>true 校验成功 false 校验失败</returns>
        public override bool ValidData()
        {
            // NaN is the missing-value marker, so validation fails until both the rising and the
            // falling UUT readings exist; reference values are not checked.
            if (double.IsNaN(AscUUTValue) || double.IsNaN(DescUUTValue))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 根据界面数赋值给属性，因为界面绑定也数据项时数据类型多数都是string，
        /// 如果很多地方实时的进行转型的话性能方面考虑性能较差，
        /// 因此在保存之前把数据统一转型后赋值DataForCrud中的变量，
        /// 在此函数中进行文本到数值的赋值操作
        /// </summary>
        public override void AssignmentData()
        {
            // A failed TryParse leaves its property unchanged, so blank or malformed text never
            // overwrites a number.
            double value = Double.NaN;
            // Order matters: setting AscRefValue regenerates AscRefEMFValueStr from the rounded
            // temperature, so the EMF parse two lines below reads that regenerated text rather
            // than what was shown before.
            if (Double.TryParse(AscRefValueStr, out value)) AscRefValue = value;
            if (Double.TryParse(DescRefValueStr, out value)) DescRefValue = value;
            if (Double.TryParse(AscRefEMFValueStr, out value)) AscRefEMFValue = value;
            if (Double.TryParse(DescRefEMFValueStr, out value)) DescRefEMFValue = value;

            if (Double.TryParse(AscUUTValueStr, out value))
            {
                AscUUTValue = value;
                // Requires a non-null Profile to be a Pro_SwitchCalibrationProfile; with any other
                // type the cast yields null and reading IsSwitchCalTypeT throws.
                if (TestData.Profile != null && (TestData.Profile as Pro_SwitchCalibrationProfile).IsSwitchCalTypeT)
                {
                    // Overrides the ReferenceDecimalDigits text the AscUUTValue setter just wrote;
                    // for example, with UUTDecimalDigits 1, the value 12.345 shows as 12.3.
                    AscUUTValueStr = Cal2.Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                }
            }
            if (Double.TryParse(DescUUTValueStr, out value))
            {
                DescUUTValue = value;
                if (TestData.Profile != null && (TestData.Profile as Pro_SwitchCalibrationProfile).IsSwitchCalTypeT)
                {
                    DescUUTValueStr = Cal2.Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                }
            }
        }

        /// <summary>
        /// 清空测试数据
        /// </summary>
        public override void ClearTestData()
        {
            // Resets the UUT values and errors to NaN, which blanks their text through the
            // setters; reference values, pass flags and collection flags keep their current
            // values.
            AscUUTValue = DescUUTValue = Double.NaN;
            SetPointError = SwitchError = Double.NaN;
        }

        /// <summary>
        ///  计算设定点误差（UCheck中的绝对误差）和置位差
        ///  计算公式：设定点误差=Max（上升－设定点，下降－设定点）
        /// </summary>
        /// <returns></returns>
        public override bool Calculate()
        {
            // 如果是数字指针压力开关
            if (TestData.Profile != null)
            {
                // Only digital indicator profiles are computed; for a null or any other profile
                // every result is left untouched and true is still returned.
                if (TestData.Profile is Pro_Digital_IndicatorCalibrationProfile)
                {
                    // Worked case: SetPoint 10, rising 10.3 and falling 9.6 give errors of 0.3 and
                    // -0.4, so SetPointError is 0.4 and SwitchError is about 0.7.
                    double ascError = this.AscUUTValue - this.SetPoint;
                    double descError = this.DescUUTValue - this.SetPoint;
                    this.SetPointError = Math.Max(Math.Abs(ascError), Math.Abs(descError));
                    this.SwitchError = Math.Abs(this.AscUUTValue - this.DescUUTValue);
                    // Limits are inclusive, and TestData must be a Pro_DigitalIndicator_TestData.
                    // With both tolerances at 0.5, the example above passes the set point check
                    // and fails the switch check. A NaN UUT value makes both errors NaN, and since
                    // NaN compares false, both checks fail.
                    IsSetPointErrorPassed = Math.Abs(SetPointError) <= ((TestData as Pro_DigitalIndicator_TestData).ToleranceOfSetPoint);
                    IsSwitchErrorPassed = Math.Abs(SwitchError) <= (TestData as Pro_DigitalIndicator_TestData).ToleranceOfSwitch;
                }
            }
            return true;
        }
    }
}
