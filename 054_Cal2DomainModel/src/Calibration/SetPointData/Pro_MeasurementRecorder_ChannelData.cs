/*
 * Holds one measurement-recorder channel at a calibration point, together with its list of
 * per-cycle readings. InitilizeProfile builds one cycle object per configured cycle.
 * AssignmentData parses the text entered in each cycle into numbers, and can mirror rising and
 * falling values. Calculate then runs each cycle's calculation and combines the cycles into the
 * reading error, hysteresis, repeatability and printed-record errors, and sets the pass flags.
 * Calculate depends on the numbers that AssignmentData writes, so the calls are meant to run in
 * that order. Each double property keeps a rounded string beside it, and NaN maps to an empty
 * string.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    /// <summary>
    /// 压力流量计算机检定的多通道检定点数据
    /// </summary>
    [Serializable]
    public class Pro_MeasurementRecorder_ChannelData : Pro_SetPointData_Base
    {
        private int _SetPointNumber;
        private string _CorrectionValueString;
        private string _UUTRealValueString;
        private string _ReadingErrorString;
        private bool _IsRepeatabilityErrorPass;
        private double _AscRepeatabilityError;
        private string _AscRepeatabilityErrorString;
        private double _DescRepeatabilityError;
        private string _DescRepeatabilityErrorString;

        private bool _IsRecordErrorPass;
        private bool _IsRecordHysteresisErrorPass;
        private double _AscMaxRecordError;
        private string _AscMaxRecordErrorStr;
        private double _DescMaxRecordError;
        private string _DescMaxRecordErrorStr;
        private double _MaxRecordError;
        private string _MaxRecordErrorStr;
        private double _RecordHysteresis;
        private string _RecordHysteresisStr;
        private bool? _RecordPassed;

        /// <summary>
        /// Because these are not serialized, both mirror flags come back as false after
        /// deserialization.
        /// </summary>
        [NonSerialized]
        private bool _IsAscSameDesc;
        [NonSerialized]
        private bool _IsDescSameAsc;

        /// <summary>
        /// 在【修正值】编辑中，累计批次值的所有编辑值
        /// </summary>
        private double _CorrectionValue = 0;
        /// <summary>
        /// Starting as NaN marks the value as not yet computed. The matching strings stay unset
        /// until a setter runs.
        /// </summary>
        private double _UUTRealValue = double.NaN;
        private double _ReadingError = double.NaN;

        #region construct

        public Pro_MeasurementRecorder_ChannelData() { }

        public Pro_MeasurementRecorder_ChannelData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
            this.TestData = testData;

            // The list stays empty until InitilizeProfile replaces it with one entry per cycle.
            this.SetPointDataList = new System.Collections.ObjectModel.ObservableCollection<Pro_SingleCyclePointData_Base>();
        }

        #endregion
        
        #region Property

        /// <summary>
        /// 循环号（作废）
        /// </summary>
        public int SetPointNumber
        {
            get { return _SetPointNumber; }
            set { SetPropertyValue<int>(ref _SetPointNumber, value, "SetPointNumber"); }
        }

        /// <summary>
        /// 修正值
        /// </summary>
        public double CorrectionValue
        {
            get { return _CorrectionValue; }
            set
            {
                // The string is rounded to UUTDecimalDigits, which reads TestData, so TestData
                // must be set before CorrectionValue is assigned.
                SetPropertyValue<double>(ref _CorrectionValue, value, "CorrectionValue");
                if (double.IsNaN(value))
                    CorrectionValueString = "";
                else
                    CorrectionValueString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
            }
        }
        public string CorrectionValueString
        {
            get { return _CorrectionValueString; }
            set { SetPropertyValue<string>(ref _CorrectionValueString, value, "CorrectionValueString"); }
        }
        /// <summary>
        /// 输出实际值
        /// </summary>
        public double UUTRealValue
        {
            get { return _UUTRealValue; }
            set
            {
                SetPropertyValue<double>(ref _UUTRealValue, value, "UUTRealValue");
                if (double.IsNaN(value))
                {
                    UUTRealValueString = "";
                }
                else
                {
                    UUTRealValueString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                }
            }
        }
        public string UUTRealValueString
        {
            get { return _UUTRealValueString; }
            set { SetPropertyValue<string>(ref _UUTRealValueString, value, "UUTRealValueString"); }
        }

        /// <summary>
        /// 读数误差
        /// </summary>
        public double ReadingError
        {
            get { return _ReadingError; }
            set
            {
                SetPropertyValue<double>(ref _ReadingError, value, "ReadingError");
                if (double.IsNaN(value))
                    ReadingErrorString = "";
                else
                    ReadingErrorString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
            }
        }
        public string ReadingErrorString
        {
            get { return _ReadingErrorString; }
            set { SetPropertyValue<string>(ref _ReadingErrorString, value, "ReadingErrorString"); }
        }

        /// <summary>
        /// 复演性合格否
        /// </summary>
        public bool IsRepeatabilityErrorPass
        {
            get { return _IsRepeatabilityErrorPass; }
            set { SetPropertyValue<bool>(ref _IsRepeatabilityErrorPass, value, "IsRepeatabilityErrorPass"); }
        }
        /// <summary>
        /// 上升时的复演误差
        /// </summary>
        public double AscRepeatabilityError
        {
            get { return _AscRepeatabilityError; }
            set
            {
                SetPropertyValue<double>(ref _AscRepeatabilityError, value, "AscRepeatabilityError", true);
                if (double.IsNaN(value))
                    AscRepeatabilityErrorString = "";
                else
                    AscRepeatabilityErrorString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
            }
        }
        public string AscRepeatabilityErrorString
        {
            get { return _AscRepeatabilityErrorString; }
            set { SetPropertyValue<string>(ref _AscRepeatabilityErrorString, value, "AscRepeatabilityErrorString"); }
        }
        /// <summary>
        /// 下降时的复演误差
        /// </summary>
        public double DescRepeatabilityError
        {
            get { return _DescRepeatabilityError; }
            set
            {
                SetPropertyValue<double>(ref _DescRepeatabilityError, value, "DescRepeatabilityError", true);
                if (double.IsNaN(value))
                    DescRepeatabilityErrorString = "";
                else
                    DescRepeatabilityErrorString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
            }
        }
        public string DescRepeatabilityErrorString
        {
            get { return _DescRepeatabilityErrorString; }
            set { SetPropertyValue<string>(ref _DescRepeatabilityErrorString, value, "DescRepeatabilityErrorString"); }
        }

        /// <summary>
        /// 打印记录误差合格否
        /// </summary>
        public bool IsRecordErrorPass
        {
            get { return _IsRecordErrorPass; }
            set { SetPropertyValue<bool>(ref _IsRecordErrorPass, value, "IsRecordErrorPass"); }
        }
        /// <summary>
        /// 打印记录的滞后误差合格否
        /// </summary>
        public bool IsRecordHysteresisErrorPass
        {
            get { return _IsRecordHysteresisErrorPass; }
            set { SetPropertyValue<bool>(ref _IsRecordHysteresisErrorPass, value, () => IsRecordHysteresisErrorPass); }
        }
        /// <summary>
        /// 上升时最大打印记录误差（RefValue可以是压力或流量，看具体情况）
        /// </summary>
        public double AscMaxRecordError
        {
            get { return _AscMaxRecordError; }
            set
            {
                // The record-error strings use UUTDecimalDigits2, a separate digit count from the
                // UUTDecimalDigits used for the readings above.
                SetPropertyValue<double>(ref _AscMaxRecordError, value, () => AscMaxRecordError);
                if (double.IsNaN(value))
                    AscMaxRecordErrorStr = "";
                else
                    AscMaxRecordErrorStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits2);
            }
        }
        public string AscMaxRecordErrorStr
        {
            get { return _AscMaxRecordErrorStr; }
            set { SetPropertyValue<string>(ref _AscMaxRecordErrorStr, value, () => AscMaxRecordErrorStr); }
        }
        /// <summary>
        /// 下降时最大打印记录误差（RefValue可以是压力或流量，看具体情况）
        /// </summary>
        public double DescMaxRecordError
        {
            get { return _DescMaxRecordError; }
            set
            {
                SetPropertyValue<double>(ref _DescMaxRecordError, value, () => DescMaxRecordError);
                if (double.IsNaN(value))
                    DescMaxRecordErrorStr = "";
                else
                    DescMaxRecordErrorStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits2);
            }
        }
        public string DescMaxRecordErrorStr
        {
            get { return _DescMaxRecordErrorStr; }
            set { SetPropertyValue<string>(ref _DescMaxRecordErrorStr, value, () => DescMaxRecordErrorStr); }
        }
        /// <summary>
        /// 最大打印记录误差（上升下降中单个最大值）（RefValue可以是压力或流量，看具体情况）
        /// </summary>
        public double MaxRecordError
        {
            get { return _MaxRecordError; }
            set
            {
                SetPropertyValue<double>(ref _MaxRecordError, value, () => MaxRecordError);
                if (double.IsNaN(value))
                    MaxRecrodErrorStr = "";
                else
                    MaxRecrodErrorStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits2);
            }
        }
        /// <summary>
        /// Exposes _MaxRecordErrorStr, which the MaxRecordError setter fills.
        /// </summary>
        public string MaxRecrodErrorStr
        {
            get { return _MaxRecordErrorStr; }
            set { SetPropertyValue<string>(ref _MaxRecordErrorStr, value, () => MaxRecrodErrorStr); }
        }
        /// <summary>
        /// 打印记录的滞后误差值
        /// </summary>
        public double RecordHysteresis
        {
            get { return _RecordHysteresis; }
            set
            {
                SetPropertyValue<double>(ref _RecordHysteresis, value, () => RecordHysteresis);
                if (double.IsNaN(value))
                    RecordHysteresisStr = "";
                else
                    RecordHysteresisStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits2);
            }
        }
        public string RecordHysteresisStr
        {
            get { return _RecordHysteresisStr; }
            set { SetPropertyValue<string>(ref _RecordHysteresisStr, value, () => RecordHysteresisStr); }
        }
        /// <summary>
        /// 打印记录的通过/不通过
        /// </summary>
        public bool? RecordPassed
        {
            // Null until Calculate checks a recorded error that is a number. After that it is
            // true, or false if any record check fails.
            get { return _RecordPassed; }
            set { SetPropertyValue<bool?>(ref _RecordPassed, value, "RecordPassed"); }
        }
        /// <summary>
        /// 上升时界面显示是否与下降时一致（界面绑定，不起后台实际作用）
        /// </summary>
        public bool IsAscSameDesc
        {
            get { return _IsAscSameDesc; }
            set { SetPropertyValue<bool>(ref _IsAscSameDesc, value, () => IsAscSameDesc); }
        }
        /// <summary>
        /// 下降时界面显示是否与上升时一致（界面绑定，不起后台实际作用）
        /// </summary>
        public bool IsDescSameAsc
        {
            get { return _IsDescSameAsc; }
            set { SetPropertyValue<bool>(ref _IsDescSameAsc, value, () => IsDescSameAsc); }
        }

        #endregion

        #region Method

        /// <summary>
        /// 初始化检定点的测试配置
        /// </summary>
        /// <param name="isInitilizeRefValue"></param>
        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            // Without a measurement-recorder profile, the existing cycle list is left untouched.
            if (this.TestData.Profile == null || !(this.TestData.Profile is Pro_MeasurementRecorderCalibrationProfile))
                return;

            Pro_MeasurementRecorderCalibrationProfile config = this.TestData.Profile as Pro_MeasurementRecorderCalibrationProfile;

            ObservableCollection<Pro_SingleCyclePointData_Base> dataList = new ObservableCollection<Pro_SingleCyclePointData_Base>();
            // Example: Cycles=3 gives CycleIndex 0, 1 and 2 and SequenceNumber 1, 2 and 3. When
            // Cycles is 0 or less, the list is empty.
            for (int i = 0; i < config.Cycles; i++)
            {
                Pro_MeasurementRecorder_SingleCyclePointData data = new Pro_MeasurementRecorder_SingleCyclePointData(TestData, CalibrationPoint);
                data.CycleIndex = i;
                data.SequenceNumber = i + 1;
                if(isInitilizeRefValue)
                {
                    // Both directions are seeded with the set point as their reference value.
                    data.AscRefValue = data.DescRefValue = this.SetPoint;
                }
                dataList.Add(data);
            }
            // The whole collection is replaced, so any readings held by the previous cycle objects
            // are dropped.
            this.SetPointDataList = dataList;

            if(isInitilizeRefValue)
            {
                UUTAverageValue = this.SetPoint;
            }
        }

        /// <summary>
        /// 数据赋值
        /// </summary>
        public override void AssignmentData()
        {
            // With no list, no values are parsed and the cycles keep their last numbers.
            if (this.SetPointDataList == null)
                return;

            double temp = double.NaN;

            // The explicit element type in foreach casts each entry, so the list must hold only
            // Pro_MeasurementRecorder_SingleCyclePointData.
            foreach (Pro_MeasurementRecorder_SingleCyclePointData setPointData in this.SetPointDataList)
            {
                // TryParse uses the current culture. Example: "12.5" gives 12.5, while empty or
                // unparseable text gives NaN.
                if (double.TryParse(setPointData.AscUUTValueStr, out temp))
                    setPointData.AscUUTValue = temp;
                else
                    setPointData.AscUUTValue = double.NaN;
                
                if (double.TryParse(setPointData.DescUUTValueStr, out temp))
                    setPointData.DescUUTValue = temp;
                else
                    setPointData.DescUUTValue = double.NaN;

                if (double.TryParse(setPointData.AscRecordedValueStr, out temp))
                    setPointData.AscRecordedValue = temp;
                else
                    setPointData.AscRecordedValue = double.NaN;

                if (double.TryParse(setPointData.DescRecordedValueStr, out temp))
                    setPointData.DescRecordedValue = temp;
                else
                    setPointData.DescRecordedValue = double.NaN;

                // If both flags are set, the rising values first take the falling ones and are
                // then copied back, so both directions end with the falling values.
                if (IsAscSameDesc)
                {
                    setPointData.AscUUTValue = setPointData.DescUUTValue;
                    setPointData.AscRecordedValue = setPointData.DescRecordedValue;
                }
                if (IsDescSameAsc)
                {
                    setPointData.DescUUTValue = setPointData.AscUUTValue;
                    setPointData.DescRecordedValue = setPointData.AscRecordedValue;
                }
            }
        }

        public override bool Calculate()
        {
            Pro_JJG74_2005_TestData testData = this.TestData as Pro_JJG74_2005_TestData;
            Pro_MeasurementRecorderCalibrationProfile profile = testData.Profile as Pro_MeasurementRecorderCalibrationProfile;
            Pro_MeasurementRecorderInfo uutInfo = testData.UUTInfo as Pro_MeasurementRecorderInfo;

            // Missing test data, profile or device info makes the calculation report failure
            // without changing any result.
            if (testData == null || profile == null || uutInfo == null)
                return false;

            foreach (Pro_SingleCyclePointData_Base spData in this.SetPointDataList)
            {
                // Stops at the first cycle that fails, so the results below keep their values from
                // before.
                if (!spData.Calculate())
                    return false;
            }

            List<double> readingErrorList = new List<double>();

            // Rising and falling errors from every cycle go into a single list, and GetAbsMaxValue
            // reduces that list to one reading error.
            readingErrorList.AddRange(this.SetPointDataList.Select(pData => pData.AscReadingError).ToList());
            readingErrorList.AddRange(this.SetPointDataList.Select(pData => pData.DescReadingError).ToList());
            this.ReadingError = PressureDataCalculator.GetAbsMaxValue(readingErrorList);

            // Enumerable.Max throws on an empty sequence, so at least one cycle is needed.
            this.UUTHysteresisError = this.SetPointDataList.Max(t => t.HysteresisError);

            var uutMaxAscValue = this.SetPointDataList.Select(t => t.AscUUTValue);
            var uutMinDescValue = this.SetPointDataList.Select(t => t.DescUUTValue);

            // Repeatability is the spread across cycles in one direction. Example: rising values
            // 10.02, 10.05 and 9.98 give 0.07.
            this.AscRepeatabilityError = Math.Abs(uutMaxAscValue.Max() - uutMaxAscValue.Min());
            this.DescRepeatabilityError = Math.Abs(uutMinDescValue.Max() - uutMinDescValue.Min());


            if (!double.IsNaN(this.ReadingError))
            {
                // Passed is set to true only when a reading error is a number. Otherwise it keeps
                // its earlier value, and the later checks can only make it false.
                this.Passed = true;
                this.IsReadingErrorPass = (Math.Abs(this.ReadingError) <= Math.Abs(testData.ToleranceOfReading));
                if (!this.IsReadingErrorPass) this.Passed = false;
            }
            if (testData.IsCheckHysteresisError && !double.IsNaN(this.UUTHysteresisError))
            {
                // The tolerance is taken as a magnitude, so a negative configured tolerance acts
                // like a positive one.
                this.IsHysteresisErrorPass = (this.UUTHysteresisError <= Math.Abs(testData.ToleranceOfHysteresis));
                if (!this.IsHysteresisErrorPass) this.Passed = false;
            }
            if (testData.IsCheckRepeatability && !double.IsNaN(this.AscRepeatabilityError)
                && !double.IsNaN(this.DescRepeatabilityError))
            {
                // The larger of the two spreads has to fit. Example: 0.07 and 0.04 against a
                // tolerance of 0.05 fails.
                this.IsRepeatabilityErrorPass = (Math.Max(this.AscRepeatabilityError, this.DescRepeatabilityError) <= Math.Abs(testData.ToleranceOfRepeatability));
                if (!this.IsRepeatabilityErrorPass) this.Passed = false;
            }

            // Printed-record results are computed only when the profile asks for them, and they
            // affect RecordPassed but not Passed.
            if(profile.IsCheckRecordValues)
            {
                // Each cycle is cast for its recorded-value errors, so any entry that is not
                // Pro_MeasurementRecorder_SingleCyclePointData becomes null in this lambda.
                this.MaxRecordError = PressureDataCalculator.GetAbsMaxValue(
                    this.SetPointDataList.Select(t => (t as Pro_MeasurementRecorder_SingleCyclePointData).MaxRecordedValueReadingError).ToList());
                
                this.AscMaxRecordError = PressureDataCalculator.GetAbsMaxValue(
                    this.SetPointDataList.Select(t => (t as Pro_MeasurementRecorder_SingleCyclePointData).AscRecordedValueReadingError).ToList());

                this.DescMaxRecordError = PressureDataCalculator.GetAbsMaxValue(
                    this.SetPointDataList.Select(t => (t as Pro_MeasurementRecorder_SingleCyclePointData).DescRecordedValueReadingError).ToList());
                
                this.RecordHysteresis = PressureDataCalculator.GetAbsMaxValue(
                    this.SetPointDataList.Select(t => (t as Pro_MeasurementRecorder_SingleCyclePointData).RecordedValueHysteresisError).ToList());

                if (!double.IsNaN(this.MaxRecordError))
                {
                    this.RecordPassed = true;
                    this.IsRecordErrorPass = (Math.Abs(this.MaxRecordError) <= Math.Abs(testData.ToleranceOfRecordReading));
                    if (!this.IsRecordErrorPass) this.RecordPassed = false;
                }
                if (testData.IsCheckRecordHysteresis && !double.IsNaN(this.RecordHysteresis))
                {
                    this.IsRecordHysteresisErrorPass = (this.RecordHysteresis <= Math.Abs(testData.ToleranceOfRecordHysteresis));
                    if (!this.IsRecordHysteresisErrorPass) this.RecordPassed = false;
                }
            }

            // Returns true once all cycles have computed, even when a check failed; the pass flags
            // carry the verdict.
            return true;
        }

        public override bool ValidData()
        {
            this.IsValidData = true;

            // The data counts as valid if at least one cycle has any of its four readings as a
            // number. An empty list gives false.
            this.IsValidData = this.SetPointDataList.Any(t => !(double.IsNaN(t.AscUUTValue) && double.IsNaN(t.DescUUTValue)
                && double.IsNaN((t as Pro_MeasurementRecorder_SingleCyclePointData).AscRecordedValue) && double.IsNaN((t as Pro_MeasurementRecorder_SingleCyclePointData).DescRecordedValue)));


            return this.IsValidData.Value;
        }
        #endregion
    }
}
