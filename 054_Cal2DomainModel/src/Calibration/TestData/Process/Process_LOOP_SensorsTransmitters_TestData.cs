/*
 * Holds the loop-calibration test data for a sensor or transmitter. It builds one set-point entry
 * per profile point, each with one reading per cycle, and turns the entered reading strings into
 * numbers. From the device's full-scale accuracy and span it derives one tolerance, then reduces
 * the per-set-point errors to a signed maximum reading error and a maximum hysteresis error. These
 * set the base-error and hysteresis statuses, and those two statuses give the overall result. The
 * expected order is Initialize (which needs UUTInfo and builds the points through
 * InitilizeProfile), then data entry, AssignmentData, and Calculate, which runs CalculateTolerance
 * before CalculateError. GetChartPointList turns the first-cycle errors into chart points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration;
using Newtonsoft.Json;
using Cal2.MetrologyBase;
using System.Collections.ObjectModel;
using System.Windows.Data;
using Cal2.Util;
using Cal2.Core.Services;
using Cal2Chart.Helper;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.SetPointData;
using System.Windows;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel;
using Cal2.Device.Base;
using Cal2.Metro;

namespace Cal2.DomainModel.Calibration.TestData.Process
{
    /// <summary>
    /// 传感器/变送器的LOOP校准测试数据类    
    /// </summary>
    [Serializable]
    public class Process_LOOP_SensorsTransmitters_TestData : TestDataBase
    {        
        #region Variables Definition
        /// <summary>
        /// The grouped view, the tab collection and the selected cycle are display state and are
        /// excluded from serialization, so they have to be rebuilt after loading. The set-point
        /// data below is serialized.
        /// </summary>
        [NonSerialized]
        private ObservableCollection<ProcessDataTabItem> _BindingProcessData;
        [NonSerialized]
        ListCollectionView _GroupedTestDataList;
        [NonSerialized]
        ProcessDataTabItem _SelectedCycleItem;
        /// <summary>
        /// One entry per profile point, in profile order, each holding one single-cycle entry per
        /// cycle. Most calculation and validation methods start from here and treat null or empty
        /// as having no data.
        /// </summary>
        ObservableCollection<LOOPSensorsTransmitters_SetPointData> _SourceProcessData;
        private double _MaxHysterisisError;
        private string _MaxHysterisisErrorStr;
        private double _MaxReadingError;
        private string _MaxReadingErrorStr;
        private string _ToleranceOfBaseStr;
        private double _ToleranceOfHysteresis;
        private string _ToleranceOfHysteresisStr;
        #endregion

        #region Properties
        /// <summary>
        /// Tab items for the screen; this class never fills this collection itself.
        /// </summary>
        public ObservableCollection<ProcessDataTabItem> BindingProcessData
        {
            get
            {
                return _BindingProcessData;
            }

            set
            {
                SetPropertyValue(ref this._BindingProcessData, value, () => BindingProcessData/*"BindingProcessData"*/);
            }
        }

        /// <summary>
        /// View over every single-cycle entry of every set point, grouped by CycleIndex;
        /// InitilizeProfile replaces it each time the points are rebuilt.
        /// </summary>
        public ListCollectionView GroupedTestDataList
        {
            get
            {
                return _GroupedTestDataList;
            }

            set
            {
                SetPropertyValue(ref this._GroupedTestDataList, value, () => GroupedTestDataList/*"GroupedTestDataList"*/);
            }
        }
        public ProcessDataTabItem SelectedCycleItem
        {
            get
            {
                return _SelectedCycleItem;
            }

            set
            {
                SetPropertyValue(ref this._SelectedCycleItem, value, () => SelectedCycleItem/*"SelectedCycleItem"*/);
            }
        }
        /// <summary>
        /// Replacing the whole collection does not re-link TestData on its entries; DataMapping
        /// does that.
        /// </summary>
        public ObservableCollection<LOOPSensorsTransmitters_SetPointData> SourceProcessData
        {
            get
            {
                return _SourceProcessData;
            }

            set
            {
                SetPropertyValue(ref this._SourceProcessData, value, () => SourceProcessData/*"SourceProcessData"*/);
            }
        }


        /// <summary>
        /// 最大回差值
        /// </summary>
        public double MaxHysterisisError
        {
            // Signed value, taken from whichever per-set-point maximum hysteresis error has the
            // larger magnitude; set by CalculateError.
            get { return _MaxHysterisisError; }
            set
            {
                SetPropertyValue(ref this._MaxHysterisisError, value, () => MaxHysterisisError/*"MaxHysterisisError"*/);
            }
        }

        /// <summary>
        /// 最大回差值
        /// </summary>
        public string MaxHysterisisErrorStr
        {
            get { return _MaxHysterisisErrorStr; }
            set
            {
                SetPropertyValue(ref this._MaxHysterisisErrorStr, value, () => MaxHysterisisErrorStr/*"MaxHysterisisErrorStr"*/);
            }
        }
        /// <summary>
        ///最大读数误差值
        /// </summary>
        public double MaxReadingError
        {
            // Signed value, so a large negative error is kept as negative; CalculateError picks it
            // by magnitude across set points.
            get { return _MaxReadingError; }
            set
            {
                SetPropertyValue(ref this._MaxReadingError, value, () => MaxReadingError/*"MaxReadingError"*/);
            }
        }

        /// <summary>
        /// 最大读数误差值
        /// </summary>
        public string MaxReadingErrorStr
        {
            get { return _MaxReadingErrorStr; }
            set
            {
                SetPropertyValue(ref this._MaxReadingErrorStr, value, () => MaxReadingErrorStr/*"MaxReadingErrorStr"*/);
            }
        }

        /// <summary>
        /// 基本误差公差
        /// </summary>
        public double ToleranceOfBase { get; set;}

        /// <summary>
        /// 基本误差公差
        /// </summary>
        public string ToleranceOfBaseStr
        {
            // Display form with a leading ± and the transmitter unit, for example "±0.08mA" style
            // text built by CalculateTolerance.
            get { return _ToleranceOfBaseStr; }
            set
            {
                SetPropertyValue(ref this._ToleranceOfBaseStr, value, () => ToleranceOfBaseStr/*"ToleranceOfBaseStr"*/);
            }
        }

        /// <summary>
        /// Builds a new list on each read, holding the base-error status and then the hysteresis
        /// status; IsPass and GetIsDataCalcPass both judge the result from this pair only.
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            get
            {
                return new List<CalibrationRecordTestItemStatus>()
                {
                   TestItemOfBaseError,TestItemOfHysteresisError
                };
            }
        }

        /// <summary>
        ///  回差的测试项目状态
        /// </summary>
        CalibrationRecordTestItemStatus _TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
        /// <summary>
        /// Starts as NotCalibration, so hysteresis is skipped until InitialCalibrationItems finds a
        /// "HysteresisError" item set to be calibrated.
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfHysteresisError
        {
            get { return _TestItemOfHysteresisError; }
            set
            {
                SetPropertyValue(ref this._TestItemOfHysteresisError, value, () => TestItemOfHysteresisError/*"TestItemOfHysteresisError"*/, true);
            }
        }

        /// <summary>
        /// 基本误差的测试项目状态
        /// </summary>
        CalibrationRecordTestItemStatus _TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;
        /// <summary>
        /// Starts as InCalibration; InitialCalibrationItems resets it to InCalibration and
        /// CalculateError always overwrites it with Pass or UnPass.
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfBaseError
        {
            get { return _TestItemOfBaseError; }
            set
            {
                if (SetPropertyValue(ref this._TestItemOfBaseError, value, () => TestItemOfBaseError/*"TestItemOfBaseError"*/, true))
                {
                    if (this._TestItemOfBaseError == CalibrationRecordTestItemStatus.NotCalibration)
                    {
                    }
                }
            }
        }                

        /// <summary>
        /// 回差的测试项目状态是否通过
        /// </summary>
        bool _HysteresisErrorTestItemPass = true;
        /// <summary>
        /// Kept in step with TestItemOfHysteresisError by CalculateError, but only when hysteresis
        /// is actually judged; when hysteresis is NotCalibration it keeps its last value.
        /// </summary>
        public bool HysteresisErrorTestItemPass
        {
            get { return _HysteresisErrorTestItemPass; }
            set
            {
                SetPropertyValue(ref this._HysteresisErrorTestItemPass, value, () => this.HysteresisErrorTestItemPass);
            }
        }

        /// <summary>
        /// 回差公差
        /// </summary>
        public double ToleranceOfHysteresis
        {
            get { return _ToleranceOfHysteresis; }
            set
            {

                // The string form is refreshed on every assignment: NaN shows as empty text, and
                // any other value is padded with trailing zeros to UUTDecimalDigits.
                SetPropertyValue(ref this._ToleranceOfHysteresis, value, () => ToleranceOfHysteresis/*"ToleranceOfHysteresis"*/);
                if (double.IsNaN(value))
                    ToleranceOfHysteresisStr = "";
                else
                    ToleranceOfHysteresisStr = string.Format(@"{0}", DecimalDigitsRound.TailComplementZeroToCertainDigits(value, UUTDecimalDigits));
            }
        }
         
        /// <summary>
        /// 回差公差
        /// </summary>
        public string ToleranceOfHysteresisStr 
        {
            get { return _ToleranceOfHysteresisStr; } 
            set
            {
                SetPropertyValue(ref this._ToleranceOfHysteresisStr, value, () => ToleranceOfHysteresisStr/*"ToleranceOfHysteresisStr"*/);
            }
        }

        bool _IsAllValueCalculatedValid = false;
        /// <summary>
        /// Set by CalculateError to true only when both the rounded maximum reading error and the
        /// rounded maximum hysteresis error produced non-empty text.
        /// </summary>
        public bool IsAllValueCalculatedValid
        {
            get
            {
                return _IsAllValueCalculatedValid;
            }
            set
            {
                SetPropertyValue(ref this._IsAllValueCalculatedValid, value, () => IsAllValueCalculatedValid/*"IsAllValueCalculatedValid"*/);
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Initialize returns at once if UUTInfo is still null at this point, so an instance built
        /// this way has no set points until Initialize runs again.
        /// </summary>
        public Process_LOOP_SensorsTransmitters_TestData()
            : base()
        {
            this.Initialize();
        }

        /// <summary>
        /// The base constructor receives the device, profile and accuracy first, so Initialize can
        /// read the resolution and build set points from the profile.
        /// </summary>
        public Process_LOOP_SensorsTransmitters_TestData(UUTBaseInfo uutInfo,
            Profiles.CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
            this.Initialize();
            LOOPSensorsTransmittersGaugeInfo process = uutInfo as LOOPSensorsTransmittersGaugeInfo;
        }
        #endregion

        /// <summary>
        /// Turns the entered strings of every cycle entry into numbers, rounds the strings for
        /// display and derives error percentages. The numbers are reset to NaN first, so a blank or
        /// unparseable string leaves NaN rather than a stale earlier value. Each value is parsed
        /// before its string is rounded, so the number keeps the full entered precision while the
        /// text shows reference digits (UUT digits plus one) or UUT digits.
        /// </summary>
        public override void AssignmentData()
        {
            if (this.SourceProcessData == null)
                return;

            foreach (var item in this.SourceProcessData)
            {
                foreach (LOOPSensorsTransmitters_SingleCyclePointData singleCycleData in item.SetPointDataList)
                {
                    singleCycleData.AscRefValue = singleCycleData.DescRefValue = singleCycleData.AscUUTValue = singleCycleData.DescUUTValue = double.NaN;
                    double dValue = double.NaN;
                    if (double.TryParse(singleCycleData.AscRefValueStr, out dValue))
                    {
                        singleCycleData.AscRefValueStr = DecimalDigitsRound.Round(singleCycleData.AscRefValueStr, ReferenceDecimalDigits);
                        singleCycleData.AscRefValue = dValue;
                    }
                    if (double.TryParse(singleCycleData.DescRefValueStr, out dValue))
                    {
                        singleCycleData.DescRefValueStr = DecimalDigitsRound.Round(singleCycleData.DescRefValueStr, ReferenceDecimalDigits);
                        singleCycleData.DescRefValue = dValue;
                    }
                    if (double.TryParse(singleCycleData.AscUUTValueStr, out dValue))
                    {
                        singleCycleData.AscUUTValueStr = DecimalDigitsRound.Round(singleCycleData.AscUUTValueStr, UUTDecimalDigits);
                        singleCycleData.AscUUTValue = dValue;
                    }
                    if (double.TryParse(singleCycleData.DescUUTValueStr, out dValue))
                    {
                        singleCycleData.DescUUTValueStr = DecimalDigitsRound.Round(singleCycleData.DescUUTValueStr, UUTDecimalDigits);
                        singleCycleData.DescUUTValue = dValue;
                    }
                    // Error values already on the entry are only reformatted to UUT digits here;
                    // NaN errors leave their strings as they were.
                    if (!double.IsNaN(singleCycleData.HysterisisError))
                    {
                        singleCycleData.HysterisisErrorStr = DecimalDigitsRound.Round(singleCycleData.HysterisisError,UUTDecimalDigits);
                    }
                    if (!double.IsNaN(singleCycleData.AscReadingError))
                    {
                        singleCycleData.AscReadingErrorStr = DecimalDigitsRound.Round(singleCycleData.AscReadingError,UUTDecimalDigits);
                    }
                    if (!double.IsNaN(singleCycleData.DescReadingError))
                    {
                        singleCycleData.DescReadingErrorStr = DecimalDigitsRound.Round(singleCycleData.DescReadingError,UUTDecimalDigits);
                    }
                    // The divisor is the transmitter span, for example |20 − 4| = 16; it assumes
                    // UUTInfo is LOOP transmitter info.
                    double denominatorValue = Math.Abs((this.UUTInfo as LOOPSensorsTransmittersGaugeInfo).TransMitterUpValue - (this.UUTInfo as LOOPSensorsTransmittersGaugeInfo).TransMitterDownValue);
                    if (!double.IsNaN(singleCycleData.AscReadingError))
                    {
                        // Reading error as a percentage of span, for example 0.04 / 16 × 100 =
                        // 0.25.
                        singleCycleData.AscReadingErrorPercent = (singleCycleData.AscReadingError / denominatorValue) * 100;
                    }
                    if (!double.IsNaN(singleCycleData.DescReadingError))
                    {
                        singleCycleData.DescReadingErrorPencent = (singleCycleData.DescReadingError / denominatorValue) * 100;
                    }
                }
            }
        }

        #region public method
        /// <summary>
        /// Without UUTInfo nothing is built. Clear runs before the points are rebuilt, and the
        /// digit counts are set before InitilizeProfile so that reference strings get rounded with
        /// them.
        /// </summary>
        public override void Initialize()
        {
            if (this.UUTInfo == null) return;
            this.Clear();
            LOOPSensorsTransmittersGaugeInfo info = this.UUTInfo as LOOPSensorsTransmittersGaugeInfo;           
            this.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(info.Resolution);
            // Reference readings carry one more decimal than the device, for example 4 when
            // GetDataDigits gives 3 for the resolution.
            this.ReferenceDecimalDigits = this.UUTDecimalDigits + 1;
            InitilizeProfile();
        }

        /// <summary>
        /// 根据校准方案初始化测试点和循环数据
        /// </summary>
        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            // Rebuilds every set point from the profile and resets the result. For each point it
            // creates Profile.Cycles single-cycle entries with 1-based CycleIndex and
            // SequenceNumber, presets both reference values and their strings to the set point,
            // and also adds each entry to a flat list. For example, 5 points and 3 cycles give 15
            // entries grouped into 3 cycles. With no profile or no points, the set-point
            // collection and the grouped view are both empty.
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            SourceProcessData = new ObservableCollection<LOOPSensorsTransmitters_SetPointData>();
            ObservableCollection<LOOPSensorsTransmitters_SingleCyclePointData> cycleDataList = new ObservableCollection<LOOPSensorsTransmitters_SingleCyclePointData>();
            if (Profile != null && Profile.Points != null)
            {
                for (int i = 0; i < Profile.Points.Count; i++)
                {
                    LOOPSensorsTransmitters_SetPointData setPointData = new LOOPSensorsTransmitters_SetPointData(this);
                    for (int j = 0; j < Profile.Cycles; j++)
                    {
                        LOOPSensorsTransmitters_SingleCyclePointData singleCycleData = new LOOPSensorsTransmitters_SingleCyclePointData();
                        singleCycleData.TestData = this;
                        singleCycleData.CycleIndex = j + 1;
                        singleCycleData.SequenceNumber = i + 1;
                        singleCycleData.SetPoint = singleCycleData.AscRefValue = singleCycleData.DescRefValue = Profile.Points[i].SetPoint;
                        singleCycleData.AscRefValueStr = singleCycleData.DescRefValueStr = DecimalDigitsRound.Round(Profile.Points[i].SetPoint, ReferenceDecimalDigits);
                        singleCycleData.CalibrationPoint = Profile.Points[i];
                        setPointData.SetPointDataList.Add(singleCycleData);
                        cycleDataList.Add(singleCycleData);
                    }
                    setPointData.SetPoint = Profile.Points[i].SetPoint;
                    setPointData.CalibrationPoint = Profile.Points[i];
                    SourceProcessData.Add(setPointData);
                }
                // Runs only after all set points exist, so the profile rounding and the sequence
                // numbering each see the whole collection at once.
                Profile.RoundSetPoint(SourceProcessData.Select(t => t.CalibrationPoint));
                SequencingService.SetCollectionSequence(SourceProcessData);
            }
            GroupedTestDataList = CreateGroupedTestDataList(cycleDataList, "CycleIndex");
        }
        #endregion

        #region  Override BaseDataBase

        /// <summary>
        /// Always treats the configuration as applying to existing data (isNew false), so finished
        /// hysteresis results survive.
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<Cal2.DomainModel.TestConfiguration.CalibrationItem> calItemsSetting)
        {
            this.InitialCalibrationItems(false, calItemsSetting);
        }

        /// <summary>
        /// Keeps the set points and their structure and clears only their measured data through
        /// ClearTestData, along with the result and the failure text.
        /// </summary>
        public override void Clear()
        {
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            if (this.SourceProcessData != null)
                foreach (LOOPSensorsTransmitters_SetPointData item in this.SourceProcessData)
                    item.ClearTestData();
        }


        public override bool IsValidData()
        {
            if (!IsValidSensorData())
                return false;
            return true;
        }

        /// <summary>
        /// Returns false without touching NoPassContent or TestResult when the tolerance cannot be
        /// computed, which happens when UUTInfo is not LOOP transmitter info. Errors are evaluated
        /// only if at least one of the two items is to be calibrated. Otherwise the result comes
        /// from the current statuses, and NotCalibration counts as passing.
        /// </summary>
        public override bool Calculate()
        {
            StringBuilder noPassContentStringBuilder = new StringBuilder();
            if (CalculateTolerance())
            {
                if (TestItemOfBaseError != CalibrationRecordTestItemStatus.NotCalibration || TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                    CalculateError(noPassContentStringBuilder);
            }
            else
                return false;

            NoPassContent = noPassContentStringBuilder.ToString();
            
            TestResult = IsPass();
            return TestResult == CalibrationRecordTestItemStatus.Pass;
        }

        /// <summary>
        /// Pass only when every status is Pass or NotCalibration; any InCalibration or UnPass gives
        /// UnPass, so unfinished data never counts as passing.
        /// </summary>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            return TestItemStatusList.All(b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration) ?
                       CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
        }

        public override string GetNoPassItem()
        {
            return NoPassContent;
        }

        /// <summary>
        /// Re-links every set point and cycle entry to this instance. It is needed whenever the
        /// collection was filled without going through InitilizeProfile, for example after
        /// deserialization.
        /// </summary>
        public override void DataMapping()
        {
            if (this.SourceProcessData != null)
            {
                foreach (LOOPSensorsTransmitters_SetPointData spData in SourceProcessData)
                {
                    spData.TestData = this;
                    foreach (LOOPSensorsTransmitters_SingleCyclePointData singleData in spData.SetPointDataList)
                    {
                        singleData.TestData = this;
                    }
                }
            }
        }

        /// <summary>
        /// This class has no per-set-point tolerance or single-point calculation; all set points
        /// are evaluated together in CalculateError, so these overrides return neutral values.
        /// </summary>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            return double.NaN;
        }

        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
        }

        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            return true;
        }

        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            return true;
        }

        /// <summary>
        /// Looser than IsPass, because InCalibration is also accepted, so this is false only when
        /// an item is UnPass or has a status outside these three.
        /// </summary>
        public override bool GetIsDataCalcPass()
        {
            bool result = TestItemStatusList.All(
                    b => (b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration)
                    || b == CalibrationRecordTestItemStatus.InCalibration);

            return result;
        }
        #endregion

        #region 替换数据集中部分重复的数据
        /// <summary>
        /// Fills readings from reference data. Cycle 1's ascending and descending UUT strings both
        /// take the cycle-1 ascending reference EMF string rounded to UUT digits. Cycles 2 and 3
        /// then copy cycle 1's non-empty UUT strings. Cycle 1 is filled first because the later
        /// copies read from it. Only strings change here, so AssignmentData must run afterwards to
        /// update the numbers.
        /// </summary>
        public void PaddingTestData()
        {
            if (this.SourceProcessData == null)
                return;

            foreach (var item in this.SourceProcessData)
            {
                //以第1次循环的值作为基准值
                LOOPSensorsTransmitters_SetPointData dataObj1 = item;

                //以上行的参考值作为基准值
                if (dataObj1.DataCycle1 != null)
                {
                    LOOPSensorsTransmitters_SingleCyclePointData singleData0 = dataObj1.DataCycle1;
                    if (!string.IsNullOrEmpty(singleData0.AscRefEMFValueStr))
                        singleData0.AscUUTValueStr = singleData0.DescUUTValueStr = DecimalDigitsRound.Round(singleData0.AscRefEMFValueStr, UUTDecimalDigits);
                }


                if (dataObj1.DataCycle2 != null)
                {
                    LOOPSensorsTransmitters_SingleCyclePointData singleData1 = dataObj1.DataCycle1;
                    LOOPSensorsTransmitters_SingleCyclePointData singleData2 = dataObj1.DataCycle2;
                    if (!string.IsNullOrEmpty(singleData1.AscUUTValueStr))
                        singleData2.AscUUTValueStr = singleData1.AscUUTValueStr;
                    if (!string.IsNullOrEmpty(singleData1.DescUUTValueStr))
                        singleData2.DescUUTValueStr = singleData1.DescUUTValueStr;
                }

                if (dataObj1.DataCycle3 != null)
                {
                    LOOPSensorsTransmitters_SingleCyclePointData singleData1 = dataObj1.DataCycle1;
                    LOOPSensorsTransmitters_SingleCyclePointData singleData2 = dataObj1.DataCycle3;
                    if (!string.IsNullOrEmpty(singleData1.AscUUTValueStr))
                        singleData2.AscUUTValueStr = singleData1.AscUUTValueStr;
                    if (!string.IsNullOrEmpty(singleData1.DescUUTValueStr))
                        singleData2.DescUUTValueStr = singleData1.DescUUTValueStr;
                }

            }
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// Returns a fixed 2 whatever the length or range.
        /// </summary>
        public int GetDecimalDigitsByLengthAndRange()
        {
            return 2;
        }

       

        /// <summary>
        /// 计算基本误差和回差公差
        /// </summary>
        /// <returns></returns>
        public bool CalculateTolerance()
        {
            // The tolerance is |accuracy% × span / 100|, for example 0.5 × |20 − 4| / 100 = 0.08
            // in the transmitter unit.
            LOOPSensorsTransmittersGaugeInfo transmitterInfo = this.UUTInfo as LOOPSensorsTransmittersGaugeInfo;
            if (transmitterInfo == null)
                return false;
            this.ToleranceOfBase = Math.Abs
               (transmitterInfo.FullScaleAccuracy *
                Math.Abs(transmitterInfo.TransMitterUpValue - transmitterInfo.TransMitterDownValue) / 100);
            ToleranceOfBaseStr = string.Format(@"±{0}{1}", DecimalDigitsRound.Round(ToleranceOfBase, UUTDecimalDigits),transmitterInfo.TransMitterUnit.Name);
            
            // Hysteresis uses the same tolerance as the base error. Its string is written again
            // just after, because the property setter has already stored a padded form without the
            // unit.
            this.ToleranceOfHysteresis = this.ToleranceOfBase;
            ToleranceOfHysteresisStr = string.Format(@"{0}{1}", DecimalDigitsRound.Round(ToleranceOfBase, UUTDecimalDigits),transmitterInfo.TransMitterUnit.Name);
            return true;
        }

        /// <summary>
        /// 计算误差
        ///  计算读数误差是否通过
        ///  计算回差是否通过
        /// </summary>
        public void CalculateError(StringBuilder NoPassContentStringBuilder)
        {
            #region new

            // 计算读数误差 Step 1:计算单点误差 Step 2:找出最大误差，确定是否通过
            if (!IsValidSensorData())
            {
                if (TestItemOfBaseError == CalibrationRecordTestItemStatus.Pass)
                    TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;
                if (TestItemOfHysteresisError == CalibrationRecordTestItemStatus.Pass)
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                return;
            }
            LOOPSensorsTransmittersGaugeInfo loopInfo = this.UUTInfo as LOOPSensorsTransmittersGaugeInfo;
            List<double> absReadingError = new List<double>();
            // Order per set point matters: Calculate produces the cycle errors that the following
            // maximum and pass methods read.
            foreach (LOOPSensorsTransmitters_SetPointData singleSP in SourceProcessData)
            {
                singleSP.Calculate();
                singleSP.GetThisSetPintMaxValueError(UUTDecimalDigits);
                singleSP.GetThisPointMaxValueErrorPercent();
                singleSP.GetThisSetPointMaxHysteresisError(UUTDecimalDigits);

                // Both pass checks receive ToleranceOfBase, which CalculateTolerance makes equal
                // to ToleranceOfHysteresis.
                singleSP.GetThisSetPointIsPassed(ToleranceOfBase);
                singleSP.GetThisSetPointHysteresisIsPassed(ToleranceOfBase);
            }
            // SourceProcessData is known to be non-empty here, because IsValidSensorData returned
            // false for an empty collection, so Max and Min do not throw on empty input.
            double maxValue = SourceProcessData.Max(t => t.ThisSetPointMaxValueEoor);
            double minValue = SourceProcessData.Min(t => t.ThisSetPointMaxValueEoor);
            // The signed extreme with the larger magnitude wins, for example max 0.03 and min
            // −0.05 give −0.05; on equal magnitudes the minimum is kept.
            if (Math.Abs(maxValue) > Math.Abs(minValue)) MaxReadingError = maxValue;
            else MaxReadingError = minValue;
            MaxReadingErrorStr = DecimalDigitsRound.Round(MaxReadingError, UUTDecimalDigits);


            maxValue = SourceProcessData.Max(t => t.ThisSetPointMaxHysteresisError);
            minValue = SourceProcessData.Min(t => t.ThisSetPointMaxHysteresisError);
            if (Math.Abs(maxValue) > Math.Abs(minValue)) MaxHysterisisError = maxValue;
            else MaxHysterisisError = minValue;
            MaxHysterisisErrorStr = DecimalDigitsRound.Round(MaxHysterisisError, UUTDecimalDigits);

            if (!string.IsNullOrEmpty(MaxReadingErrorStr) && !string.IsNullOrEmpty(MaxHysterisisErrorStr))
            {
                IsAllValueCalculatedValid = true;
            }
            else
            {
                IsAllValueCalculatedValid = false;
            }
            #endregion

            // The base error is always judged here, even if its status was NotCalibration, and the
            // result is Pass or UnPass.
            if (Math.Abs(MaxReadingError) > Math.Abs(ToleranceOfBase))
            {
                TestItemOfBaseError = CalibrationRecordTestItemStatus.UnPass;
            }
            else
            {
                TestItemOfBaseError = CalibrationRecordTestItemStatus.Pass;
            }
            // Hysteresis stays NotCalibration when it was not selected, and its pass flag is then
            // left unchanged.
            if (TestItemOfHysteresisError == CalibrationRecordTestItemStatus.NotCalibration)
                return;
            if (Math.Abs(MaxHysterisisError) > ToleranceOfHysteresis)
            {
                TestItemOfHysteresisError = CalibrationRecordTestItemStatus.UnPass;
                 
                HysteresisErrorTestItemPass = false;
            }
            else
            {
                TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                HysteresisErrorTestItemPass = true;
            }
        }
        #endregion

        #region  物理传感器公有方法
        /// <summary>
        /// False for a null or empty collection, or as soon as a set point has no cycle entries.
        /// Otherwise every cycle entry's ValidData is still called even after one fails, and the
        /// result is false if any of them failed.
        /// </summary>
        public bool IsValidSensorData()
        {
            if (this.SourceProcessData == null || this.SourceProcessData.Count == 0)
                return false;
            bool resultFinal = true;
            foreach (var spItem in this.SourceProcessData)
            {
                if (spItem.SetPointDataList == null || spItem.SetPointDataList.Count == 0)
                {
                    return false;
                }
                foreach (var dat in spItem.SetPointDataList)
                {
                    if (!dat.ValidData())
                    {
                        resultFinal = false;
                    }
                }
            }
            return resultFinal;
        }

        /// <summary>
        /// 初始化TestItems
        /// </summary>
        /// <param name="isNew"></param>
        /// <param name="calItemsSetting"></param>
        public void InitialCalibrationItems(bool isNew, ObservableCollection<Cal2.DomainModel.TestConfiguration.CalibrationItem> calItemsSetting)
        {
            // 初始化误差项目
            CalibrationRecordTestItemStatus sensorCalibrationResult = CalibrationRecordTestItemStatus.Unknown;
            CalibrationItem calibrationItem = null;
            PressureSensorInfo sensor = this.UUTInfo as PressureSensorInfo;
            TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;
            calibrationItem = calItemsSetting.Where(t => t.Code == "HysteresisError").FirstOrDefault();
            if (calibrationItem != null)
            {
                {
                    // When the item is to be calibrated, a finished Pass or UnPass is kept unless
                    // this is new data; in every other case the status is set to InCalibration.
                    if (calibrationItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                    {
                        if (isNew || (this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass && this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass))
                            this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                    }
                    else
                    {
                        // Any other configured status, such as not calibrated, is copied directly
                        // from the selected status ID.
                        this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Parse(calibrationItem.SelectedStatus.StatusID);
                    }
                }
            }
        }

        #endregion   
        /// <summary>
        /// 获取绘图数据
        /// </summary>
        /// <param name="testData"></param>
        /// <returns></returns>
        public static ObservableCollection<ChartPoint> GetChartPointList(Process_LOOP_SensorsTransmitters_TestData testData)
        {
            // Returns an empty collection for null or empty data. Points come only from cycle 1 of
            // each set point, and entries whose error is NaN are skipped.
            ObservableCollection<ChartPoint> chartPointList = new ObservableCollection<ChartPoint>();
            if (testData != null && testData.SourceProcessData != null && testData.SourceProcessData.Count > 0)
            {
                // Ascending errors are added in set-point order and marked Up.
                for (int i = 0; i < testData.SourceProcessData.Count; i++)
                {
                    if (testData.SourceProcessData[i].SetPointDataList != null && testData.SourceProcessData[i].SetPointDataList.Count > 0)
                    {
                        LOOPSensorsTransmitters_SingleCyclePointData APointData = testData.SourceProcessData[i].DataCycle1;
                        if (APointData != null)
                        {
                            if (!double.IsNaN(APointData.AscReadingError))
                            {
                                ChartPoint chartPoint = new ChartPoint();
                                chartPoint.SetPoint = APointData.SetPoint;
                                chartPoint.Error = APointData.AscReadingError;
                                chartPoint.ErrorPercent = APointData.AscReadingErrorPercent; 
                                chartPoint.Tolerance = testData.ToleranceOfBase;
                                chartPoint.DecimalDigits = testData.UUTDecimalDigits;
                                chartPoint.Stroke = Stroke.Up;
                                chartPointList.Add(chartPoint);
                            }
                        }
                    }
                }
                // Descending errors are then added in reverse set-point order and marked Down, so
                // the points run up the range and back down.
                for (int i = testData.SourceProcessData.Count - 1; i > -1; i--)
                {
                    if (testData.SourceProcessData[i].SetPointDataList != null && testData.SourceProcessData[i].SetPointDataList.Count > 0)
                    {
                        LOOPSensorsTransmitters_SingleCyclePointData BPointData = testData.SourceProcessData[i].DataCycle1;
                        if (BPointData != null)
                        {
                            if (!double.IsNaN(BPointData.DescReadingError))
                            {
                                ChartPoint chartPoint = new ChartPoint();
                                chartPoint.SetPoint = BPointData.SetPoint;
                                chartPoint.Error = BPointData.DescReadingError;
                                chartPoint.ErrorPercent = BPointData.DescReadingErrorPencent;
                                 
                                chartPoint.Tolerance = testData.ToleranceOfBase;
                                chartPoint.DecimalDigits = testData.UUTDecimalDigits;
                                chartPoint.Stroke = Stroke.Down;
                                chartPointList.Add(chartPoint);
                            }
                        }
                    }
                }
            }
            return chartPointList;
        }
    }
}
