/*
 * Keeps the calibration data and results for a digital pressure gauge. It holds one row per
 * setpoint and cycle with ascending and descending reference and UUT readings, one summary result
 * per profile point, and an optional single-point atmospheric (barometer) check. Initialize clears
 * state, derives the decimal digit counts and builds the rows from the Profile, and
 * InitialCalibrationItems decides which test items apply. AssignmentData parses entered strings,
 * and Calculate turns them into tolerances, per-row errors, per-point summaries, the atmospheric
 * error and an overall status. The three test item statuses gate nearly every calculation, and
 * every row holds a TestData back-reference to this instance that the row-level methods rely on.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2Chart.Helper;
using Cal2.Core.Services;
using Cal2.Wpf.ModuleBase.Localization;
using System.Collections.Generic;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using System.Windows.Data;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.DomainModel.Calibration.Uncertainty;
using Cal2.DomainModel.HistoricalError;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Accuracy = Cal2.MetrologyBase.Accuracy;

namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// Serializable test data; the grouped collection view below is excluded from serialization and
    /// has to be rebuilt with InitilizeGroupedTestDataList.
    /// </summary>
    [Serializable]
    public class ISO17025_DigitalPressureGauge_TestData : TestDataBase
    {

        /// <summary>
        /// The parameterless constructor runs Initialize directly, and Initialize reads UUTInfo and
        /// Profile as they stand at that point.
        /// </summary>
        public ISO17025_DigitalPressureGauge_TestData()
        {

            Initialize();

        }

        /// <summary>
        /// The base constructor receives the UUT, profile and accuracy grades first, because
        /// Initialize below reads UUTInfo, Profile and the digit settings that come from them.
        /// </summary>
        public ISO17025_DigitalPressureGauge_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy, AtmInfoOfDigitalPressureGauge atmInfo = null)
            : base(uutInfo, profile, accuracy)
        {

            //初始化大气压数据
            if (atmInfo == null)
            {
                // Without atmospheric info a placeholder with IsExist false is stored, so later
                // code can read AtmInfo without a null check and the atmospheric test item stays
                // NotCalibration.
                AtmInfo = new AtmInfoOfDigitalPressureGauge() { IsExist = false };
            }
            else
            {
                // Stores the result of atmInfo.Clone() rather than the caller's instance.
                AtmInfo = atmInfo.Clone() as AtmInfoOfDigitalPressureGauge;
            }

            // Runs after AtmInfo is assigned, so the initialization that follows sees the
            // atmospheric settings chosen above.
            Initialize();

        }

        #region 大气压数据项

        /// <summary>
        /// Set to true only when AtmInfo exists and is marked for testing;
        /// InitialCalibrationItemsByProfile and InitialCalibrationItems both reset it before
        /// deciding.
        /// </summary>
        private bool _IsCheckAtmSinglePoint = false;
        /// <summary>
        /// 是否检查大气压,通过初始化UUT大气压数据得到
        /// </summary>
        public bool IsCheckAtmSinglePoint
        {
            get { return _IsCheckAtmSinglePoint; }
            set
            {
                SetPropertyValue(ref _IsCheckAtmSinglePoint, value, () => IsCheckAtmSinglePoint);
            }
        }

        /// <summary>
        /// Starts as a placeholder with IsExist false, so the atmospheric item stays untested until
        /// real data is assigned.
        /// </summary>
        private AtmInfoOfDigitalPressureGauge _AtmInfo = new AtmInfoOfDigitalPressureGauge() { IsExist = false };
        /// <summary>
        /// 大气压数据
        /// </summary>
        public AtmInfoOfDigitalPressureGauge AtmInfo
        {
            get { return _AtmInfo; }
            set
            {
                SetPropertyValue(ref _AtmInfo, value, () => AtmInfo);
            }
        }

        /// <summary>
        /// Filled by AssignmentData from RefAtmValueString, rounded to one more decimal than the
        /// atmospheric resolution gives, or NaN when the text does not parse.
        /// </summary>
        private double _RefAtmValue;
        /// <summary>
        /// 标准大气压
        /// </summary>
        public double RefAtmValue
        {
            get { return _RefAtmValue; }
            set
            {
                SetPropertyValue(ref _RefAtmValue, value, () => RefAtmValue);
            }
        }

        private string _RefAtmValueString;
        /// <summary>
        /// 标准大气压-显示用
        /// </summary>
        public string RefAtmValueString
        {
            get { return _RefAtmValueString; }
            set
            {
                SetPropertyValue(ref _RefAtmValueString, value, () => RefAtmValueString);
            }
        }

        /// <summary>
        /// Filled by AssignmentData from UUTAtmValueString, rounded to the digits derived from
        /// AtmInfo.Resolution; CalculateAtmSinglePointData subtracts RefAtmValue from it.
        /// </summary>
        private double _UUTAtmValue;
        /// <summary>
        /// UUT大气压经小数点修约后的值
        /// </summary>
        public double UUTAtmValue
        {
            get { return _UUTAtmValue; }
            set
            {
                SetPropertyValue(ref _UUTAtmValue, value, () => UUTAtmValue);
            }
        }

        private string _UUTAtmValueString;
        /// <summary>
        /// UUT大气压显示用
        /// </summary>
        public string UUTAtmValueString
        {
            get { return _UUTAtmValueString; }
            set
            {
                SetPropertyValue(ref _UUTAtmValueString, value, () => UUTAtmValueString);
            }
        }

        private double _UUTAtmOriginalValue;
        /// <summary>
        /// UUT大气压原始值
        /// </summary>
        public double UUTAtmOriginalValue
        {
            get { return _UUTAtmOriginalValue; }
            set
            {
                SetPropertyValue(ref _UUTAtmOriginalValue, value, () => UUTAtmOriginalValue);
            }
        }

        private double _AtmReadingError;
        /// <summary>
        /// 大气压误差
        /// </summary>
        public double AtmReadingError
        {
            get { return _AtmReadingError; }
            set
            {
                // A NaN error only resets the value string to "/"; the percent string keeps
                // whatever text it had before.
                if (double.IsNaN(value))
                {
                    AtmReadingErrorString = "/";
                }
                else
                {
                    // The error string uses as many decimals as the atmospheric resolution
                    // implies, and the percent is taken against the span of the atmospheric range:
                    // an error of 0.05 on a range from 0 to 100 gives 0.05 / 100 * 100 = 0.05,
                    // shown with 2 decimals and "%".
                    int digitsTmp = DecimalDigitsRound.GetDataDigits(AtmInfo.Resolution);
                    AtmReadingErrorString = DecimalDigitsRound.GetBindingValue(value, digitsTmp, AtmInfo.PressureRange.Unit.ToString());
                    AtmReadingErrorPercentStr = DecimalDigitsRound.GetBindingValue(value / Math.Abs(AtmInfo.PressureRange.Up.P - AtmInfo.PressureRange.Down.P) * 100, 2, "%");
                }

                // Both display strings are written before the number is stored, so anything
                // reacting to the AtmReadingError notification already sees matching text.
                SetPropertyValue(ref _AtmReadingError, value, () => AtmReadingError);
            }
        }

        private string _AtmReadingErrorString;
        /// <summary>
        /// 大气压误差，显示用
        /// </summary>
        public string AtmReadingErrorString
        {
            get { return _AtmReadingErrorString; }
            set { SetPropertyValue(ref _AtmReadingErrorString, value, () => AtmReadingErrorString); }
        }

        private string _AtmReadingErrorPercentStr;
        /// <summary>
        /// 大气压误差Percent，显示用
        /// </summary>
        public string AtmReadingErrorPercentStr
        {
            get { return _AtmReadingErrorPercentStr; }
            set { SetPropertyValue(ref _AtmReadingErrorPercentStr, value, () => AtmReadingErrorPercentStr); }
        }

        #endregion



        #region 压力测试数据部分

        /// <summary>
        /// One row per profile point per cycle, in point-major order (all cycles of point 1, then
        /// all cycles of point 2, and so on). SequenceNumber, which starts at 1, links rows to
        /// their point.
        /// </summary>
        private ObservableCollection<RoundTripDigitalPressureGaugeSetPointData> _PressureData;
        /// <summary>
        /// 循环测试过程数据：循环次数与压力/温度数据
        /// </summary>
        public ObservableCollection<RoundTripDigitalPressureGaugeSetPointData> PressureData
        {
            get { return _PressureData; }
            set { SetPropertyValue(ref _PressureData, value, "PressureData"); }
        }

        /// <summary>
        /// A grouped view over PressureData for display; it is not serialized and is rebuilt by
        /// InitilizeGroupedTestDataList.
        /// </summary>
        [NonSerialized]
        private ListCollectionView _GroupedTestDataList;
        /// <summary>
        /// Group的列表
        /// </summary>
        public ListCollectionView GroupedTestDataList
        {
            get { return _GroupedTestDataList; }
            set { SetPropertyValue(ref _GroupedTestDataList, value, "GroupedTestDataList"); }
        }

        /// <summary>
        /// One summary per profile point, matched to rows by SequenceNumber. When built by
        /// InitilizeProfile, each summary's SetPointDataList holds the same row objects that are in
        /// PressureData.
        /// </summary>
        private ObservableCollection<SetPointFinalResult> _PressureDataFinalResult = new ObservableCollection<SetPointFinalResult>();
        /// <summary>
        /// 各设置点的最终结果
        /// </summary>
        public ObservableCollection<SetPointFinalResult> PressureDataFinalResult
        {
            get { return _PressureDataFinalResult; }
            set { _PressureDataFinalResult = value; }
        }

        /// <summary>
        /// The IsCheck flags record which items are selected; the TestItemOf statuses below are
        /// what the calculations actually test.
        /// </summary>
        private bool _IsCheckReadingError = true;
        /// <summary>
        /// 示值误差是否选中
        /// </summary>
        public bool IsCheckReadingError
        {
            get { return _IsCheckReadingError; }
            set { SetPropertyValue(ref _IsCheckReadingError, value, "IsCheckReadingError"); }
        }

        private bool _IsCheckHysteresisError = true;
        /// <summary>
        /// 迟滞误差是否选中
        /// </summary>
        public bool IsCheckHysteresisError
        {
            get { return _IsCheckHysteresisError; }
            set { SetPropertyValue(ref _IsCheckHysteresisError, value, "IsCheckHysteresisError"); }
        }

        private bool _IsShowHysteresis = true;
        /// <summary>
        /// 是否展示Hysteresis
        /// </summary>
        public bool IsShowHysteresis
        {
            get { return _IsShowHysteresis; }
            set { SetPropertyValue(ref _IsShowHysteresis, value, "IsShowHysteresis"); }
        }

        /// <summary>
        /// InCalibration means the item is selected but not yet judged; Calculate replaces it with
        /// Pass or UnPass, and NotCalibration excludes the item from every check.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
        /// <summary>
        /// 示值误差测试项
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfReadingError
        {
            get { return _TestItemOfReadingError; }
            set
            {
                // The cascade runs only when SetPropertyValue reports a change. Turning reading
                // error off also turns hysteresis off, because hysteresis is computed from the
                // same ascending and descending readings.
                if (SetPropertyValue(ref _TestItemOfReadingError, value, "TestItemOfReadingError", true))
                {
                    if (_TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
                    }
                }
            }
        }

        private CalibrationRecordTestItemStatus _TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
        /// <summary>
        /// 迟滞误差测试项
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfHysteresisError
        {
            get { return _TestItemOfHysteresisError; }
            set { SetPropertyValue(ref _TestItemOfHysteresisError, value, "TestItemOfHysteresisError", true); }
        }

        /// <summary>
        /// Drives CalculateAtmSinglePointData and AssignmentData; Unknown and NotCalibration both
        /// skip the atmospheric work.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfAtmError = CalibrationRecordTestItemStatus.InCalibration;
        /// <summary>
        /// 大气压误差测试项
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfAtmError
        {
            get { return _TestItemOfAtmError; }
            set { SetPropertyValue(ref _TestItemOfAtmError, value, "TestItemOfAtmError", true); }
        }

        /// <summary>
        /// A new list in the fixed order reading, hysteresis, atmospheric is built on every read,
        /// so editing the returned list has no effect on the statuses.
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            get
            {
                return new List<CalibrationRecordTestItemStatus>() { TestItemOfReadingError, TestItemOfHysteresisError, TestItemOfAtmError };
            }
        }

        public string ReadingErrorResultMessage { get; set; }

        public string HysteresisErrorResultMessage { get; set; }

        /// <summary>
        /// 根据Profile初始化校准项
        /// </summary>
        /// <returns></returns>
        public void InitialCalibrationItemsByProfile()
        {
            // The profile cast may yield null. In that case the one-way check below fails and
            // hysteresis is treated as selected.
            PressureCalibrationProfile p = Profile as PressureCalibrationProfile;

            //压力类测试项始终需要测试示值误差项
            IsCheckReadingError = true;
            TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;

            //如果选择的是单路测试则无迟滞误差项
            if (p != null && p.DivisionMethod == CalibrationPoint.CalibrationPointDivisionMethod.OneWay)
            {
                // A one-way profile has no descending pass, so hysteresis cannot be measured and
                // is marked NotCalibration.
                IsCheckHysteresisError = false;
                TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
            }
            else
            {
                IsCheckHysteresisError = true;
                TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
            }

            // The atmospheric item is reset first and turned on only when AtmInfo both exists and
            // is flagged for testing.
            TestItemOfAtmError = CalibrationRecordTestItemStatus.NotCalibration;
            IsCheckAtmSinglePoint = false;

            if (AtmInfo != null && AtmInfo.IsExist && AtmInfo.IsTest)
            {
                IsCheckAtmSinglePoint = true;
                TestItemOfAtmError = CalibrationRecordTestItemStatus.InCalibration;
            }
        }

        /// <summary>
        /// Applies the profile defaults first, so a one-way profile has already cleared
        /// IsCheckHysteresisError. Because of that, the settings can only keep hysteresis on or
        /// turn it off; they can never enable it for a one-way profile.
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<TestConfiguration.CalibrationItem> calItemsSetting)
        {
            InitialCalibrationItemsByProfile();

            //通过TestSetting初始化测试点信息
            TestConfiguration.CalibrationItem CalItem = null;

            TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            IsCheckReadingError = true;

            // Only the first setting with code "HysteresisError" is used. When no such setting
            // exists, or the profile already disabled hysteresis, hysteresis ends up
            // NotCalibration.
            CalItem = calItemsSetting.Where(t => t.Code == "HysteresisError").FirstOrDefault();
            if (CalItem != null && IsCheckHysteresisError)
            {
                if (CalItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsCheckHysteresisError = true;
                    //如果原来是Pass或UnPass，那么保留原状态
                    if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass && TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass)
                    {
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    // Any selected status other than InCalibration unticks hysteresis and copies
                    // that status, parsed from its ID, onto the hysteresis item.
                    IsCheckHysteresisError = false;
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Parse(CalItem.SelectedStatus.StatusID);
                }
            }
            else
            {
                TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
            }

            // The atmospheric decision repeats the profile rule and ignores calItemsSetting.
            TestItemOfAtmError = CalibrationRecordTestItemStatus.NotCalibration;
            IsCheckAtmSinglePoint = false;

            if (AtmInfo != null && AtmInfo.IsExist && AtmInfo.IsTest)
            {
                IsCheckAtmSinglePoint = true;
                TestItemOfAtmError = CalibrationRecordTestItemStatus.InCalibration;
            }
        }

        /// <summary>
        /// Calculates every row and then the per-point summaries, returning the localized failure
        /// log text, or an empty string when nothing was calculated or everything passed.
        /// </summary>
        public string CalculateAllSetpoints()
        {

            StringBuilder sbLog = new StringBuilder();

            bool isCanCalcSetPoints = false;
            // Calculation needs a non-null, non-empty PressureData in which every row's
            // ValidData() succeeds; one incomplete row blocks the whole calculation.
            if (PressureData != null)
                isCanCalcSetPoints = PressureData.Count > 0 && PressureData.All(spData => spData.ValidData());

            if (isCanCalcSetPoints)
            {
                foreach (RoundTripDigitalPressureGaugeSetPointData spData in PressureData)
                {
                    // Each row's calculation goes through its TestData back-reference, so it is
                    // reattached here before Calculate runs.
                    spData.TestData = this;
                    spData.Calculate();
                }

                // The summaries are built only after every row has fresh errors, since they
                // average and compare the row values.
                sbLog = CalculateAllSetpointsError();
            }
            else
            {
                // With incomplete data the items go back to InCalibration (hysteresis only if it
                // is selected) and both messages show "/".
                TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration) TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                ReadingErrorResultMessage = HysteresisErrorResultMessage = "/";
            }

            string logInfo = sbLog.ToString();
            return logInfo;
        }

        /// <summary>
        /// 计算所有点的误差，并设置是否展示迟滞等
        /// </summary>
        /// <returns></returns>
        public StringBuilder CalculateAllSetpointsError()
        {

            // Rebuilds the per-point summaries from the rows and then derives the overall reading
            // and hysteresis statuses, messages and maxima. Any failure lines are appended to the
            // returned builder.
            StringBuilder sbLog = new StringBuilder();

            PressureGaugeInfo uutInfo = UUTInfo as PressureGaugeInfo;

            // Tolerances are refreshed first because the pass comparisons below read
            // ToleranceOfReading and ToleranceOfHysteresisError.
            CalculateToleranceOfPressureData();

            #region 公共数据计算

            foreach (CalibrationPointInfo point in Profile.Points)
            {
                // Summaries are matched to profile points by SequenceNumber. A point without a
                // summary gets a new one, created without a SetPointDataList, and existing ones
                // are cleared before being refilled.
                SetPointFinalResult result = PressureDataFinalResult.FirstOrDefault(p => p.CalibrationPoint.SequenceNumber == point.SequenceNumber);
                if (result == null)
                {
                    result = new DigitalPressureGaugeSetPointFinalResult();
                    result.SetPoint = point.SetPoint;
                    PressureDataFinalResult.Add(result);
                }
                else
                {
                    result.ClearResultData();
                }
                result.CalibrationPoint = point;
                result.SequenceNumber = point.SequenceNumber;

                // Ascending mean = average ascending error plus the setpoint, rounded to UUT
                // digits. For example, setpoint 10 with errors 0.002 and 0.004 gives 10.003. LINQ
                // Average throws when no row has this SequenceNumber, so every profile point needs
                // at least one row.
                result.AscAverageValue = DecimalDigitsRound.RoundDouble(PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Average(pData => pData.AscReadingError) + result.CalibrationPoint.SetPoint, UUTDecimalDigits);
                result.AscAverageValueString = DecimalDigitsRound.Round45(result.AscAverageValue, UUTDecimalDigits);
                // The raw, unrounded UUT readings are averaged separately from the error-based
                // mean above.
                result.AscOriginalValueAverage = DecimalDigitsRound.RoundDouble(PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Average(pData => pData.AscUUTOriginalValue), UUTDecimalDigits);

                result.DescAverageValue = DecimalDigitsRound.RoundDouble(PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Average(pData => pData.DescReadingError) + result.CalibrationPoint.SetPoint, UUTDecimalDigits);
                result.DescAverageValueString = DecimalDigitsRound.Round45(result.DescAverageValue, UUTDecimalDigits);
                result.DescOriginalValueAverage = DecimalDigitsRound.RoundDouble(PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Average(pData => pData.DescUUTOriginalValue), UUTDecimalDigits);

                // The mean of the ascending and descending means, shown using Round rather than
                // the Round45 used for the individual means.
                result.AverageValueOfAscDescAverage = (result.AscAverageValue + result.DescAverageValue) / 2;
                result.AverageValueOfAscDescAverageString = DecimalDigitsRound.Round(result.AverageValueOfAscDescAverage, UUTDecimalDigits);

                // The point's maximum error is computed by GetAbsMaxValue over the rows' combined
                // ReadingError values, and the percent maximum is picked the same way from
                // ReadingErrorPercent.
                result.MaxReadingError = PressureDataCalculator.GetAbsMaxValue(PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Select(pData => pData.ReadingError).ToList());
                result.MaxReadingErrorString = DecimalDigitsRound.RoundDeviation45(result.MaxReadingError, ErrorDecimalDigits);
                result.MaxReadingErrorPercent = PressureDataCalculator.GetAbsMaxValue(PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Select(pData => pData.ReadingErrorPercent).ToList());

                // The limit is inclusive (≤). When ToleranceOfReading is NaN the comparison is
                // false, so the point fails.
                result.IsReadingErrorPass = Math.Abs(result.MaxReadingError) <= ToleranceOfReading;

                //最大差值取UUT测得值的最大值与最小值的差
                List<double> uut_Values = new List<double>();
                // Ascending and descending UUT readings are pooled and NaN entries are dropped.
                // For example, 5.001, 5.003 and 4.999 give a max difference of 5.003 − 4.999 =
                // 0.004. With no readings left, the difference is NaN and the string is empty.
                uut_Values.AddRange(PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Select(pData => pData.AscUUTValue).ToList());
                uut_Values.AddRange(PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Select(pData => pData.DescUUTValue).ToList());
                uut_Values.RemoveAll(t => Double.IsNaN(t));
                if (uut_Values != null && uut_Values.Count > 0)
                {
                    result.MaxDifference = uut_Values.Max() - uut_Values.Min();
                    result.MaxDifferenceString = DecimalDigitsRound.Round(result.MaxDifference, UUTDecimalDigits);
                }
                else
                {
                    result.MaxDifference = double.NaN;
                    result.MaxDifferenceString = string.Empty;
                }

                if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    // A plain Max is enough here because each row's HysteresisError is stored as
                    // an absolute value.
                    result.MaxHysteresisError = PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Max(pData => pData.HysteresisError);
                    result.MaxHysteresisErrorString = DecimalDigitsRound.Round45(result.MaxHysteresisError, ErrorDecimalDigits);
                    result.MaxHysteresisErrorPercent = PressureDataCalculator.GetAbsMaxValue(PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Select(pData => pData.HysteresisErrorPercent).ToList());

                    result.IsHysteresisErrorPass = Math.Abs(result.MaxHysteresisError) <= ToleranceOfHysteresisError;
                }

                //如果SetPoint中存在无效数据，那么Passed为null
                if (PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).All(t => ValidSingleSetPoint(t)))
                {
                    // A point passes when its reading error passes and, if hysteresis is tested,
                    // its hysteresis passes too. Passed stays null when any row of the point fails
                    // ValidSingleSetPoint, and that validation also updates the rows' validity
                    // flags.
                    result.Passed = result.IsReadingErrorPass && (TestItemOfHysteresisError == CalibrationRecordTestItemStatus.NotCalibration || result.IsHysteresisErrorPass);
                }
                else
                {
                    result.Passed = null;
                }
            }

            #endregion

            //由于新增勾选状态这个功能，使得示值误差与迟滞误差结果的展现模式变得复杂而灵活，不易像之前那样通过执行结果来汇总成总的结果
            #region 示值误差计算

            Profile.RoundSetPoint(PressureDataFinalResult.Select(t => t.CalibrationPoint), this);
            // GetAbsMaxValue sets this flag through its ref parameter.
            bool decimalSymbolExist = false;
            // The MaxReadingError setter rewrites MaxReadingErrorStr, so the symbol replacement
            // below has to run after this assignment or it would be overwritten.
            MaxReadingError = PressureDataCalculator.GetAbsMaxValue(PressureDataFinalResult.Select(spData => spData.MaxReadingError).ToList(), ref decimalSymbolExist);

            if (decimalSymbolExist)
                MaxReadingErrorStr = ReplaceLeftSymbolWithPlusMinus(MaxReadingErrorStr);

            // The overall reading status comes from every row's IsReadingPass, not from the
            // per-point IsReadingErrorPass flags computed above.
            bool isReadingPass = PressureData.All(spData => spData.IsReadingPass);
            if (isReadingPass)
            {
                TestItemOfReadingError = CalibrationRecordTestItemStatus.Pass;
                ReadingErrorResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
            }
            else
            {
                TestItemOfReadingError = CalibrationRecordTestItemStatus.UnPass;
                // On failure the message shows the tolerance string and the maximum error string,
                // and a formatted line with the raw numbers and the UUT unit goes into the log.
                ReadingErrorResultMessage = LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + ToleranceOfReadingStr + "  " + LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + MaxReadingErrorStr;
                sbLog.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INDICATEDATAMAXERRORPOINT"), ToleranceOfReading, MaxReadingError, uutInfo.Range.Unit.ToString()));
            }
            #endregion

            #region 迟滞误差计算
            // Hysteresis maxima and statuses are only touched when the item is selected; otherwise
            // MaxHysteresisError keeps its previous value, which is NaN after Calculate resets it.
            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                MaxHysteresisError = PressureDataCalculator.GetAbsMaxValue(PressureDataFinalResult.Select(spData => spData.MaxHysteresisError).ToList());
                // As with reading error, the hysteresis status is judged over every row's
                // IsHysteresisPass.
                bool isHysteresisPass = PressureData.All(spData => spData.IsHysteresisPass);
                if (isHysteresisPass)
                {
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                    HysteresisErrorResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                }
                else
                {
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.UnPass;
                    HysteresisErrorResultMessage = LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + ToleranceOfHysteresisErrorStr + "  " + LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + MaxHysteresisErrorStr;
                    sbLog.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_HYSTERESISMAXERRORPOINT"), ToleranceOfHysteresisError, MaxHysteresisError, uutInfo.Range.Unit.ToString()));
                }
            }
            #endregion

            // Each overall pass flag changes only when a real maximum exists; a NaN maximum leaves
            // the previous flag in place.
            if (!double.IsNaN(MaxReadingError)) IsReadingErrorPass = Math.Abs(MaxReadingError) <= ToleranceOfReading;
            if (!double.IsNaN(MaxHysteresisError)) IsHysteresisErrorPass = Math.Abs(MaxHysteresisError) <= ToleranceOfHysteresisError;

            return sbLog;
        }

        /// <summary>
        /// 计算大气压数据
        /// </summary>
        /// <returns></returns>
        public string CalculateAtmSinglePointData()
        {
            // Computes the atmospheric reading error and sets the atmospheric item to Pass or
            // UnPass, returning a localized failure line or an empty string.
            string logInfo = string.Empty;
            // For example, UUT 101.32 and reference 101.305 give 0.015 before rounding to the
            // digits of the atmospheric resolution. If either value is NaN, the error is NaN.
            double dataTmp = UUTAtmValue - RefAtmValue;
            int digitsTmp = DecimalDigitsRound.GetDataDigits(AtmInfo.Resolution);
            AtmReadingError = DecimalDigitsRound.RoundDouble(dataTmp, digitsTmp);
            //option,atm reading error:reading error should less than atm tolerance

            IsAtmSinglePointPass = Math.Abs(AtmReadingError) < Math.Abs(AtmInfo.Tolerance);
            // The limit is strict (<), unlike the ≤ used for pressure points. A NaN error makes
            // the comparison false, so missing atmospheric values end as UnPass.
            if (IsAtmSinglePointPass == false)
            {
                TestItemOfAtmError = CalibrationRecordTestItemStatus.UnPass;
                logInfo = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_BAROMETERERROR"), AtmInfo.ToleranceStr, AtmReadingErrorString);
            }
            else
            {
                TestItemOfAtmError = CalibrationRecordTestItemStatus.Pass;
            }

            return logInfo;
        }

        /// <summary>
        /// Overall reading verdict, true until CalculateAllSetpointsError compares a non-NaN
        /// maximum against its tolerance; SetIsCalibrationDataPass reads it.
        /// </summary>
        public bool IsReadingErrorPass
        {
            get { return _IsReadingErrorPass; }
            set { SetPropertyValue(ref _IsReadingErrorPass, value, "IsReadingErrorPass"); }
        }
        private bool _IsReadingErrorPass = true;

        public bool IsHysteresisErrorPass
        {
            get { return _IsHysteresisErrorPass; }
            set { SetPropertyValue(ref _IsHysteresisErrorPass, value, "IsHysteresisErrorPass"); }
        }
        private bool _IsHysteresisErrorPass = true;

        public bool IsAtmSinglePointPass
        {
            get { return _IsAtmSinglePointPass; }
            set { SetPropertyValue(ref _IsAtmSinglePointPass, value, () => IsAtmSinglePointPass); }
        }
        private bool _IsAtmSinglePointPass = true;

        /// <summary>
        /// Combined verdict of reading, hysteresis and atmospheric flags, written only by
        /// SetIsCalibrationDataPass when the data is valid.
        /// </summary>
        private bool _isCalibrationDataPass = true;

        public bool IsCalibrationDataPass
        {
            get { return _isCalibrationDataPass; }
            set { SetPropertyValue(ref _isCalibrationDataPass, value, "IsCalibrationDataPass"); }
        }

        /// <summary>
        /// Starts as Unknown and is set back to Unknown by Clear; SetIsCalibrationDataPass sets
        /// Pass, UnPass or InCalibration.
        /// </summary>
        private CalibrationRecordTestItemStatus _isCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Unknown;

        public CalibrationRecordTestItemStatus IsCalibrationDataPassStatus
        {
            get { return _isCalibrationDataPassStatus; }
            set { SetPropertyValue(ref _isCalibrationDataPassStatus, value, "IsCalibrationDataPassStatus", true); }
        }

        /// <summary>
        /// With valid data, the three pass flags are combined with a logical AND. With invalid
        /// data, only the status goes back to InCalibration and IsCalibrationDataPass keeps its
        /// last value.
        /// </summary>
        public void SetIsCalibrationDataPass()
        {
            if (this.IsValidData())
            {
                this.IsCalibrationDataPass = IsHysteresisErrorPass && IsReadingErrorPass && IsAtmSinglePointPass;
                if (this.IsCalibrationDataPass) IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Pass;
                else IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.UnPass;
            }
            else
            {
                IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.InCalibration;
            }
        }

        /// <summary>
        /// Builds error-versus-setpoint chart points: ascending points first in sequence order,
        /// then, for round-trip or symmetric profiles, descending points in reverse order, so the
        /// plotted line runs up and comes back down.
        /// </summary>
        public static ObservableCollection<ChartPoint> GetChartPointList(ISO17025_DigitalPressureGauge_TestData testData)
        {
            ObservableCollection<ChartPoint> chartPoints = new ObservableCollection<ChartPoint>();
            if (testData != null && testData.PressureData != null)
            {
                // Sequence numbers start at 1, so the loop runs from 1 to Points.Count inclusive.
                for (int i = 1; i <= testData.Profile.Points.Count; i++)
                {
                    // Only rows with valid ascending data count. A point whose rows are all
                    // invalid produces no chart point, and the setpoint and tolerance are taken
                    // from its first matching row.
                    List<RoundTripDigitalPressureGaugeSetPointData> tmpSetpoints = testData.PressureData.Where(t => t.SequenceNumber == i && t.IsAscValidData.HasValue && t.IsAscValidData.Value).ToList();
                    if (tmpSetpoints != null && tmpSetpoints.Count > 0)
                    {
                        ChartPoint point = new ChartPoint();
                        point.SetPoint = tmpSetpoints[0].CalibrationPoint.SetPoint;
                        point.Error = PressureDataCalculator.GetAbsMaxValue(tmpSetpoints.Select(pData => pData.AscReadingError).ToList());
                        point.ErrorPercent = PressureDataCalculator.GetAbsMaxValue(tmpSetpoints.Select(pData => pData.AscReadingErrorPercent).ToList());
                        point.Tolerance = tmpSetpoints[0].ToleranceOfReading;
                        point.DecimalDigits = testData.UUTDecimalDigits;
                        // In symmetric profiles, negative setpoints are drawn as descending
                        // strokes.
                        point.Stroke = (testData.Profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric && point.SetPoint < 0) ? Stroke.Down : Stroke.Up;//如果为负压，那么用递降表示

                        chartPoints.Add(point);
                    }
                }

                //如果是往返测试，那么添加递降误差
                if (testData.Profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric || testData.Profile.DivisionMethod == CalibrationPointDivisionMethod.RoundTrip)
                {
                    // Counting down from the number of summaries yields the descending leg from
                    // the highest sequence number to 1.
                    for (int i = testData.PressureDataFinalResult.Count; i > 0; i--)
                    {
                        // Descending points need full row validity (IsValidData), not just valid
                        // ascending data.
                        List<RoundTripDigitalPressureGaugeSetPointData> tmpSetpoints = testData.PressureData.Where(t => t.SequenceNumber == i && t.IsValidData.HasValue && t.IsValidData.Value).ToList();
                        if (tmpSetpoints != null && tmpSetpoints.Count > 0)
                        {
                            ChartPoint point = new ChartPoint();
                            point.SetPoint = tmpSetpoints[0].CalibrationPoint.SetPoint;
                            point.Error = PressureDataCalculator.GetAbsMaxValue(tmpSetpoints.Select(pData => pData.DescReadingError).ToList());
                            point.ErrorPercent = PressureDataCalculator.GetAbsMaxValue(tmpSetpoints.Select(pData => pData.DescReadingErrorPercent).ToList());
                            point.Tolerance = tmpSetpoints[0].ToleranceOfReading;
                            point.DecimalDigits = testData.UUTDecimalDigits;
                            // Non-negative setpoints are marked as the descending stroke on the
                            // way back, and negative ones as ascending.
                            point.Stroke = point.SetPoint >= 0 ? Stroke.Down : Stroke.Up;

                            chartPoints.Add(point);
                        }
                    }
                }
            }

            return chartPoints;
        }

        /// <summary>
        /// Validates a row and stores the result in IsValidData; it returns true without touching
        /// any flag when reading error is not tested.
        /// </summary>
        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            if (TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration) return true;

            //先验证上行数据，再验证下行的RefDesc与UUTDesc是否都存在
            ValidSingleSetPoint_Asc(spData);
            // The ascending check runs first for its side effect, which sets IsAscValidData that
            // the combined result reads below.
            RoundTripDigitalPressureGaugeSetPointData t = spData as RoundTripDigitalPressureGaugeSetPointData;

            List<double> downValues = new List<double>() { };
            // The descending reference and UUT pair is checked only when hysteresis is tested.
            // Otherwise only the ascending values decide validity.
            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                downValues.Add(t.DescRefValue);
                downValues.Add(t.DescUUTValue);
            }
            bool isValid = !PressureDataCalculator.ContainNaN(downValues);

            t.IsValidData = t.IsAscValidData.HasValue && t.IsAscValidData.Value && isValid;
            return t.IsValidData.Value;
        }

        /// <summary>
        /// Sets IsAscValidData to true only when setpoint, ascending reference and ascending UUT
        /// value are all non-NaN.
        /// </summary>
        public bool ValidSingleSetPoint_Asc(SetPointDataBase spData)
        {
            if (TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration) return true;

            //验证设置值、RefAsc与UUTAsc三个值是否都存在
            RoundTripDigitalPressureGaugeSetPointData t = spData as RoundTripDigitalPressureGaugeSetPointData;

            List<double> upValues = new List<double>() { t.CalibrationPoint.SetPoint, t.AscRefValue, t.AscUUTValue };
            t.IsAscValidData = !PressureDataCalculator.ContainNaN(upValues);

            return t.IsAscValidData.Value;
        }

        /// <summary>
        /// Computes tolerances and errors for one row, refreshes all summaries and returns the
        /// row's pass result, or false when its data is incomplete. It returns true without work
        /// when reading error is not tested.
        /// </summary>
        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            if (TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration) return true;

            PressureGaugeInfo uut = this.UUTInfo as PressureGaugeInfo;
            RoundTripDigitalPressureGaugeSetPointData abcd = spData as RoundTripDigitalPressureGaugeSetPointData;
            // The tolerance is rounded to 8 decimals. The same magnitude serves as the hysteresis
            // and stability limits, and the display string is "±" followed by the number.
            abcd.ToleranceOfReading = Math.Round(spData.GetTolerance(), 8);
            abcd.ToleranceOfReadingString = "±" + abcd.ToleranceOfReading.ToString();
            abcd.ToleranceOfHysteresisError = Math.Abs(abcd.ToleranceOfReading);
            abcd.ToleranceOfHysteresisErrorString = abcd.ToleranceOfHysteresisError.ToString();
            abcd.ToleranceOfStabilityError = Math.Abs(abcd.ToleranceOfReading);


            // Percentages are relative to the full UUT span. A range with equal Up and Down gives
            // diff 0, so the percent values become infinite or NaN.
            double diff = Math.Abs(uut.Range.Up.P - uut.Range.Down.P);

            List<bool> resultList = new List<bool>();

            // The reference is rounded to reference digits before subtracting, and the result to
            // error digits. For example, UUT 5.002 minus reference 4.99985 rounded to 4 digits
            // (rounding rule set by DecimalDigitsRound) gives about 0.002. The percent on a 10 bar
            // span is 0.002 / 10 * 100 = 0.02.
            abcd.AscReadingError = DecimalDigitsRound.RoundDouble(abcd.AscUUTValue - DecimalDigitsRound.RoundDouble(abcd.AscRefValue, ReferenceDecimalDigits), ErrorDecimalDigits);
            abcd.AscReadingErrorPercent = abcd.AscReadingError / diff * 100;

            abcd.DescReadingError = DecimalDigitsRound.RoundDouble(abcd.DescUUTValue - DecimalDigitsRound.RoundDouble(abcd.DescRefValue, ReferenceDecimalDigits), ErrorDecimalDigits);
            abcd.DescReadingErrorPercent = abcd.DescReadingError / diff * 100;

            // The row's combined reading error is GetAbsMaxValue of its ascending and descending
            // errors.
            abcd.ReadingError = PressureDataCalculator.GetAbsMaxValue(new List<double>() { abcd.AscReadingError, abcd.DescReadingError });
            abcd.ReadingErrorPercent = abcd.ReadingError / diff * 100;

            resultList.Add(abcd.IsReadingPass);

            //HysteresisError
            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Hysteresis = |(UUT asc − UUT desc) − (ref asc − ref desc)| with rounded
                // references. For example, UUT 5.002 and 4.998 with references 5.0000 and 5.0001
                // give |0.004 + 0.0001| = 0.0041.
                abcd.HysteresisError = DecimalDigitsRound.RoundDouble(Math.Abs(abcd.AscUUTValue - abcd.DescUUTValue - (DecimalDigitsRound.RoundDouble(abcd.AscRefValue, ReferenceDecimalDigits) - DecimalDigitsRound.RoundDouble(abcd.DescRefValue, ReferenceDecimalDigits))), ErrorDecimalDigits);
                abcd.HysteresisErrorPercent = abcd.HysteresisError / diff * 100;

                resultList.Add(abcd.IsHysteresisPass);
            }

            // The reference accuracy check uses the ascending reference value and the row's
            // reading tolerance, in the UUT range unit.
            CalcReferenceAccuracy(spData, uut.Range.Unit, abcd.AscRefValue, abcd.ToleranceOfReading);


            // Every single-row edit rebuilds all per-point summaries and overall statuses, so the
            // grid summary stays in step with the edited row.
            CalculateAllSetpointsError();

            // For an incomplete row the pass flags are still refreshed and false is returned, but
            // Passed and CalibrationState are left untouched.
            if (!ValidSingleSetPoint(spData))
            {
                if (ValidSingleSetPoint_Asc(spData))
                {
                    CalculateSingleSetPointAscData(spData);
                }
                SetIsCalibrationDataPass();
                return false;
            }
            else
            {
                SetIsCalibrationDataPass();
                // The row passes only if reading and, when tested, hysteresis both passed;
                // CalibrationState shows the localized pass or fail text.
                abcd.Passed = resultList.All(b => b == true);
                abcd.CalibrationState = abcd.Passed.Value ? LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PASS") : LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_UNPASS");
                return abcd.Passed.Value;
            }

        }

        /// <summary>
        /// Recomputes only the ascending error and percent of a row, and only after its ascending
        /// data validates.
        /// </summary>
        public void CalculateSingleSetPointAscData(SetPointDataBase spData)
        {
            if (!ValidSingleSetPoint_Asc(spData)) return;

            PressureGaugeInfo uut = this.UUTInfo as PressureGaugeInfo;
            RoundTripDigitalPressureGaugeSetPointData abcd = spData as RoundTripDigitalPressureGaugeSetPointData;


            double diff = Math.Abs(uut.Range.Up.P - uut.Range.Down.P);

            abcd.AscReadingError = DecimalDigitsRound.RoundDouble(abcd.AscUUTValue - DecimalDigitsRound.RoundDouble(abcd.AscRefValue, ReferenceDecimalDigits), ErrorDecimalDigits);
            abcd.AscReadingErrorPercent = abcd.AscReadingError / diff * 100;

        }

        #endregion

        #region 数据计算

        /// <summary>
        /// Setting this also rebuilds the display strings: a NaN value gives "/" for both strings;
        /// otherwise the value gets a plus sign and UUT unit, and the percent of span is shown with
        /// 2 decimals. The strings are written before the value so listeners see matching text.
        /// </summary>
        public double MaxReadingError { get { return _MaxReadingError; } set { if (double.IsNaN(value)) { MaxReadingErrorStr = "/"; MaxReadingErrorPercentStr = "/"; } else { PressureGaugeInfo uutInfo = this.UUTInfo as PressureGaugeInfo; MaxReadingErrorStr = GetBindingValueWithPlusSign(value, ErrorDecimalDigits, uutInfo.Range.Unit.ToString()); MaxReadingErrorPercentStr = DecimalDigitsRound.GetBindingValue(value / Math.Abs(uutInfo.Range.Up.P - uutInfo.Range.Down.P) * 100, 2, "%"); } SetPropertyValue(ref _MaxReadingError, value, "MaxReadingError"); } }
        /// <summary>
        /// NaN until a calculation provides a maximum; Clear and Calculate set it back to NaN.
        /// </summary>
        private double _MaxReadingError = double.NaN;
        public string MaxReadingErrorStr
        {
            get { return _MaxReadingErrorStr; }
            set
            {
                SetPropertyValue(ref _MaxReadingErrorStr, value, "MaxReadingErrorStr");
            }
        }
        private string _MaxReadingErrorStr;
        public string MaxReadingErrorPercentStr
        {
            get { return _MaxReadingErrorPercentStr; }
            set
            {
                SetPropertyValue(ref _MaxReadingErrorPercentStr, value, "MaxReadingErrorPercentStr");
            }
        }
        private string _MaxReadingErrorPercentStr;


        /// <summary>
        /// Same pattern as MaxReadingError, but the display string has no forced plus sign.
        /// </summary>
        public double MaxHysteresisError { get { return _MaxHysteresisError; } set { if (double.IsNaN(value)) { MaxHysteresisErrorStr = "/"; MaxHysteresisErrorPercentStr = "/"; } else { PressureGaugeInfo uutInfo = this.UUTInfo as PressureGaugeInfo; MaxHysteresisErrorStr = DecimalDigitsRound.GetBindingValue(value, ErrorDecimalDigits, uutInfo.Range.Unit.ToString()); MaxHysteresisErrorPercentStr = DecimalDigitsRound.GetBindingValue(value / Math.Abs(uutInfo.Range.Up.P - uutInfo.Range.Down.P) * 100, 2, "%"); } SetPropertyValue(ref _MaxHysteresisError, value, "MaxHysteresisError"); } }
        private double _MaxHysteresisError = double.NaN;
        public string MaxHysteresisErrorStr
        {
            get { return _MaxHysteresisErrorStr; }
            set
            {
                SetPropertyValue(ref _MaxHysteresisErrorStr, value, "MaxHysteresisErrorStr");
            }
        }
        private string _MaxHysteresisErrorStr;
        public string MaxHysteresisErrorPercentStr
        {
            get { return _MaxHysteresisErrorPercentStr; }
            set
            {
                SetPropertyValue(ref _MaxHysteresisErrorPercentStr, value, "MaxHysteresisErrorPercentStr");
            }
        }
        private string _MaxHysteresisErrorPercentStr;

        /// <summary>
        /// The display string uses a decimal conversion of the value, so the number prints in plain
        /// notation, for example "±0.005" followed by the UUT unit; NaN gives "/".
        /// </summary>
        public double ToleranceOfReading { get { return _ToleranceOfReading; } set { if (double.IsNaN(value)) { ToleranceOfReadingStr = "/"; ToleranceOfReadingPercentStr = "/"; } else { PressureGaugeInfo uutInfo = this.UUTInfo as PressureGaugeInfo; ToleranceOfReadingStr = string.Format("±{0}{1}", ((decimal)value).ToString(), uutInfo.Range.Unit.ToString()); ToleranceOfReadingPercentStr = DecimalDigitsRound.GetBindingValue(value / Math.Abs(uutInfo.Range.Up.P - uutInfo.Range.Down.P) * 100, 2, "%"); } SetPropertyValue(ref _ToleranceOfReading, value, "ToleranceOfReading"); } }
        private double _ToleranceOfReading;
        public string ToleranceOfReadingStr
        {
            get { return _ToleranceOfReadingStr; }
            set
            {
                SetPropertyValue(ref _ToleranceOfReadingStr, value, "ToleranceOfReadingStr");
            }
        }
        private string _ToleranceOfReadingStr;
        public string ToleranceOfReadingPercentStr
        {
            get { return _ToleranceOfReadingPercentStr; }
            set
            {
                SetPropertyValue(ref _ToleranceOfReadingPercentStr, value, "ToleranceOfReadingPercentStr");
            }
        }
        private string _ToleranceOfReadingPercentStr;

        /// <summary>
        /// Like ToleranceOfReading, but the limit is shown without "±" because hysteresis is
        /// compared as a magnitude.
        /// </summary>
        public double ToleranceOfHysteresisError { get { return _ToleranceOfHysteresisError; } set { if (double.IsNaN(value)) { ToleranceOfHysteresisErrorStr = "/"; ToleranceOfHysteresisErrorPercentStr = "/"; } else { PressureGaugeInfo uutInfo = this.UUTInfo as PressureGaugeInfo; ToleranceOfHysteresisErrorStr = string.Format("{0}{1}", ((decimal)value).ToString(), uutInfo.Range.Unit.ToString()); ToleranceOfHysteresisErrorPercentStr = DecimalDigitsRound.GetBindingValue(value / Math.Abs(uutInfo.Range.Up.P - uutInfo.Range.Down.P) * 100, 2, "%"); } SetPropertyValue(ref _ToleranceOfHysteresisError, value, "ToleranceOfHysteresisError"); } }

        private double _ToleranceOfHysteresisError;
        public string ToleranceOfHysteresisErrorStr
        {
            get { return _ToleranceOfHysteresisErrorStr; }
            set
            {
                SetPropertyValue(ref _ToleranceOfHysteresisErrorStr, value, "ToleranceOfHysteresisErrorStr");
            }
        }
        private string _ToleranceOfHysteresisErrorStr;
        public string ToleranceOfHysteresisErrorPercentStr
        {
            get { return _ToleranceOfHysteresisErrorPercentStr; }
            set
            {
                SetPropertyValue(ref _ToleranceOfHysteresisErrorPercentStr, value, "ToleranceOfHysteresisErrorPercentStr");
            }
        }
        private string _ToleranceOfHysteresisErrorPercentStr;

        /// <summary>
        /// Maps the ratio to a text bucket checked from the top: NaN gives "/", 1 or more gives
        /// "&gt;1", then ≤0.25 "&lt;1/4", ≤0.33 "&lt;1/3", ≤0.50 "&lt;1/2", ≤0.75 "&lt;3/4",
        /// otherwise "&lt;1". For example, 0.3 gives "&lt;1/3" and 0.8 gives "&lt;1".
        /// </summary>
        public double TestUncertaintyRatio { get { return _TestUncertaintyRatio; } set { if (double.IsNaN(value)) { TestUncertaintyRatioBinding = "/"; } else if (value >= 1) { TestUncertaintyRatioBinding = ">1"; } else if (value <= 0.25) { TestUncertaintyRatioBinding = "<1/4"; } else if (value <= 0.33) { TestUncertaintyRatioBinding = "<1/3"; } else if (value <= 0.50) { TestUncertaintyRatioBinding = "<1/2"; } else if (value <= 0.75) { TestUncertaintyRatioBinding = "<3/4"; } else { TestUncertaintyRatioBinding = "<1"; } SetPropertyValue(ref _TestUncertaintyRatio, value, () => TestUncertaintyRatio); } }
        private double _TestUncertaintyRatio;
        public string TestUncertaintyRatioBinding
        {
            get { return _TestUncertaintyRatioBinding; }
            set
            {
                SetPropertyValue(ref _TestUncertaintyRatioBinding, value, () => TestUncertaintyRatioBinding);
            }
        }
        /// <summary>
        /// Starts as "/" to match the NaN value shown before any calculation.
        /// </summary>
        private string _TestUncertaintyRatioBinding = "/";

        /// <summary>
        /// 计算示值误差与迟滞误差极限值
        /// </summary>
        public void CalculateToleranceOfPressureData()
        {
            // Unknown is treated like NotCalibration here. Both tolerances become NaN unless
            // reading error is tested, and the hysteresis tolerance also needs hysteresis tested.
            PressureGaugeInfo uutInfo = this.UUTInfo as PressureGaugeInfo;

            #region 判断是否进行了示值误差设置
            if (TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration && TestItemOfReadingError != CalibrationRecordTestItemStatus.Unknown)
            {
                // Tolerance = span × FS percent / 100. For example, range 0 to 10 with 0.05 %FS
                // gives 10 × 0.05 × 0.01 = 0.005.
                this.ToleranceOfReading = Math.Abs(uutInfo.Range.Up.P - uutInfo.Range.Down.P) * uutInfo.Accuracy.FSPercent * 0.01;

                #region 判断是否进行了迟滞误差设置
                if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration && TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Unknown)
                {
                    //迟滞值为示值误差的极限值
                    this.ToleranceOfHysteresisError = Math.Abs(this.ToleranceOfReading);
                }
                else
                {
                    // A NaN hysteresis tolerance shows as "/" and makes any hysteresis comparison
                    // false.
                    this.ToleranceOfHysteresisError = double.NaN;
                }
                #endregion
            }
            else
            {
                this.ToleranceOfReading = this.ToleranceOfHysteresisError = double.NaN;
            }
            #endregion
        }

        #endregion

        #region 合法性验证
        /// <summary>
        /// LINQ All stops at the first invalid row, so rows after it keep their previous validity
        /// flags.
        /// </summary>
        public bool IsValidPressureData()
        {
            return PressureData.All(spData => { return this.ValidSingleSetPoint(spData); });
        }
        #endregion

        #region 测试与校准相关
        /// <summary>
        /// Order matters: Clear resets the old results, the digit counts are needed when the rows
        /// are built and rounded, and the grouped view needs the new PressureData.
        /// </summary>
        public override void Initialize()
        {
            Clear();

            DigitalPressureGaugeInfo uut = this.UUTInfo as DigitalPressureGaugeInfo;

            // The reference keeps one decimal more than the UUT. For example, if the UUT
            // resolution gives 3 digits, reference values are rounded to 4.
            this.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uut.Resolution);//UUT数据位数
            this.ReferenceDecimalDigits = UUTDecimalDigits + 1;//标准数据位数

            InitilizeProfile();
            InitilizeGroupedTestDataList();
        }

        /// <summary>
        /// Sets the error rounding method from the calibration method, resets the test items, and
        /// rebuilds rows and summaries from the profile points and cycles.
        /// </summary>
        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            PressureCalibrationProfile profile = this.Profile as PressureCalibrationProfile;
            if (profile != null)
            {
                // Standard targeting and DUT targeting with fix round by the reference; plain DUT
                // targeting rounds by the UUT. Other methods leave ErrorRoundMethod unchanged.
                if (profile.CalibrationMethod == PressureCalibrationMethod.StandardTargeting || profile.CalibrationMethod == PressureCalibrationMethod.DUTTargetingWithFix)
                {
                    ErrorRoundMethod = ErrorRoundingMethod.ByReferenceTargeting;
                }
                else if (profile.CalibrationMethod == PressureCalibrationMethod.DUTTargeting)
                {
                    ErrorRoundMethod = ErrorRoundingMethod.ByUutTargeting;
                }
            }

            InitialCalibrationItemsByProfile();
            TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            TestResult = CalibrationRecordTestItemStatus.InCalibration;

            // Both collections are replaced, so any earlier row or summary objects, and views over
            // them, no longer belong to this instance.
            PressureData = new ObservableCollection<RoundTripDigitalPressureGaugeSetPointData>();
            PressureDataFinalResult = new ObservableCollection<SetPointFinalResult>();
            ///1. Asc:1-15  
            ///2. Desc:1-15
            if (Profile != null && Profile.Points != null)
            {
                // For example, 3 points and 2 cycles give 6 rows in the order
                // (1,0),(1,1),(2,0),(2,1),(3,0),(3,1), written as (SequenceNumber, CycleIndex),
                // plus 3 summaries.
                for (int i = 0; i < Profile.Points.Count; i++)
                {
                    DigitalPressureGaugeSetPointFinalResult finalResult = new DigitalPressureGaugeSetPointFinalResult();
                    finalResult.SetPointDataList = new ObservableCollection<SetPointData.RoundTripDigitalPressureGaugeSetPointData>();
                    for (int k = 0; k < Profile.Cycles; k++)
                    {
                        RoundTripDigitalPressureGaugeSetPointData data = new RoundTripDigitalPressureGaugeSetPointData();
                        data.TestData = this;
                        data.CycleIndex = k;
                        data.SequenceNumber = i + 1;

                        //初始化设置值
                        data.SetPoint = Profile.Points[i].SetPoint;

                        // When requested, the reference values start at the setpoint, so a shifted
                        // setpoint shows up in the reference values.
                        if (isInitilizeRefValue)
                        {
                            //初始化标准参考值,用户偏移得到的设置点将会在标准参考值中得到体现
                            data.AscRefValue = Profile.Points[i].SetPoint;

                            // One-way profiles have no descending reading, so the descending
                            // reference starts as NaN.
                            if (Profile != null && Profile.DivisionMethod == CalibrationPointDivisionMethod.OneWay)
                                data.DescRefValue = double.NaN;
                            else
                                data.DescRefValue = Profile.Points[i].SetPoint;
                        }
                        /////Setpoint All Round:1-15,1-15,1-15,1-15
                        data.CalibrationPoint = Profile.Points[i];
                        // The same row object is added to PressureData and to the summary's
                        // SetPointDataList, so edits through either collection are seen by both.
                        PressureData.Add(data);

                        //初始化所有SetPoint数据
                        finalResult.SetPointDataList.Add(data);
                    }

                    finalResult.SetPoint = Profile.Points[i].SetPoint;
                    finalResult.CalibrationPoint = Profile.Points[i];
                    PressureDataFinalResult.Add(finalResult);
                }

                // Assigns sequence values to the new summaries through SequencingService.
                SequencingService.SetCollectionSequence(PressureDataFinalResult);
            }
            if (Profile != null && Profile.Points != null)
            {
                // RoundSetPoint is applied to every row's point, and rows of the same point share
                // one point object.
                Profile.RoundSetPoint(PressureData.Select(t => t.CalibrationPoint), this);

                // Hysteresis columns are hidden for one-way profiles, matching the NotCalibration
                // status they get.
                if (Profile.DivisionMethod == CalibrationPointDivisionMethod.OneWay)
                {
                    this.IsShowHysteresis = false;
                }
                else
                {
                    this.IsShowHysteresis = true;
                }
            }

        }

        public void InitilizeGroupedTestDataList()
        {
            if (this.PressureData == null) return;
            // Rows are grouped by their CycleNumber property for display.
            this.GroupedTestDataList = CreateGroupedTestDataList(this.PressureData, "CycleNumber");
        }

        /// <summary>
        /// Resets results to their pre-calculation state without touching the entered readings'
        /// structure; each row clears its own test data.
        /// </summary>
        public override void Clear()
        {
            IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Unknown;

            TestResult = CalibrationRecordTestItemStatus.InCalibration;

            NoPassContent = String.Empty;

            // The chained assignment stores NaN in each property from right to left, and each
            // setter turns its display strings into "/".
            MaxHysteresisError = MaxReadingError = ToleranceOfHysteresisError = ToleranceOfReading = TestUncertaintyRatio = AtmReadingError = double.NaN;

            if (PressureData != null)
            {
                foreach (RoundTripDigitalPressureGaugeSetPointData rdspData in PressureData)
                {
                    rdspData.ClearTestData();
                }
            }
        }

        /// <summary>
        /// Returns false when all three items are NotCalibration. When reading error is tested, it
        /// needs non-empty PressureData in which every row's ValidData() succeeds; it stops at the
        /// first invalid row.
        /// </summary>
        public override bool IsValidData()
        {
            //没有测试项需要标记
            if (TestItemStatusList.Count == TestItemStatusList.Count(status => status == CalibrationRecordTestItemStatus.NotCalibration))
                return false;

            bool b = true;
            //验证示值误差数据
            if (TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (PressureData == null || PressureData.Count == 0)
                {
                    b = false;
                }

                //新窗口中可能会重新修改过PressureData的值，故重新设置TestData
                if (PressureData != null)
                {
                    foreach (RoundTripDigitalPressureGaugeSetPointData spData in PressureData)
                    {
                        // The back-reference is restored before ValidData, since the rows may have
                        // been edited through another window, as the comment above notes.
                        spData.TestData = this;
                        if (!spData.ValidData())
                        {
                            b = false;
                            break;
                        }
                    }
                }
            }

            return b;
        }

        public override bool Calculate()
        {
            // All maxima, tolerances, the ratio and the atmospheric error start at NaN so no value
            // from an earlier run survives a skipped step.
            StringBuilder setpointsBuilder = new StringBuilder();

            #region 预处理

            //重置历史数据
            MaxHysteresisError =
                MaxReadingError =
                ToleranceOfHysteresisError =
                ToleranceOfReading =
                TestUncertaintyRatio =
                AtmReadingError = double.NaN;

            #endregion


            #region 公共数据计算

            CalculateToleranceOfPressureData();
            // When reading error is not tested, no rows are calculated and the reading and
            // hysteresis results stay NaN.
            if (TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                setpointsBuilder.AppendLine(CalculateAllSetpoints());
            }

            #endregion

            #region 测试大气压时计算大气压误差
            // The atmospheric error is computed only when its item is selected; its failure line
            // goes into the same log.
            if (TestItemOfAtmError != CalibrationRecordTestItemStatus.Unknown && TestItemOfAtmError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                setpointsBuilder.AppendLine(CalculateAtmSinglePointData());
            }

            #endregion

            #region 不确定度

            // For example, max error 0.003 against tolerance 0.005 gives 0.6, shown as "<3/4". A
            // NaN in either value leaves the ratio NaN and the display "/".
            TestUncertaintyRatio = Math.Round(Math.Abs(MaxReadingError / ToleranceOfReading), 2);

            SetIsCalibrationDataPass();

            #endregion
            // The collected failure lines become NoPassContent, which GetNoPassItem returns.
            NoPassContent = setpointsBuilder.ToString();
            //如果任意一项校准点测试状态为不通过,那么整个校准单元测试状态为为不通过,否则为通过
            bool isTestPass = TestItemStatusList.All(b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration);
            // Only Pass or NotCalibration count as success, so an item left InCalibration, for
            // example through incomplete data, makes the whole result UnPass.
            if (isTestPass)
            {
                TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestResult = CalibrationRecordTestItemStatus.UnPass;
            }
            return isTestPass;
        }

        /// <summary>
        /// Looks only at reading and hysteresis, ignores the atmospheric item, and accepts
        /// InCalibration as success; only UnPass or another status fails.
        /// </summary>
        public override bool GetIsDataCalcPass()
        {
            var items = new List<CalibrationRecordTestItemStatus>()
            {
                this.TestItemOfReadingError,
                this.TestItemOfHysteresisError
            };

            Func<CalibrationRecordTestItemStatus, bool> predict = b => b == CalibrationRecordTestItemStatus.Pass ||
                                                                     b == CalibrationRecordTestItemStatus.NotCalibration ||
                                                                     b == CalibrationRecordTestItemStatus.InCalibration;

            bool isCalculateSuccess = items.All(predict);

            return isCalculateSuccess;
        }

        /// <summary>
        /// Each row converts its own entered strings. The atmospheric strings are parsed only when
        /// that item is tested, and text that does not parse becomes NaN.
        /// </summary>
        public override void AssignmentData()
        {
            if (PressureData == null) return;
            foreach (RoundTripDigitalPressureGaugeSetPointData spData in PressureData)
            {
                spData.AssignmentData();
            }

            if (TestItemOfAtmError != CalibrationRecordTestItemStatus.Unknown && TestItemOfAtmError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                double d = double.NaN;

                // The reference keeps one more decimal than the atmospheric resolution implies,
                // mirroring the UUT and reference digit rule for pressure rows.
                int digitsTmp = DecimalDigitsRound.GetDataDigits(AtmInfo.Resolution);

                //参考值比UUT多保留1位小数
                if (double.TryParse(RefAtmValueString, out d))
                    RefAtmValue = DecimalDigitsRound.RoundDouble(d, digitsTmp + 1);
                else
                    RefAtmValue = double.NaN;

                if (double.TryParse(UUTAtmValueString, out d))
                    UUTAtmValue = DecimalDigitsRound.RoundDouble(d, digitsTmp);
                else
                    UUTAtmValue = double.NaN;
            }
        }

        public override void DataToBindingStrings()
        {
            if (PressureData == null) return;
            // Each row formats its own values into display strings; summaries and atmospheric
            // values are not touched here.
            foreach (RoundTripDigitalPressureGaugeSetPointData spData in PressureData)
            {
                spData.DataToBindingStrings();
            }
        }

        /// <summary>
        /// The flag is set when any item is neither NotCalibration nor Pass, and in that case
        /// TestResult becomes UnPass. So InCalibration also leads to UnPass.
        /// </summary>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            bool isAllPass = false;

            for (int i = 0; i < TestItemStatusList.Count; i++)
            {
                if (TestItemStatusList[i] != CalibrationRecordTestItemStatus.NotCalibration && TestItemStatusList[i] != CalibrationRecordTestItemStatus.Pass)
                {
                    isAllPass = true;
                    break;
                }
            }

            TestResult = isAllPass ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
            return TestResult;
        }

        /// <summary>
        /// Returns the failure log stored by the last Calculate, or empty after Clear.
        /// </summary>
        public override string GetNoPassItem()
        {
            return NoPassContent;
        }

        /// <summary>
        /// Every row needs TestData pointing at this instance before it calculates or validates;
        /// this restores the link for all rows.
        /// </summary>
        public override void DataMapping()
        {
            if (PressureData != null)
            {
                foreach (RoundTripDigitalPressureGaugeSetPointData spData in PressureData)
                {
                    spData.TestData = this;
                }
            }
        }

        /// <summary>
        /// 得到单点的公差
        /// </summary>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            // The tolerance comes from the UUT info, using the row's setpoint and ascending
            // reference value.
            PressureGaugeInfo uut = this.UUTInfo as PressureGaugeInfo;
            RoundTripDigitalPressureGaugeSetPointData abcd = spData as RoundTripDigitalPressureGaugeSetPointData;

            return uut.GetTolerance(abcd.SetPoint, abcd.AscRefValue);
        }

        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
            RoundTripDigitalPressureGaugeSetPointData abcd = spData as RoundTripDigitalPressureGaugeSetPointData;
            // Resets a row to the uncalculated state: validity and pass become null and every
            // reading, error and tolerance becomes NaN.
            abcd.IsValidData = abcd.Passed = null;

            abcd.AscRefValue = abcd.DescRefValue = double.NaN;
            abcd.AscUUTValue = abcd.DescUUTValue = double.NaN;
            abcd.AscUUTOriginalValue = abcd.DescUUTOriginalValue = double.NaN;

            abcd.AscReadingError = abcd.DescReadingError = double.NaN;
            abcd.StabilityError = abcd.HysteresisError = abcd.ReadingError = double.NaN;

            abcd.ToleranceOfReading = abcd.ToleranceOfHysteresisError = abcd.ToleranceOfStabilityError = double.NaN;

            abcd.ToleranceOfReadingString = string.Empty;
        }

        #endregion

        /// <summary>
        /// Collects repeatability values for one setpoint. Each matching row contributes two
        /// values, ascending and descending, converted from the UUT range unit to the uncertainty
        /// unit, with UUT or reference digits depending on the data source.
        /// </summary>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            ObservableCollection<SingleGroupRepeatabiletyData> data = new ObservableCollection<SingleGroupRepeatabiletyData>();
            // Rows are matched by exact double equality between their point's setpoint and the
            // requested setpoint.
            List<RoundTripDigitalPressureGaugeSetPointData> uutData = PressureData.Where(t => t.CalibrationPoint.SetPoint == setpoint).ToList();

            Unit setpoint_Unit = Unit.GetUnit(uncertaintyUnit);

            PressureGaugeInfo uut = UUTInfo as PressureGaugeInfo;
            string unit = uut.Range.Unit.ToString();

            //对称模式下，次数为循环次数的两倍
            int numberOfTestCycle = Profile.Cycles;
            // The declared number of repetitions is doubled for symmetric profiles; the values
            // added below are not filtered by it.
            if (Profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric)
            {
                numberOfTestCycle *= 2;
            }
            SingleGroupRepeatabiletyData tempData = new SingleGroupRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, numberOfTestCycle, UUTDecimalDigits);
            tempData.Datas = new ObservableCollection<SetPointDataValue>();
            // Only FromData and FromRefData add values; any other data source type returns one
            // group with an empty value list.
            TypeAComponentDataSource dataSourceType = TypeAComponentDataSource.Parse(dataSourceTypeID);
            foreach (RoundTripDigitalPressureGaugeSetPointData t in uutData)
            {
                if (dataSourceType == TypeAComponentDataSource.FromData)
                {
                    tempData.Datas.Add(new SetPointDataValue() { DecimalDigits = UUTDecimalDigits, Value = Pressure.ConvertTo(new Pressure(t.AscUUTValue, unit), setpoint_Unit).P });
                    tempData.Datas.Add(new SetPointDataValue() { DecimalDigits = UUTDecimalDigits, Value = Pressure.ConvertTo(new Pressure(t.DescUUTValue, unit), setpoint_Unit).P });
                }
                else if (dataSourceType == TypeAComponentDataSource.FromRefData)
                {
                    tempData.Datas.Add(new SetPointDataValue() { DecimalDigits = ReferenceDecimalDigits, Value = Pressure.ConvertTo(new Pressure(t.AscRefValue, unit), setpoint_Unit).P });
                    tempData.Datas.Add(new SetPointDataValue() { DecimalDigits = ReferenceDecimalDigits, Value = Pressure.ConvertTo(new Pressure(t.DescRefValue, unit), setpoint_Unit).P });
                }
            }
            data.Add(tempData);
            return data;
        }

        public override string GetUncertaintyModelID(UncertaintyCalibrationItemType calibrationItemType, double setpoint)
        {
            // Returns the model ID of the first summary whatever the arguments are, or null when
            // there are no summaries.
            return this.PressureDataFinalResult?.FirstOrDefault()?.UncertaintyModelID;
        }

        public override void SetUncertainty(UncertaintyEvaluationRecord uRecord, UncertaintyCalibrationItemType calibrationItemType)
        {
            PressureRange range;

            //校准点数据源中设置点与Reading Error(结果)
            if (!PressureRange.TryParse(UUTInfo.UUTRangeStr, out range))
                return;

            // Returns early when the UUT range string does not parse, since its unit is needed for
            // the conversion.
            ObservableCollection<SetPointFinalResult> results = this.PressureDataFinalResult;
            SetPointUncertainty uncertainty = null;
            if (uRecord != null)
            {
                foreach (SetPointFinalResult item in results)
                {
                    // Evaluation entries are matched to summaries by exact setpoint equality;
                    // summaries without an entry keep their previous uncertainty.
                    SetPointEvaluationData setPointEvaluation = uRecord.EvaluationData.SetPointDatas.FirstOrDefault(p => p.SetPoint == item.CalibrationPoint.SetPoint);
                    if (setPointEvaluation == null) continue;

                    // The expanded uncertainty is converted from the evaluation's unit to the UUT
                    // range unit before being stored together with the inclusion factor.
                    Pressure up = new Pressure(setPointEvaluation.ExpandedUncertainty, setPointEvaluation.UncertaintyUnit);
                    item.Uncertainty = new SetPointUncertainty(Pressure.ConvertTo(up, range.Unit), setPointEvaluation.InclusionFactor, "");

                    item.UncertaintyModelID = setPointEvaluation.EvaluationModel.ID;
                }

                // The summary uncertainty with the largest Uncertainty.Value is copied to the UUT
                // info as its uncertainty strings.
                uncertainty = results.Where(p => p.Uncertainty != null)?.Select(p => p.Uncertainty)?.OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();
                if (uncertainty != null)
                {
                    this.UUTInfo.Uncertainty = uncertainty.UncertaintyString;
                    this.UUTInfo.EUncertainty = uncertainty.EUncertaintyString;
                }
            }
        }

        public override List<SetPointDataBase> GetUncertaintyResultPoints(UncertaintyCalibrationItemType calibrationItemType)
        {
            ObservableCollection<SetPointFinalResult> finalResults = this.PressureDataFinalResult;
            // The summaries themselves are the result points, so uncertainties written back
            // against them land in PressureDataFinalResult.
            return finalResults?.Select(t => (SetPointDataBase)t).ToList();
        }

        public override void SetUncertainty(Dictionary<SetPointDataBase, SetPointUncertainty> udics, UncertaintyCalibrationItemType calibrationItemType)
        {
            if (udics != null && udics.Keys.Count > 0)
            {
                foreach (SetPointDataBase key in udics.Keys)
                {
                    // Keys that are not per-point summaries are skipped.
                    SetPointFinalResult result = key as SetPointFinalResult;
                    if (result != null)
                    {
                        result.Uncertainty = udics[key];
                    }
                }

                // As in the other overload, the largest uncertainty among all summaries, not only
                // those updated here, becomes the UUT's uncertainty text.
                SetPointUncertainty uncertainty = this.PressureDataFinalResult?.Where(p => p.Uncertainty != null)?.Select(p => p.Uncertainty)?.OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();
                if (uncertainty != null)
                {
                    this.UUTInfo.Uncertainty = uncertainty.UncertaintyString;
                    this.UUTInfo.EUncertainty = uncertainty.EUncertaintyString;
                }
            }
        }

        public override Dictionary<TestItemType, List<HistoricalData>> GetHistoricalErrorData(CalibrationRecord record)
        {
            // Historical errors are taken from the per-point summaries.
            return GetHistoricalErrorDataInternal(record, PressureDataFinalResult);
        }

        protected override List<TestItemType> GetTestItemType()
        {
            // Reading and hysteresis error types are added to the base list only when
            // IsCalibration accepts their statuses; the atmospheric item is never added.
            List<TestItemType> testItemTypes = base.GetTestItemType();
            if (IsCalibration(this.TestItemOfReadingError)) testItemTypes.Add(TestItemType.ReadingError);
            if (IsCalibration(this.TestItemOfHysteresisError)) testItemTypes.Add(TestItemType.HysteresisError);
            return testItemTypes;
        }

        /// <summary>
        /// Finds a row for the summary to read its tolerance: the first row of its
        /// SetPointDataList, or else a PressureData row with the same cycle index, sequence number
        /// and setpoint.
        /// </summary>
        protected override Accuracy.ToleranceValue GetErrorToleranceByType(SetPointDataBase dataBase, TestItemType type)
        {
            Accuracy.ToleranceValue toleranceError = new Accuracy.ToleranceValue();
            DigitalPressureGaugeSetPointFinalResult finalResult = dataBase as DigitalPressureGaugeSetPointFinalResult;
            if (finalResult != null)
            {
                RoundTripDigitalPressureGaugeSetPointData setpointData = null;

                if (finalResult.SetPointDataList != null && finalResult.SetPointDataList.Count > 0)
                    setpointData = finalResult.SetPointDataList.FirstOrDefault();
                else
                {
                    RoundTripDigitalPressureGaugeSetPointData newSetpointData = PressureData.FirstOrDefault(a => a.CycleIndex == finalResult.CycleIndex && a.SequenceNumber == finalResult.SequenceNumber && a.SetPoint == finalResult.SetPoint);
                    if (newSetpointData != null)
                        setpointData = newSetpointData;
                }

                if (setpointData != null)
                {
                    double tolerance = setpointData.GetTolerance();
                    switch (type)
                    {
                        case TestItemType.ReadingError:
                            // Reading error is judged against a symmetric band from −tolerance to
                            // +tolerance.
                            toleranceError.SetSingleToleranceValue(-tolerance, tolerance, 15);
                            break;
                        case TestItemType.HysteresisError:
                            // Hysteresis is a magnitude, so its band runs from 0 to the tolerance.
                            toleranceError.SetSingleToleranceValue(0, tolerance, 15);
                            break;
                        default:
                            // Other test types are handled by the base implementation.
                            return base.GetErrorToleranceByType(dataBase, type);
                    }
                }
            }

            // When no summary or row is found, an empty ToleranceValue is returned.
            return toleranceError;
        }
    }
}
