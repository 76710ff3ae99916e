using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.Util;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.MetrologyBase.Accuracy;
using Cal2.MetrologyBase.UUT.Data;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase.Measurements;
using Cal2.DomainModel.Calibration.Uncertainty;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Domain.Thermology;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// 温度开关类型的数据
    /// </summary>
    [Serializable]
    public class TemperatureSwitchSetPointDataBase : TemperatureDUTSetPointDataBase
    {
        protected override TemperatureCalibrationItemType TemperatureCalibrationItemType
        {
            get { return TemperatureCalibrationItemType.Switch; }
        }
        private ObservableCollection<SetPointDataValue> _HighSwitchingValue;
        /// <summary>
        /// 温度开关在接通时（正报错）的值
        /// </summary>
        public ObservableCollection<SetPointDataValue> HighSwitchingValue
        {
            get { return _HighSwitchingValue; }
            set { SetPropertyValue(ref _HighSwitchingValue, value, () => HighSwitchingValue ); }
        }
        private double _HighSwitchingValueAverage;
        /// <summary>
        /// 温度开关在接通时（正报错）的值的平均值
        /// </summary>
        public double HighSwitchingValueAverage
        {
            get { return _HighSwitchingValueAverage; }
            set
            {
                // NaN clears the display string, which is how ClearResultData blanks the view. The
                // string is set before the number, so it is already current when the number's
                // change is raised.
                if (double.IsNaN(value)) HighSwitchingValueAverageString = "";
                else HighSwitchingValueAverageString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _HighSwitchingValueAverage, value, () => HighSwitchingValueAverage);
            }
        }
        private string _HighSwitchingValueAverageString;
        public string HighSwitchingValueAverageString
        {
            get { return _HighSwitchingValueAverageString; }
            set { SetPropertyValue(ref _HighSwitchingValueAverageString, value, () => HighSwitchingValueAverageString); }
        }

        private ObservableCollection<SetPointDataValue> _LowSwitchingValue;
        /// <summary>
        /// 温度开关在断开时（负报错）的值
        /// </summary>
        public ObservableCollection<SetPointDataValue> LowSwitchingValue
        {
            get { return _LowSwitchingValue; }
            set { SetPropertyValue(ref _LowSwitchingValue, value, () => LowSwitchingValue ); }
        }
        private double _LowSwitchingValueAverage;
        /// <summary>
        /// 温度开关在断开时（负报错）的值的平均值
        /// </summary>
        public double LowSwitchingValueAverage
        {
            get { return _LowSwitchingValueAverage; }
            set
            {
                if (double.IsNaN(value)) LowSwitchingValueAverageString = "";
                else LowSwitchingValueAverageString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _LowSwitchingValueAverage, value, () => LowSwitchingValueAverage);
            }
        }
        private string _LowSwitchingValueAverageString;
        public string LowSwitchingValueAverageString
        {
            get { return _LowSwitchingValueAverageString; }
            set { SetPropertyValue(ref _LowSwitchingValueAverageString, value, () => LowSwitchingValueAverageString); }
        }

        /// <summary>
        /// 设定点误差是否满足要求
        /// </summary>
        private bool? _IsSetPointErrorPassed;
        public bool? IsSetPointErrorPassed
        {
            get { return _IsSetPointErrorPassed; }
            set { SetPropertyValue(ref _IsSetPointErrorPassed, value, () => IsSetPointErrorPassed ); }
        }

        private double _SetPointError;
        /// <summary>
        /// 设定点误差
        /// </summary>
        public double SetPointError
        {
            get { return _SetPointError; }
            set
            {
                if (double.IsNaN(value)) SetPointErrorString = "";
                else SetPointErrorString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _SetPointError, value, () => SetPointError);
            }
        }
        private string _SetPointErrorString;
        public string SetPointErrorString
        {
            get { return _SetPointErrorString; }
            set { SetPropertyValue(ref _SetPointErrorString, value, () => SetPointErrorString); }
        }

        private double _HighSwitchingSetPointError;
        /// <summary>
        /// 正报点误差
        /// </summary>
        public double HighSwitchingSetPointError
        {
            get { return _HighSwitchingSetPointError; }
            set
            {
                if (double.IsNaN(value)) HighSwitchingSetPointErrorString = "";
                else HighSwitchingSetPointErrorString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _HighSwitchingSetPointError, value, () => HighSwitchingSetPointError);
            }
        }
        private string _HighSwitchingSetPointErrorString;
        public string HighSwitchingSetPointErrorString
        {
            get { return _HighSwitchingSetPointErrorString; }
            set { SetPropertyValue(ref _HighSwitchingSetPointErrorString, value, () => HighSwitchingSetPointErrorString); }
        }

        private double _LowSwitchingSetPointError;
        /// <summary>
        /// 负报点误差
        /// </summary>
        public double LowSwitchingSetPointError
        {
            get { return _LowSwitchingSetPointError; }
            set
            {
                if (double.IsNaN(value)) LowSwitchingSetPointErrorString = "";
                else LowSwitchingSetPointErrorString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _LowSwitchingSetPointError, value, () => LowSwitchingSetPointError);
            }
        }
        private string _LowSwitchingSetPointErrorString;
        public string LowSwitchingSetPointErrorString
        {
            get { return _LowSwitchingSetPointErrorString; }
            set { SetPropertyValue(ref _LowSwitchingSetPointErrorString, value, () => LowSwitchingSetPointErrorString); }
        }

        private ToleranceValue _ToleranceOfSetPointError = new ToleranceValue();
        /// <summary>
        /// 设定点误差的允许值
        /// </summary>
        public ToleranceValue ToleranceOfSetPointError
        {
            get { return _ToleranceOfSetPointError; }
            set { SetPropertyValue(ref _ToleranceOfSetPointError, value, () => ToleranceOfSetPointError ); }
        }

        /// <summary>
        /// 控制点类型是否为双动作
        /// </summary>
        private bool _IsHighAndLowControlType;
        public bool IsHighAndLowControlType
        {
            get { return _IsHighAndLowControlType; }
            set { SetPropertyValue(ref _IsHighAndLowControlType, value, () => IsHighAndLowControlType); }
        }
        /// <summary>
        /// 正报点误差是否满足要求
        /// </summary>
        private bool? _IsHighSetPointErrorPassed;
        public bool? IsHighSetPointErrorPassed
        {
            get { return _IsHighSetPointErrorPassed; }
            set { SetPropertyValue(ref _IsHighSetPointErrorPassed, value, () => IsHighSetPointErrorPassed); }
        }
        /// <summary>
        /// 负报点误差是否满足要求
        /// </summary>
        private bool? _IsLowSetPointErrorPassed;
        public bool? IsLowSetPointErrorPassed
        {
            get { return _IsLowSetPointErrorPassed; }
            set { SetPropertyValue(ref _IsLowSetPointErrorPassed, value, () => IsLowSetPointErrorPassed); }
        }

        private ToleranceValue _ToleranceOfUpperSetPointError = new ToleranceValue();
        /// <summary>
        /// 正报点误差的允许值
        /// </summary>
        public ToleranceValue ToleranceOfUpperSetPointError
        {
            get { return _ToleranceOfUpperSetPointError; }
            set { SetPropertyValue(ref _ToleranceOfUpperSetPointError, value, () => ToleranceOfUpperSetPointError); }
        }
        private ToleranceValue _ToleranceOfLowSetPointError = new ToleranceValue();
        /// <summary>
        /// 负报点误差的允许值
        /// </summary>
        public ToleranceValue ToleranceOfLowSetPointError
        {
            get { return _ToleranceOfLowSetPointError; }
            set { SetPropertyValue(ref _ToleranceOfLowSetPointError, value, () => ToleranceOfLowSetPointError); }
        }

        private SetPointUncertainty _SetPointErrorUncertainty;
        /// <summary>
        /// 设定点误差不确定度
        /// </summary>
        public SetPointUncertainty SetPointErrorUncertainty
        {
            get { return _SetPointErrorUncertainty; }
            set {
                // The string is refreshed only when SetPropertyValue reports a change.
                if (SetPropertyValue(ref _SetPointErrorUncertainty, value, () => SetPointErrorUncertainty))
                {
                    // A non-negative TestData.UUTDecimalDigits selects the UUTDecimalDigits_T
                    // digits. The cast assumes TestData is TemperatureTestData and would throw a
                    // NullReferenceException otherwise.
                    if (value != null)
                        SetPointErrorUncertaintyString = TestData.UUTDecimalDigits > -1 ? DecimalDigitsRound.Round(SetPointErrorUncertainty.Uncertainty.Value, (TestData as TemperatureTestData).UUTDecimalDigits_T) : DecimalDigitsRound.Round(SetPointErrorUncertainty.Uncertainty.Value,(TestData as TemperatureTestData).UUTDecimalDigits);
                } 
            }
        }
        private string _SetPointErrorUncertaintyString;
        public string SetPointErrorUncertaintyString
        {
            get { return _SetPointErrorUncertaintyString; }
            set { SetPropertyValue(ref _SetPointErrorUncertaintyString, value, () => SetPointErrorUncertaintyString); }
        }


        private bool? _IsDifferentialGapPassed;
        /// <summary>
        /// 开关差值是否满足要求
        /// </summary>
        public bool? IsDifferentialGapPassed
        {
            get { return _IsDifferentialGapPassed; }
            set { SetPropertyValue(ref _IsDifferentialGapPassed, value, () => IsDifferentialGapPassed); }
        }

        private double _DifferentialGap;
        /// <summary>
        /// 开关差值
        /// </summary>
        public double DifferentialGap
        {
            get { return _DifferentialGap; }
            set
            {
                if (double.IsNaN(value)) DifferentialGapString = "";
                else DifferentialGapString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _DifferentialGap, value, () => DifferentialGap);
            }
        }
        private string _DifferentialGapString;
        public string DifferentialGapString
        {
            get { return _DifferentialGapString; }
            set { SetPropertyValue(ref _DifferentialGapString, value, () => DifferentialGapString); }
        }

        private double _DifferentialAverageGap;
        /// <summary>
        /// 正负报开关差值的平均值
        /// </summary>
        public double DifferentialAverageGap
        {
            get { return _DifferentialAverageGap; }
            set
            {
                if (double.IsNaN(value)) DifferentialAverageGapString = "";
                else DifferentialAverageGapString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _DifferentialAverageGap, value, () => DifferentialAverageGap);
            }
        }
        private string _DifferentialAverageGapString;
        public string DifferentialAverageGapString
        {
            get { return _DifferentialAverageGapString; }
            set { SetPropertyValue(ref _DifferentialAverageGapString, value, () => DifferentialAverageGapString); }
        }

        private double _DeadBandDeviation;
        /// <summary>
        /// 死区偏差（在允许范围过内，取0；否则按实际去差值）
        /// </summary>
        public double DeadBandDeviation
        {
            get { return _DeadBandDeviation; }
            set
            {
                if (double.IsNaN(value)) DeadBandDeviationString = "";
                else DeadBandDeviationString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _DeadBandDeviation, value, () => DeadBandDeviation);
            }
        }
        private string _DeadBandDeviationString;
        public string DeadBandDeviationString
        {
            get { return _DeadBandDeviationString; }
            set { SetPropertyValue(ref _DeadBandDeviationString, value, () => DeadBandDeviationString); }
        }

        private ToleranceValue _ToleranceOfDifferentialGap = new ToleranceValue();
        /// <summary>
        /// 开关差值的允许范围值
        /// </summary>
        public ToleranceValue ToleranceOfDifferentialGap
        {
            get { return _ToleranceOfDifferentialGap; }
            set { SetPropertyValue(ref _ToleranceOfDifferentialGap, value, () => ToleranceOfDifferentialGap ); }
        }

        private SetPointUncertainty _DifferentialGapUncertainty;
        /// <summary>
        /// 开关差值不确定度
        /// </summary>
        public SetPointUncertainty DifferentialGapUncertainty
        {
            get { return _DifferentialGapUncertainty; }
            set
            {
                if (SetPropertyValue(ref _DifferentialGapUncertainty, value, () => DifferentialGapUncertainty))
                {
                    // Same digit choice and cast assumption as for SetPointErrorUncertaintyString.
                    // A null value leaves the old string in place.
                    if (value != null)
                        DifferentialGapUncertaintyString = TestData.UUTDecimalDigits > -1 ? DecimalDigitsRound.Round(DifferentialGapUncertainty.Uncertainty.Value, (TestData as TemperatureTestData).UUTDecimalDigits_T) : DecimalDigitsRound.Round(DifferentialGapUncertainty.Uncertainty.Value,(TestData as TemperatureTestData).UUTDecimalDigits);
                } 
            }
        }
        private string _DifferentialGapUncertaintyString;
        public string DifferentialGapUncertaintyString
        {
            get { return _DifferentialGapUncertaintyString; }
            set { SetPropertyValue(ref _DifferentialGapUncertaintyString, value, () => DifferentialGapUncertaintyString); }
        }

        [NonSerialized]
        private string _SummaryInfoStr = null;
        /// <summary>
        /// 校准点的简单信息
        /// </summary>
        public string SummaryInfoStr
        {
            get { return _SummaryInfoStr; }
            set { SetPropertyValue(ref _SummaryInfoStr, value, "SummaryInfoStr"); }
        }

        public TemperatureSwitchSetPointDataBase(GeneralTemperatureTaskCalPointInfo point, TestDataBase testdata)
            : base(point, testdata)
        {
            HighSwitchingValue = new ObservableCollection<SetPointDataValue>();
            LowSwitchingValue = new ObservableCollection<SetPointDataValue>();
            // One on-reading and one off-reading slot per group of the calibration item profile,
            // so both lists always start with the same length.
            for (int i = 0; i < CalibrationItemProfile.Groups; i++)
            {
                HighSwitchingValue.Add(new SetPointDataValue());
                LowSwitchingValue.Add(new SetPointDataValue());
            }
        }

        public override void SetDataDecimalDigits()
        {
            if (TestData == null) return;
            // A TestData of null leaves the existing precision alone.
            if (HighSwitchingValue != null && HighSwitchingValue.Count > 0)
            {
                foreach (SetPointDataValue value in HighSwitchingValue)
                {
                    value.DecimalDigits = TestData.UUTDecimalDigits;
                }
            }
            if (LowSwitchingValue != null && LowSwitchingValue.Count > 0)
            {
                foreach (SetPointDataValue value in LowSwitchingValue)
                {
                    value.DecimalDigits = TestData.UUTDecimalDigits;
                }
            }
        }
        /// <summary>
        /// All on and off readings must be numbers. A single NaN, for example an unparsed entry,
        /// blocks Calculate.
        /// </summary>
        public override bool ValidData()
        {
            if (!base.ValidData()) return false;
            List<double> validDatas = new List<double>();
            foreach (SetPointDataValue value in HighSwitchingValue)
            {
                validDatas.Add(value.Value);
            }
            foreach (SetPointDataValue value in LowSwitchingValue)
            {
                validDatas.Add(value.Value);
            }
            return !PressureDataCalculator.ContainNaN(validDatas);
        }
        /// <summary>
        /// Must run before ValidData and Calculate. Text that does not parse becomes NaN instead of
        /// keeping the old value, and empty text does too.
        /// </summary>
        public override void AssignmentData()
        {
            double value = double.NaN;
            if (HighSwitchingValue != null)
            {
                foreach (SetPointDataValue item in HighSwitchingValue)
                {
                    if (double.TryParse(item.BindingString, out value))
                        item.Value = value;
                    else item.Value = double.NaN;
                }
            }
            if (LowSwitchingValue != null)
            {
                foreach (SetPointDataValue item in LowSwitchingValue)
                {
                    if (double.TryParse(item.BindingString, out value))
                        item.Value = value;
                    else item.Value = double.NaN;
                }
            }
        }
        public override void DataMapping(TestDataBase testData)
        {
            base.DataMapping(testData);
            // References are reloaded after the base mapping so the summary uses the mapped test
            // data.
            InitilizeReference();
        }
        public override void ClearTestData()
        {
            base.ClearTestData();
            SetPointDataValue.ClearSetPointDataValue(HighSwitchingValue);
            SetPointDataValue.ClearSetPointDataValue(LowSwitchingValue);
        }
        public override void CalculateAverage()
        {
            if (HighSwitchingValue != null && HighSwitchingValue.Count > 0)
            {
                // Rounded first to 7 places to drop floating-point noise, then to the UUT digits.
                // Any NaN reading makes the average NaN.
                HighSwitchingValueAverage = DecimalDigitsRound.RoundDouble(Math.Round(HighSwitchingValue.Average(t => t.Value), 7), TestData.UUTDecimalDigits);
            }
            if (LowSwitchingValue != null && LowSwitchingValue.Count > 0)
            {
                LowSwitchingValueAverage = DecimalDigitsRound.RoundDouble(Math.Round(LowSwitchingValue.Average(t => t.Value), 7), TestData.UUTDecimalDigits);
            }
        }
        public override void ClearResultData()
        {
            Passed = IsValidData = null;
            // Setting NaN goes through each setter, which also empties the matching display
            // strings. The uncertainty values and the per-side tolerances are not reset here.
            DifferentialGap = DeadBandDeviation = HighSwitchingSetPointError = LowSwitchingSetPointError = SetPointError = LowSwitchingValueAverage = HighSwitchingValueAverage
                = double.NaN;
            ToleranceOfSetPointError.ClearValue();
            ToleranceOfDifferentialGap.ClearValue();
        }

        public override string GetSetPointSummaryInfoStr()
        {
            StringBuilder sb = new StringBuilder();
            // Thermocouples and other sensors also list the graduation; a temperature gauge lists
            // only the number and grade. Any other reference type adds no reference lines.
            if (ReferenceType == TSetPointReferenceType.TC || ReferenceType == TSetPointReferenceType.OtherTemperatureSensor)
            {
                sb.AppendLine(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_REFERENCE_NUMBER") + string.Format("：{0}", Reference.DeviceNo));
                sb.AppendLine(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_PROFILE_PRESSUREREFERENCE", "LANG_UUT_GRADUATION") + string.Format("：{0}", Reference.TempSensorGraduation));
                sb.AppendLine(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_PROFILE_PRESSUREREFERENCE", "LANG_TEMPERATURE_TYPE_LEVEL") + string.Format("：{0}", Reference.TempGrade));
            }
            else if (ReferenceType == TSetPointReferenceType.TemperatureGauge)
            {
                sb.AppendLine(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_REFERENCE_NUMBER") + string.Format("：{0}", Reference.DeviceNo));
                sb.AppendLine(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_PROFILE_PRESSUREREFERENCE", "LANG_TEMPERATURE_TYPE_LEVEL") + string.Format("：{0}", Reference.TempGrade));
            }
            // The electrical reference line is added whenever one is set, regardless of the
            // reference type.
            if (EReference != null)
            {
                sb.AppendLine(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ELECTRICAL_DEVICE_NUMBER") + string.Format("：{0}", EReference.DeviceNo));
            }
            return sb.ToString();
        }

        /// <summary>
        /// 计算
        /// </summary>
        /// <returns>true:计算完成；false：数据不完整，不能计算。</returns>
        public override bool Calculate()
        {
            // Returns before touching any result property, so a failed validation leaves earlier
            // results as they were.
            if (!ValidData()) return false;
            CalculateTolerance();
            CalculateAverage();
            // Provisional per-side errors against the single SetPoint; CalSetPointError overwrites
            // both for HighAndLow points using UpperSetPoint and LowerSetPoint, so this order must
            // be kept.
            HighSwitchingSetPointError = Math.Round(HighSwitchingValueAverage - CalibrationPoint.SetPoint, 7);
            LowSwitchingSetPointError = Math.Round(LowSwitchingValueAverage - CalibrationPoint.SetPoint, 7);
            // Despite its name this is the midpoint of the two averages, not a gap. For example
            // on-average 80.4 and off-average 75.6 give 78.0, then rounded to the UUT digits.
            DifferentialAverageGap = DecimalDigitsRound.RoundDouble((HighSwitchingValueAverage + LowSwitchingValueAverage) / 2, TestData.UUTDecimalDigits);
            // Must run after CalculateTolerance, because for HighAndLow points it re-sets
            // ToleranceOfSetPointError to whichever side has the larger error.
            CalSetPointError();
            // Runs after CalculateAverage because every branch reads both averages.
            CalDifferentialGap();
            // Rebuilt on each successful calculation; the backing field is not serialized, so a
            // deserialized object holds null here until Calculate runs again.
            SummaryInfoStr = GetSetPointSummaryInfoStr();
            return true;
        }

        /// <summary>
        /// Assumes CalibrationPoint is a TemperatureSwitchCalPointInfo; the cast result is used
        /// without a null check.
        /// </summary>
        public virtual void CalculateTolerance()
        {
            TemperatureSwitchCalPointInfo mTSwitchCalPointInfo = CalibrationPoint as TemperatureSwitchCalPointInfo;
            // Single-action points use one tolerance at the set point; HighAndLow points take
            // per-side ranges from the point info and set the flag that selects the double-action
            // view. The flag is never set back to false.
            if (mTSwitchCalPointInfo.ControlType.ID == TemperatureSwitchControlType.Low.ID
                || mTSwitchCalPointInfo.ControlType.ID == TemperatureSwitchControlType.High.ID)
            {
                ToleranceOfSetPointError.SetToleranceValue(GetTemperatureRange(), TestData.UUTDecimalDigits);
            }
            else if (mTSwitchCalPointInfo.ControlType.ID == TemperatureSwitchControlType.HighAndLow.ID)
            {
                IsHighAndLowControlType = true;
                ToleranceOfUpperSetPointError.SetToleranceValue(mTSwitchCalPointInfo.UpperToleranceRange, TestData.UUTDecimalDigits);
                ToleranceOfLowSetPointError.SetToleranceValue(mTSwitchCalPointInfo.LowerToleranceRange, TestData.UUTDecimalDigits);
            }

            // The differential tolerance is always refreshed, whatever the control type.
            ToleranceOfDifferentialGap.SetToleranceValue(GetTemperatureRange2(), TestData.UUTDecimalDigits);
        }
        /// <summary>
        /// 计算设定点误差
        /// </summary>
        protected virtual void CalSetPointError()
        {
            //通过控制点类型计算设定点误差是否通过
            TemperatureSwitchCalPointInfo mTSwitchCalPointInfo = CalibrationPoint as TemperatureSwitchCalPointInfo;
            if (mTSwitchCalPointInfo.ControlType.TypeName == TemperatureSwitchControlType.High.TypeName)
            {
                //设定点误差=高压开关平均值-设定点 
                SetPointError = Math.Round(HighSwitchingValueAverage - CalibrationPoint.SetPoint, 7);
            }
            else if (mTSwitchCalPointInfo.ControlType.TypeName == TemperatureSwitchControlType.Low.TypeName)
            {
                //设定点误差=低压开关平均值-设定点 
                SetPointError = Math.Round(LowSwitchingValueAverage - CalibrationPoint.SetPoint, 7);
            }
            else
            {
                //设定点误差=开关平均值-设定点 
                HighSwitchingSetPointError = Math.Round(HighSwitchingValueAverage - mTSwitchCalPointInfo.UpperSetPoint, 7);
                LowSwitchingSetPointError = Math.Round(LowSwitchingValueAverage - mTSwitchCalPointInfo.LowerSetPoint, 7);
                // On a tie of absolute values the low side is chosen. For example errors +0.3 and
                // -0.5 pick -0.5 and the lower tolerance range.
                if (Math.Abs(HighSwitchingSetPointError) > Math.Abs(LowSwitchingSetPointError))
                {
                    SetPointError = HighSwitchingSetPointError;
                    ToleranceOfSetPointError.SetToleranceValue(mTSwitchCalPointInfo.UpperToleranceRange, TestData.UUTDecimalDigits);
                }
                else
                {
                    SetPointError = LowSwitchingSetPointError;
                    ToleranceOfSetPointError.SetToleranceValue(mTSwitchCalPointInfo.LowerToleranceRange, TestData.UUTDecimalDigits);
                }
            }

            // The pass flags are chosen by ID while the error branch above compares TypeName, so
            // both must identify the same control type.
            if (mTSwitchCalPointInfo.ControlType.ID == TemperatureSwitchControlType.HighAndLow.ID)
            {
                // When either range is empty no pass flag is assigned, and all three keep their
                // earlier values.
                if (!mTSwitchCalPointInfo.UpperToleranceRange.IsEmpty()
                    && !mTSwitchCalPointInfo.LowerToleranceRange.IsEmpty())
                {
                    IsHighSetPointErrorPassed = mTSwitchCalPointInfo.UpperToleranceRange
                                                .Contains_Span(new Temperature(HighSwitchingSetPointError, TemperatureUnit.Parse(CalibrationPoint.Unit)));
                    IsLowSetPointErrorPassed = mTSwitchCalPointInfo.LowerToleranceRange
                                                    .Contains_Span(new Temperature(LowSwitchingSetPointError, TemperatureUnit.Parse(CalibrationPoint.Unit)));
                    // Both side flags were assigned just above, so .Value cannot throw here.
                    IsSetPointErrorPassed = IsHighSetPointErrorPassed.Value && IsLowSetPointErrorPassed.Value;
                }
            }
            else
            {
                // Low and High points are judged against the tolerance at the nominal SetPoint,
                // not against Upper or Lower ranges.
                IsSetPointErrorPassed = GetTemperatureRange()
                                                .Contains_Span(new Temperature(SetPointError, TemperatureUnit.Parse(CalibrationPoint.Unit)));
            }
        }

        /// <summary>
        /// 计算开关差值是否通过
        /// </summary>
        protected virtual void CalDifferentialGap()
        {
            TemperatureUUTInfo uut = TestData.UUTInfo as TemperatureUUTInfo;
            TemperatureSwitchCalPointInfo mTSwitchCalPointInfo = CalibrationPoint as TemperatureSwitchCalPointInfo;
            // With a dead-band accuracy the gap is signed by control type, so a switch acting in
            // the wrong direction gives a negative gap that can fail the tolerance.
            if (uut.Accuracy2.Type == TemperatureAccuracyType.Deadband)
            {
                //高压开关平均值-低压开关平均值
                if (mTSwitchCalPointInfo.ControlType.TypeName == TemperatureSwitchControlType.High.TypeName)
                    DifferentialGap = HighSwitchingValueAverage - LowSwitchingValueAverage;
                //低压开关平均值-高压开关平均值
                else if (mTSwitchCalPointInfo.ControlType.TypeName == TemperatureSwitchControlType.Low.TypeName)
                    DifferentialGap = LowSwitchingValueAverage - HighSwitchingValueAverage;

                // Inside tolerance the deviation is 0; outside it is the distance past the nearer
                // bound, negative below and positive above.
                if (ToleranceOfDifferentialGap.IsPassed(DifferentialGap))
                    DeadBandDeviation = 0;
                else
                {
                    // The bounds are sorted first because Lower may be stored above Upper.
                    double smallVal = ToleranceOfDifferentialGap.Lower > ToleranceOfDifferentialGap.Upper ? ToleranceOfDifferentialGap.Upper : ToleranceOfDifferentialGap.Lower;
                    double bigVal = ToleranceOfDifferentialGap.Lower > ToleranceOfDifferentialGap.Upper ? ToleranceOfDifferentialGap.Lower : ToleranceOfDifferentialGap.Upper;
                    // For example a tolerance of 2..5 and a gap of 1.5 give -0.5, and a gap of 6
                    // gives +1.
                    if (DifferentialGap < smallVal) DeadBandDeviation = DifferentialGap - smallVal;
                    else if (DifferentialGap > bigVal) DeadBandDeviation = DifferentialGap - bigVal;
                }
                // If IsPassed fails while the gap sits between the bounds, neither branch assigns,
                // and the earlier DeadBandDeviation decides this flag.
                IsDifferentialGapPassed = Math.Abs(DeadBandDeviation) == 0;
            }
            else
            {
                //高压开关平均值-低压开关平均值
                //如果是双动作，这没有判断的必要了，默认通过
                if (mTSwitchCalPointInfo.ControlType.ID != TemperatureSwitchControlType.HighAndLow.ID)
                {
                    //Get the absolute value
                    DifferentialGap = Math.Abs(HighSwitchingValueAverage - LowSwitchingValueAverage);
                    Temperature temp = new Temperature(DifferentialGap, TemperatureUnit.Parse(CalibrationPoint.Unit));
                    IsDifferentialGapPassed = GetTemperatureRange2().Contains_Span(temp);
                }
                else
                {
                    //Get the absolute value
                    DifferentialGap = Math.Abs(HighSwitchingValueAverage - LowSwitchingValueAverage);
                    // For HighAndLow points the gap is recorded for display only, and the flag is
                    // forced true.
                    IsDifferentialGapPassed = true;
                }
            }
        }

        /// <summary>
        /// Tolerance of the set-point error, taken from the UUT's first accuracy at the nominal set
        /// point.
        /// </summary>
        public virtual TemperatureRange GetTemperatureRange()
        {
            TemperatureUUTInfo uut = TestData.UUTInfo as TemperatureUUTInfo;
            Temperature temp = new Temperature(CalibrationPoint.SetPoint, TemperatureUnit.Parse(CalibrationPoint.Unit));
            TemperatureRange tempRange = uut.GetTolerance(temp);
            return tempRange;
        }
        /// <summary>
        /// Tolerance of the switching differential, taken from the UUT's second accuracy, the same
        /// one CalDifferentialGap checks for dead band.
        /// </summary>
        public virtual TemperatureRange GetTemperatureRange2()
        {
            TemperatureUUTInfo uut = TestData.UUTInfo as TemperatureUUTInfo;
            Temperature temp = new Temperature(CalibrationPoint.SetPoint, TemperatureUnit.Parse(CalibrationPoint.Unit));
            TemperatureRange tempRange = uut.GetTolerance2(temp);
            return tempRange;
        }

        /// <summary>
        /// 温度点是否已作出校准。
        /// 当设定值,响应值均为空即为还未作出校准。
        /// </summary>
        /// <returns>true：已校准；false:未校准</returns>
        private bool HasCalibratedValue
        {
            get
            {
                // A single numeric reading on either side counts as calibrated.
                return ((HighSwitchingValue != null && HighSwitchingValue.Any(t => !double.IsNaN(t.Value)))
                       || (LowSwitchingValue != null && LowSwitchingValue.Any(t => !double.IsNaN(t.Value))));
            }
        }

        /// <summary>
        /// 是否已作出校准
        /// </summary>
        public override bool IsCalibrated()
        {
            // Any computed pass flag also counts, even if the readings were later cleared back to
            // NaN.
            return IsDifferentialGapPassed != null
                || IsSetPointErrorPassed != null
                || HasCalibratedValue;
        }
    }
}
