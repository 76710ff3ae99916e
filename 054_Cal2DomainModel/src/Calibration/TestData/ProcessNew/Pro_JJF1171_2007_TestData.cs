/*
 * Holds one calibration record for a circuit detector, built from a Pro_CircuitDetectorInfo unit
 * and a Pro_CircuitDetectorCalibrationProfile. Construction runs Initialize, which clears results,
 * derives decimal digits from the unit resolution, builds one set-point object per profile point,
 * groups all channel data by cycle number for display and computes the reading tolerance.
 * Calculate recomputes the tolerance, collects failure messages for the five check items when
 * IsJJGMode is set, finds the largest reading error across every channel and judges it against the
 * tolerance, then derives TestResult from TestItemStatusList. InitialCalibrationItems creates the
 * check items, and the status lists and Calculate read them whenever IsJJGMode is true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using System.Text;
using System.Windows.Data;
using System.Xml.Serialization;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2Chart.Helper;
using Cal2.Core.Services;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using System.Windows.Documents;
using Cal2.DomainModel.Calibration.Profiles;
using TDAP;
using System.ComponentModel.Composition;
using Selbera.Drivers.DriverInstaller;
using Cal2.Dongles.Client.Interfaces;

namespace Cal2.DomainModel.Calibration.TestData.ProcessNew
{
    /// <summary>
    /// Serialised together with its set-point data; only the grouped view below is excluded from
    /// serialisation.
    /// </summary>
    [Serializable]
    public class Pro_JJF1171_2007_TestData : Pro_TestDataBase
    {
        #region 私有字段
        /// <summary>
        /// The five check-item results are used only in JJG mode and stay null until
        /// InitialCalibrationItems or a setter assigns them.
        /// </summary>
        private TestResultItemWithBool _TestItemOfAppearanceCheck;
        private TestResultItemWithBool _TestItemOfDisplayFunction;
        private TestResultItemWithBool _TestItemOfItinerantCycle;
        private TestResultItemWithValue _TestItemOfInsulationResistance;
        private TestResultItemWithBool _TestItemOfInsulationStrength;
        /// <summary>
        /// After deserialisation this view is null until InitilizeGroupedTestDataList builds it
        /// again from SetPointDatas.
        /// </summary>
        [NonSerialized]
        private ListCollectionView _GroupedTestDataList;
        /// <summary>
        /// One entry per profile point, rebuilt by InitilizeProfile; each entry's CycleIndex is its
        /// position in the profile's point list.
        /// </summary>
        private ObservableCollection<ProMultichannel_SetPointData_Base> _SetPointDatas;
        /// <summary>
        /// Display-only lists filled by InitilizeProfile: channel labels numbered from 1 and cycle
        /// numbers from 1 to the profile's cycle count.
        /// </summary>
        private ObservableCollection<string> _ChannelNames;
        private ObservableCollection<int> _Cycles;
        private bool _IsRoundTrip;
        /// <summary>
        /// Unlike the other properties, IsJJF1171 is written without SetPropertyValue, so changing
        /// it raises no change notification.
        /// </summary>
        private bool _IsJJF1171 = false;
        #endregion

        #region 公有属性
        /// <summary>
        /// 置外观检查
        /// </summary>
        public TestResultItemWithBool TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            set { this.SetPropertyValue(ref _TestItemOfAppearanceCheck, value, () => this.TestItemOfAppearanceCheck, true); }
        }

        /// <summary>
        /// 显示功能
        /// </summary>
        public TestResultItemWithBool TestItemOfDisplayFunction
        {
            get { return _TestItemOfDisplayFunction; }
            set { this.SetPropertyValue(ref _TestItemOfDisplayFunction, value, () => this.TestItemOfDisplayFunction, true); }
        }

        /// <summary>
        /// 巡回周期
        /// </summary>
        public TestResultItemWithBool TestItemOfItinerantCycle
        {
            get { return _TestItemOfItinerantCycle; }
            set { this.SetPropertyValue(ref _TestItemOfItinerantCycle, value, () => this.TestItemOfItinerantCycle, true); }
        }

        /// <summary>
        /// 绝缘电阻
        /// </summary>
        public TestResultItemWithValue TestItemOfInsulationResistance
        {
            get { return _TestItemOfInsulationResistance; }
            set { this.SetPropertyValue(ref _TestItemOfInsulationResistance, value, () => this.TestItemOfInsulationResistance, true); }
        }

        /// <summary>
        /// Pass rule handed to the insulation-resistance item as its judge: a reading of 20 or more
        /// passes, so 19.9 fails and 20 passes.
        /// </summary>
        private bool JudgeInsulationResistance(double value)
        {
            return value >= 20;
        }

        /// <summary>
        /// 绝缘强度
        /// </summary>
        public TestResultItemWithBool TestItemOfInsulationStrength
        {
            get { return _TestItemOfInsulationStrength; }
            set { this.SetPropertyValue(ref _TestItemOfInsulationStrength, value, () => this.TestItemOfInsulationStrength, true); }
        }

        /// <summary>
        /// IsPass reads this list. In JJG mode it holds six statuses, the five check items plus
        /// reading error; otherwise only reading error, so the record's result then rests on
        /// reading error alone. In JJG mode the five items must already exist.
        /// </summary>
        public override List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            get
            {
                if (this.IsJJGMode)
                {
                    return new List<CalibrationRecordTestItemStatus>()
                    {
                        this.TestItemOfAppearanceCheck.TestItemStatus,
                        TestItemOfDisplayFunction.TestItemStatus,
                        TestItemOfItinerantCycle.TestItemStatus,
                        TestItemOfInsulationResistance.TestItemStatus,
                        TestItemOfInsulationStrength.TestItemStatus,
                        this.TestItemOfReadingError,
                    };
                }
                else
                {
                    return new List<CalibrationRecordTestItemStatus>()
                    {
                        this.TestItemOfReadingError,
                    };
                }
            }
        }

        /// <summary>
        /// Same five check-item statuses as TestItemStatusList but without reading error; outside
        /// JJG mode the list is empty.
        /// </summary>
        public override List<CalibrationRecordTestItemStatus> VisualTestItemStatusList
        {
            get
            {
                if (this.IsJJGMode)
                {
                    return new List<CalibrationRecordTestItemStatus>()
                    {
                        this.TestItemOfAppearanceCheck.TestItemStatus,
                        TestItemOfDisplayFunction.TestItemStatus,
                        TestItemOfItinerantCycle.TestItemStatus,
                        TestItemOfInsulationResistance.TestItemStatus,
                        TestItemOfInsulationStrength.TestItemStatus,
                    };
                }
                else
                {
                    return new List<CalibrationRecordTestItemStatus>()
                    {
                    };
                }
            }
        }
        #endregion

        #region 包含项目的相关

        /// <summary>
        /// Forwards with isNew set to false.
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            this.InitialCalibrationItems(false, calItemsSetting);
        }

        /// <summary>
        /// 初始化检定项和检定项数据，仅在检定中初始化检定项，因为查看数据时，其他检定项数据也需显示
        /// </summary>
        /// <param name="calItemsSetting"></param>
        public void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // Outside JJG mode the five check items are never created or initialised. Calculate
            // and the status lists do not touch them in that mode, and ImportOtherItemTestData
            // copies nothing while they are missing.
            if (this.IsJJGMode == false)
                return;
            var configsettings = GetCurrentCalItemsSetting(calItemsSetting);

            // An item that already exists is kept, not replaced. Each item is then initialised
            // with the configuration entry whose Code matches its CalibrationItemCode, or with
            // null when no entry matches, since FirstOrDefault returns null for reference types.
            if (this.TestItemOfAppearanceCheck == null)
                this.TestItemOfAppearanceCheck = new TestResultItemWithBool("AppearanceCheck");
            TestItemOfAppearanceCheck.Initialize(configsettings.Where(t => t.Code == TestItemOfAppearanceCheck.CalibrationItemCode).FirstOrDefault());

            if (this.TestItemOfDisplayFunction == null)
                this.TestItemOfDisplayFunction = new TestResultItemWithBool("DisplayFunction");
            TestItemOfDisplayFunction.Initialize(configsettings.Where(t => t.Code == TestItemOfDisplayFunction.CalibrationItemCode).FirstOrDefault());

            if (this.TestItemOfItinerantCycle == null)
                this.TestItemOfItinerantCycle = new TestResultItemWithBool("ItinerantCycle");
            TestItemOfItinerantCycle.Initialize(configsettings.Where(t => t.Code == TestItemOfItinerantCycle.CalibrationItemCode).FirstOrDefault());

            // The resistance item carries its unit and JudgeInsulationResistance as the callback
            // that decides pass or fail from the entered value.
            if (this.TestItemOfInsulationResistance == null)
                this.TestItemOfInsulationResistance = new TestResultItemWithValue("InsulationResistance", "MΩ", 21, this.JudgeInsulationResistance);
            TestItemOfInsulationResistance.Initialize(configsettings.Where(t => t.Code == TestItemOfInsulationResistance.CalibrationItemCode).FirstOrDefault());

            if (this.TestItemOfInsulationStrength == null)
                this.TestItemOfInsulationStrength = new TestResultItemWithBool("InsulationStrength");
            TestItemOfInsulationStrength.Initialize(configsettings.Where(t => t.Code == TestItemOfInsulationStrength.CalibrationItemCode).FirstOrDefault());

            // Reading error goes back to InCalibration on every call in JJG mode, so IsPass
            // reports UnPass until Calculate judges the readings again.
            this.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            this.IsCheckReadingError = true;
        }

        public override void ImportOtherItemTestData(TestDataBase testdata)
        {
            if (testdata != null)
            {
                Pro_JJF1171_2007_TestData item = testdata as Pro_JJF1171_2007_TestData;
                // Only the appearance item is checked on both sides. The other four are
                // dereferenced without a check because InitialCalibrationItems creates all five
                // together.
                if (item != null && this.TestItemOfAppearanceCheck != null && item.TestItemOfAppearanceCheck != null)
                {
                    // Only pass flags, notes and the insulation-resistance value are copied. Both
                    // this object and the source must already have initialised check items,
                    // otherwise nothing is copied.
                    this.TestItemOfAppearanceCheck.IsPass = item.TestItemOfAppearanceCheck.IsPass;
                    this.TestItemOfAppearanceCheck.Note = item.TestItemOfAppearanceCheck.Note;
                    this.TestItemOfDisplayFunction.IsPass = item.TestItemOfDisplayFunction.IsPass;
                    this.TestItemOfDisplayFunction.Note = item.TestItemOfDisplayFunction.Note;
                    this.TestItemOfItinerantCycle.IsPass = item.TestItemOfItinerantCycle.IsPass;
                    this.TestItemOfItinerantCycle.Note = item.TestItemOfItinerantCycle.Note;
                    this.TestItemOfInsulationResistance.Value = item.TestItemOfInsulationResistance.Value;
                    this.TestItemOfInsulationResistance.Note = item.TestItemOfInsulationResistance.Note;
                    this.TestItemOfInsulationStrength.IsPass = item.TestItemOfInsulationStrength.IsPass;
                    this.TestItemOfInsulationStrength.Note = item.TestItemOfInsulationStrength.Note;
                }
            }
        }
        #endregion

        public ListCollectionView GroupedTestDataList
        {
            get { return _GroupedTestDataList; }
            set { this.SetPropertyValue(ref _GroupedTestDataList, value, () => this.GroupedTestDataList); }
        }

        public ObservableCollection<ProMultichannel_SetPointData_Base> SetPointDatas
        {
            get { return _SetPointDatas; }
            set { this.SetPropertyValue(ref _SetPointDatas, value, () => this.SetPointDatas); }
        }

        public ObservableCollection<string> ChannelNames
        {
            get { return _ChannelNames; }
            set { this.SetPropertyValue(ref _ChannelNames, value, () => this.ChannelNames); }
        }

        public ObservableCollection<int> Cycles
        {
            get { return _Cycles; }
            set { this.SetPropertyValue(ref _Cycles, value, () => this.Cycles); }
        }

        public bool IsRoundTrip
        {
            get { return _IsRoundTrip; }
            set { this.SetPropertyValue(ref _IsRoundTrip, value, () => this.IsRoundTrip); }
        }

        /// <summary>
        /// Plain flag with no effect inside this class.
        /// </summary>
        public bool IsJJF1171
        {
            get { return _IsJJF1171; }
            set { _IsJJF1171 = value; }
        }

        #region 构造函数
        /// <summary>
        /// Both constructors run Initialize; when UUTInfo is still null at that point, Initialize
        /// stops right after Clear and no set points are built.
        /// </summary>
        public Pro_JJF1171_2007_TestData()
            : base()
        {
            this.Initialize();
        }

        public Pro_JJF1171_2007_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
            this.Initialize();
        }
        #endregion

        #region 抽象方法
        /// <summary>
        /// Order matters: Clear runs first (it tolerates null SetPointDatas), InitilizeProfile must
        /// build SetPointDatas before the grouped view reads them, and the tolerance is computed
        /// last.
        /// </summary>
        public override void Initialize()
        {
            this.Clear();
            if (this.UUTInfo == null)
                return;

            // UUTInfo must be a Pro_CircuitDetectorInfo here; with any other type uut is null and
            // reading Resolution throws.
            var uut = this.UUTInfo as Pro_CircuitDetectorInfo;
            // The chained assignment gives reference and UUT values the same number of decimal
            // digits, derived from the unit's resolution.
            this.ReferenceDecimalDigits = UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uut.Resolution);

            this.InitilizeProfile(true);
            this.InitilizeGroupedTestDataList();

            // Any exception from the tolerance calculation is swallowed so construction still
            // completes; Calculate computes the tolerance again before judging.
            try { this.CalculateTolerance(); }
            catch { }
        }

        /// <summary>
        /// Forwards to every set point; a no-op before any set points exist.
        /// </summary>
        public override void AssignmentData()
        {
            if (this.SetPointDatas == null) return;
            foreach (var item in this.SetPointDatas)
            {
                item.AssignmentData();
            }
        }

        /// <summary>
        /// With any profile type other than Pro_CircuitDetectorCalibrationProfile, nothing changes:
        /// set points, channel names, cycles and IsRoundTrip all keep their previous values.
        /// </summary>
        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            if (this.Profile != null && this.Profile is Pro_CircuitDetectorCalibrationProfile)
            {
                this.TemperatureDigit = (this.Profile as Pro_CircuitDetectorCalibrationProfile).TemperatureDigit;
            }

            {
                if (this.Profile != null && this.Profile is Pro_CircuitDetectorCalibrationProfile)
                {
                    var profile = this.Profile as Pro_CircuitDetectorCalibrationProfile;

                    // Starting a new profile resets the overall result to InCalibration.
                    this.TestResult = CalibrationRecordTestItemStatus.InCalibration;

                    #region 各检定点数据初始化
                    // A fresh collection on every call, so earlier set points and any readings
                    // they held are dropped.
                    var datas = new ObservableCollection<ProMultichannel_SetPointData_Base>();
                    if (this.Profile != null && this.Profile.Points != null)
                    {
                        for (int i = 0; i < this.Profile.Points.Count; i++)
                        {
                            // Each point is given this record as its owner; CycleIndex is the
                            // point's index, so the third profile point gets 2.
                            var item = new Pro_CircuitDetector_SetPoitnData(this, this.Profile.Points[i]);
                            item.CycleIndex = i;
                            item.InitilizeProfile(isInitilizeRefValue);
                            datas.Add(item);
                        }
                        this.SetPointDatas = new ObservableCollection<ProMultichannel_SetPointData_Base>(datas);
                        SequencingService.SetCollectionSequence(this.SetPointDatas);
                    }
                    #endregion

                    // Both lists are replaced, not appended to. ChannelsCount 3 gives three labels
                    // numbered 1 to 3, and Cycles 2 gives [1, 2]; a count of zero or less leaves a
                    // list empty.
                    ChannelNames = new ObservableCollection<string>();
                    Cycles = new ObservableCollection<int>();
                    for (var i = 0; i < profile.ChannelsCount; i++)
                    {
                        ChannelNames.Add(string.Format("通道 {0}", i + 1));
                    }
                    for (var i = 0; i < profile.Cycles; i++)
                    {
                        Cycles.Add(i + 1);
                    }

                    this.IsRoundTrip = profile.IsRoundTrip;
                }
            }
        }

        /// <summary>
        /// Results are set to NaN so stale values are not taken for real ones. Set-point objects
        /// are kept with only their test data cleared, and the check items are left untouched.
        /// </summary>
        public override void Clear()
        {
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            this.NoPassContent = string.Empty;
            MaxReadingError = double.NaN;
            ToleranceOfReading = double.NaN;

            if (this.SetPointDatas != null)
            {
                foreach (var item in this.SetPointDatas)
                {
                    item.ClearTestData();
                }
            }
        }

        /// <summary>
        /// Fails on missing or empty set points. The loop does not stop at the first invalid point,
        /// so ValidData runs on every point, and one false result makes the whole record invalid.
        /// </summary>
        public override bool IsValidData()
        {
            if (this.SetPointDatas == null || this.SetPointDatas.Count == 0)
                return false;

            //遍历每个检定点
            var result = true;
            foreach (var sp in this.SetPointDatas)
            {
                if (sp.ValidData() == false)
                    result = false;
            }

            return result;
        }

        public override bool Calculate()
        {
            var NoPassContentStringBuilder = new StringBuilder();
            // Returns false when UUTInfo is not a circuit detector, leaving TestResult and
            // NoPassContent as they were.
            if (!this.CalculateTolerance())
            {
                return false;
            }

            // Check-item messages are appended before the reading-error message, which fixes their
            // order in NoPassContent.
            if (this.IsJJGMode)
            {
                if (this.TestItemOfAppearanceCheck.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
                {
                    NoPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED"));
                }
                if (this.TestItemOfDisplayFunction.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
                {
                    NoPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRONEW_DISPLAYFUNCTIONUNQUALIFIED"));
                }
                if (this.TestItemOfItinerantCycle.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
                {
                    NoPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRONEW_ITINERANTCYCLEUNQUALIFIED"));
                }

                if (this.TestItemOfInsulationResistance.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
                {
                    NoPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSOLUTEDRESUNQUALIFIED"));
                }

                if (this.TestItemOfInsulationStrength.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
                {
                    NoPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSULATIONSTRENGTHUNQUALIFIED"));
                }
            }
            // If the data is invalid, CalculateError returns early and TestItemOfReadingError
            // keeps its previous status, often InCalibration, which IsPass then counts as a
            // failure.
            this.CalculateError(NoPassContentStringBuilder);
            NoPassContent = NoPassContentStringBuilder.ToString();

            // The return value is true only when every status in TestItemStatusList is Pass or
            // NotCalibration.
            this.TestResult = this.IsPass();

            return this.TestResult == CalibrationRecordTestItemStatus.Pass;
        }

        /// <summary>
        /// Any InCalibration or UnPass entry gives UnPass. Example: after invalid data leaves
        /// reading error at InCalibration, the record is UnPass even when every check item passed.
        /// </summary>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            return TestItemStatusList.All(t => t == CalibrationRecordTestItemStatus.Pass || t == CalibrationRecordTestItemStatus.NotCalibration)
                                                                ? CalibrationRecordTestItemStatus.Pass
                                                                : CalibrationRecordTestItemStatus.UnPass;
        }

        public override string GetNoPassItem()
        {
            return this.NoPassContent;
        }

        /// <summary>
        /// Each set point's TestData is pointed back at this record before it maps its own data
        /// against it.
        /// </summary>
        public override void DataMapping()
        {
            if (this.SetPointDatas != null)
            {
                foreach (var sp in this.SetPointDatas)
                {
                    sp.TestData = this;
                    sp.DataMapping(this);
                }
            }
        }

        #endregion

        #region 数据处理

        /// <summary>
        /// 计算误差
        /// </summary>
        /// <returns></returns>
        public bool CalculateTolerance()
        {
            var uut = this.UUTInfo as Pro_CircuitDetectorInfo;
            if (uut == null) return false;

            if (uut.BaseErrorCalType == Pro_BaseErrorCalType.CalWithAccurate)
            {
                // Tolerance is the full-scale accuracy percentage of the input span. Example:
                // accuracy 0.5, URV 20, LRV 4 gives 0.5 × 16 × 0.01 = 0.08.
                this.ToleranceOfReading = Math.Abs(uut.FullScaleAccuracy * Math.Abs(uut.InputSignalURV - uut.InputSignalLRV) * 0.01);
            }
            else if (uut.BaseErrorCalType == Pro_BaseErrorCalType.CalWithFixedValue)
            {
                // With any other calculation type ToleranceOfReading keeps its value (NaN right
                // after Clear), yet the method still returns true.
                this.ToleranceOfReading = uut.FixedErrorValue;
            }
            return true;
        }

        /// <summary>
        /// 計算示值误差
        /// </summary>
        /// <returns></returns>
        public void CalculateError(StringBuilder NoPassContentStringBuilder)
        {
            if (!this.IsValidData())
                return;

            // The unit is used only for the input-signal unit shown in the failure message.
            var uut = this.UUTInfo as Pro_CircuitDetectorInfo;

            //判断精度是否符合标准
            var uutValues = new List<double>();

            // Each set point calculates first, which fills the ReadingError of its channel data
            // read below. Every set point must be a Pro_CircuitDetector_SetPoitnData, or the cast
            // gives null.
            foreach (var item in this.SetPointDatas)
            {
                ((item as Pro_CircuitDetector_SetPoitnData)).Calculate();
            }

            #region 判断误差是否符合标准
            // Errors from every channel of every set point go into one flat list. It is non-empty
            // whenever IsValidData passed, so Max and Min do not throw on an empty sequence.
            List<double> readErrorList = new List<double>();
            foreach (var item in this.SetPointDatas)
            {
                foreach (var item1 in item.ChannelDataList)
                {
                    readErrorList.Add((item1 as Pro_CircuitDetector_ChannelData).ReadingError);
                }
            }
            // Keeps the error with the largest magnitude and its sign. With max 0.03 and min -0.05
            // the result is -0.05; when the magnitudes tie, the positive maximum is kept.
            var maxValue = readErrorList.Max();
            var minValue = readErrorList.Min();
            if (Math.Abs(minValue) > Math.Abs(maxValue))
            {
                maxValue = minValue;
            }
            this.MaxReadingError = maxValue;
            this.MaxReadingErrorStr = DecimalDigitsRound.Round(MaxReadingError, this.UUTDecimalDigits);

            // Magnitudes are compared, so -0.05 passes a tolerance of 0.08. A NaN tolerance makes
            // the comparison false, so the readings fail.
            if (Math.Abs(this.MaxReadingError) <= Math.Abs(this.ToleranceOfReading))
            {
                this.TestItemOfReadingError = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                // The message shows the tolerance padded to UUTDecimalDigits, the rounded maximum
                // error and the input unit's display text.
                NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INDICATEDATAMAXERRORPOINT"), DecimalDigitsRound.TailComplementZeroToCertainDigits(ToleranceOfReading, UUTDecimalDigits), MaxReadingErrorStr, uut.InputSignalUnit.Display));
                this.TestItemOfReadingError = CalibrationRecordTestItemStatus.UnPass;
            }
            #endregion

            // Validity depends on whether rounding produced any text for the maximum error.
            if (!string.IsNullOrEmpty(this.MaxReadingErrorStr))
            {
                this.IsAllValueCalculatedValid = true;
            }
            else
            {
                this.IsAllValueCalculatedValid = false;
            }
        }
        #endregion

        #region 图表显示
        public static ObservableCollection<ChartPoint> GetChartPointList(Pro_JJF1171_2007_TestData testData)
        {
            return new ObservableCollection<ChartPoint>();
        }
        #endregion

        #region TestData数据初始化、默认值并计算误差
        /// <summary>
        /// Fills every reading with a default equal to its nominal point, so the record can be
        /// calculated without measured input.
        /// </summary>
        public override void PaddingTestData()
        {
            if (this.SetPointDatas == null)
                return;
            foreach (var item in this.SetPointDatas)
            {
                item.UUTRefValue = item.SetPoint;

                if (item.ChannelDataList != null)
                {
                    foreach (var channel in item.ChannelDataList)
                    {
                        if (channel.SetPointDataList != null)
                        {
                            foreach (var setPoint in channel.SetPointDataList)
                            {
                                // Assumes every per-cycle entry is a
                                // Pro_CircuitDetector_SingleCyclePointData; the as cast gives null
                                // for any other type.
                                var data = setPoint as Pro_CircuitDetector_SingleCyclePointData;
                                // Set point 12 gives ascending and descending reference values of
                                // 12, and both UUT values are then copied from the ascending
                                // reference, also 12.
                                data.AscRefValue = data.DescRefValue = data.SetPoint;

                                data.AscUUTValue = data.DescUUTValue = data.AscRefValue;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Flattens the channel data of all set points into one list and groups it by the
        /// CycleNumber property for display; it does nothing while there are no set points.
        /// </summary>
        public void InitilizeGroupedTestDataList()
        {
            if (this.SetPointDatas == null || this.SetPointDatas.Count == 0)
                return;

            var list = new ObservableCollection<Pro_CircuitDetector_ChannelData>();
            foreach (var item in this.SetPointDatas)
            {
                foreach (var item1 in item.ChannelDataList)
                {
                    // Channel data of any other type is skipped rather than cast.
                    if (item1 is Pro_CircuitDetector_ChannelData)
                        list.Add(item1 as Pro_CircuitDetector_ChannelData);
                }
            }
            this.GroupedTestDataList = TestDataBase.CreateGroupedTestDataList(list, "CycleNumber");
        }
        #endregion

        #region 检定中单个检定点计算误差
        /// <summary>
        /// Single-point calls made during calibration do no per-point work here: the tolerance is
        /// NaN, and validation and calculation report true for any set point. The record is judged
        /// as a whole in Calculate.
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

        #endregion
        #region 获得小数数位
        public int GetDecimalDigitsByLengthAndRange()
        {
            return 2;
        }
        #endregion
    }
}
