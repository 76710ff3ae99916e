/*
 * Holds the readings of a dial pressure gauge calibration and turns them into pass/fail results
 * and summary maxima. Initialize builds one DialPressureGaugeSetPointData per test program point
 * per cycle. It stores them flat, cycle by cycle, in SourcePressureData, while each cycle's tab in
 * BindingPressureData holds the same objects and GroupedTestDataList is a view of the flat list
 * grouped by cycle. After readings are entered as strings, AssignmentData parses them into
 * numbers. Calculate then rounds the set points, calculates each point, and fills the maximum
 * reading error, tapping change and hysteresis together with their percent-of-span values, each
 * paired with a formatted string for display. The Convert methods regroup the flat list per cycle
 * into paired (round-trip) or single (one-way) records, and they rely on every cycle holding the
 * same number of points in order.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.Linq;
using Cal2.Util;
using Cal2.Core.Services;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.CalibrationPoint;

namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// 指针式压力表量测数据类
    /// </summary>
    [Serializable]
    public class DialPressureGauge_TestData : TestDataBase
    {
        #region - Properties -

        /// <summary>
        /// 各循环间同一点校准项1的测试状态
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfReadingError
        {
            set { SetPropertyValue(ref _TestItemOfReadingError, value, () => TestItemOfReadingError); }
            get { return _TestItemOfReadingError; }
        }
        /// <summary>
        /// Starts as InCalibration and is set back to it by Initialize. Calculate overwrites it
        /// with the overall Pass or UnPass of all set points, so after a calculation it holds the
        /// whole result rather than the reading error item alone, and IsPass returns it.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;

        /// <summary>
        /// 各循环间同一点校准项1绝对误差最大值
        /// </summary>
        public double MaxReadingError
        {
            // Writes the display string before storing the number. The double field is assigned
            // directly, not through SetPropertyValue, while the string goes through
            // SetPropertyValue. NaN is shown as "/". Any other value is rounded using the gauge's
            // Resolution and EstimatedAccuracy, and the range unit is appended.
            set
            {
                // UUTInfo must be a DialPressureGaugeInfo here, because the non-NaN branch reads
                // Resolution, EstimatedAccuracy and Range from it.
                DialPressureGaugeInfo readingErrorInfo = UUTInfo as DialPressureGaugeInfo;
                if (Double.IsNaN(value))
                    MaxReadingErrorString = "/";
                else
                    MaxReadingErrorString = DecimalDigitsRound.RoundDataByResolution(value, readingErrorInfo.Resolution, readingErrorInfo.EstimatedAccuracy) + (((UUTInfo as DialPressureGaugeInfo).Range.Unit).ToString());
                _MaxReadingError = value;
            }
            get { return _MaxReadingError; }
        }
        private double _MaxReadingError;

        /// <summary>
        /// 各循环间同一点校准项1绝对误差最大值(用于绑定)
        /// </summary>
        public string MaxReadingErrorString
        {
            set
            {
                SetPropertyValue(ref _MaxReadingErrorString, value, () => MaxReadingErrorString);
            }
            get
            {
                return _MaxReadingErrorString;
            }
        }
        private string _MaxReadingErrorString;

        /// <summary>
        /// 各循环间同一点校准项1示值误差满量程百分比最大值
        /// </summary>
        public double MaxReadingErrorPercent
        {
            // NaN is shown as "/". Otherwise GetBindingValue formats the value with two decimals
            // and a "%" suffix. Calculate sets this property to NaN before deciding whether to
            // recompute it, so a skipped item always displays "/".
            set
            {
                if (Double.IsNaN(value))
                    MaxReadingErrorPercentString = "/";
                else
                    MaxReadingErrorPercentString = DecimalDigitsRound.GetBindingValue(value, 2, "%");
                SetPropertyValue(ref _MaxReadingErrorPercent, value, () => MaxReadingErrorPercent);
            }
            get { return _MaxReadingErrorPercent; }
        }
        private double _MaxReadingErrorPercent;

        /// <summary>
        /// 各循环间同一点校准项1示值误差满量程百分比最大值(用于绑定)
        /// </summary>
        public string MaxReadingErrorPercentString
        {
            set
            {
                SetPropertyValue(ref _MaxReadingErrorPercentString, value, () => MaxReadingErrorPercentString);
            }
            get
            {
                return _MaxReadingErrorPercentString;
            }
        }
        private string _MaxReadingErrorPercentString;

        /// <summary>
        /// 各循环间同一点校准项2的结论，此项可以不测
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfTappingChanges
        {
            // Initialize sets this to NotCalibration when the pressure profile has tapping off.
            // While it is NotCalibration, the not-tapped reading is neither required nor used, and
            // Calculate skips the tapping maximum.
            set { SetPropertyValue(ref _TestItemOfTappingChanges, value, () => TestItemOfTappingChanges); }
            get { return _TestItemOfTappingChanges; }
        }
        private CalibrationRecordTestItemStatus _TestItemOfTappingChanges = CalibrationRecordTestItemStatus.InCalibration;

        /// <summary>
        /// 各循环间同一点校准项2绝对误差最大值
        /// </summary>
        public double MaxTappingError
        {
            // Same formatting as MaxReadingError: "/" for NaN, otherwise the value rounded by
            // resolution with the range unit appended.
            set
            {
                DialPressureGaugeInfo tappingChangesInfo = UUTInfo as DialPressureGaugeInfo;
                if (Double.IsNaN(value))
                    MaxTappingErrorString = "/";
                else
                    MaxTappingErrorString = DecimalDigitsRound.RoundDataByResolution(value, tappingChangesInfo.Resolution, tappingChangesInfo.EstimatedAccuracy) + (((UUTInfo as DialPressureGaugeInfo).Range.Unit).ToString());
                _MaxTappingError = value;
            }
            get { return _MaxTappingError; }
        }
        private double _MaxTappingError;

        /// <summary>
        /// 各循环间同一点校准项2绝对误差最大值(用于绑定)
        /// </summary>
        public string MaxTappingErrorString
        {
            set
            {
                SetPropertyValue(ref _MaxTappingErrorString, value, () => MaxTappingErrorString);
            }
            get
            {
                return _MaxTappingErrorString;
            }
        }
        private string _MaxTappingErrorString;

        /// <summary>
        /// 各循环间同一点校准项2示值误差满量程百分比最大值
        /// </summary>
        public double MaxTappingErrorPercent
        {
            // Same "/" or two-decimal percent formatting as MaxReadingErrorPercent, with the
            // string set before the number.
            set
            {
                if (Double.IsNaN(value))
                    MaxTappingErrorPercentString = "/";
                else
                    MaxTappingErrorPercentString = DecimalDigitsRound.GetBindingValue(value, 2, "%");
                SetPropertyValue(ref _MaxTappingErrorPercent, value, () => MaxTappingErrorPercent);
            }
            get { return _MaxTappingErrorPercent; }
        }
        private double _MaxTappingErrorPercent;

        /// <summary>
        /// 各循环间同一点校准项2示值误差满量程百分比最大值(用于绑定)
        /// </summary>
        public string MaxTappingErrorPercentString
        {
            set
            {
                SetPropertyValue(ref _MaxTappingErrorPercentString, value, () => MaxTappingErrorPercentString);
            }
            get
            {
                return _MaxTappingErrorPercentString;
            }
        }
        private string _MaxTappingErrorPercentString;

        /// <summary>
        /// 回差绝对误差最大值
        /// </summary>
        public double MaxHysteresisError
        {
            // Same formatting as the other absolute maxima. The value can arrive as NaN from
            // GetMaxHysteresisError when the program's set points are not mirrored, and is then
            // shown as "/".
            set
            {
                DialPressureGaugeInfo hysteresisErrorInfo = UUTInfo as DialPressureGaugeInfo;
                if (Double.IsNaN(value))
                    MaxHysteresisErrorString = "/";
                else
                    MaxHysteresisErrorString = DecimalDigitsRound.RoundDataByResolution(value, hysteresisErrorInfo.Resolution, hysteresisErrorInfo.EstimatedAccuracy) + (((UUTInfo as DialPressureGaugeInfo).Range.Unit).ToString());
                _MaxHysteresisError = value;
            }
            get { return _MaxHysteresisError; }
        }
        private double _MaxHysteresisError;

        /// <summary>
        /// 回差绝对误差最大值(用于绑定)
        /// </summary>
        public string MaxHysteresisErrorString
        {
            set
            {
                SetPropertyValue(ref _MaxHysteresisErrorString, value, () => MaxHysteresisErrorString);
            }
            get
            {
                return _MaxHysteresisErrorString;
            }
        }
        private string _MaxHysteresisErrorString;

        /// <summary>
        /// 回差示值误差满量程百分比最大值
        /// </summary>
        public double MaxHysteresisErrorPercent
        {
            // Same "/" or two-decimal percent formatting. Calculate leaves it at NaN unless the
            // division method is Symmetric.
            set
            {
                if (Double.IsNaN(value))
                    MaxHysteresisErrorPercentString = "/";
                else
                    MaxHysteresisErrorPercentString = DecimalDigitsRound.GetBindingValue(value, 2, "%");
                SetPropertyValue(ref _MaxHysteresisErrorPercent, value, () => MaxHysteresisErrorPercent);
            }
            get { return _MaxHysteresisErrorPercent; }
        }
        private double _MaxHysteresisErrorPercent;

        /// <summary>
        /// 回差示值误差满量程百分比最大值(用于绑定)
        /// </summary>
        public string MaxHysteresisErrorPercentString
        {
            set
            {
                SetPropertyValue(ref _MaxHysteresisErrorPercentString, value, () => MaxHysteresisErrorPercentString);
            }
            get
            {
                return _MaxHysteresisErrorPercentString;
            }
        }
        private string _MaxHysteresisErrorPercentString;

        /// <summary>
        /// 界面绑定数据集
        /// </summary>
        public ObservableCollection<PressureDataTabItem> BindingPressureData
        {
            // One tab per cycle. Its items are the same objects as in SourcePressureData, so
            // editing a tab edits the source list. This field, GroupedTestDataList and
            // SelectedCycleItem are marked [NonSerialized] and are skipped by binary
            // serialization.
            get { return _BindingPressureData; }
            set { SetPropertyValue(ref _BindingPressureData, value, () => BindingPressureData); }
        }
        /// <summary>
        /// 界面绑定数据集
        /// </summary>
        [NonSerialized]
        private ObservableCollection<PressureDataTabItem> _BindingPressureData;

        /// <summary>
        /// 源压力数据集
        /// </summary>
        public ObservableCollection<DialPressureGaugeSetPointData> SourcePressureData
        {
            // Flat list ordered cycle by cycle, with sequence numbers 1..N inside each cycle.
            // Every index of the form i * seqMax + j in this class depends on that layout. Unlike
            // the tab and view fields, its backing field is not marked [NonSerialized].
            set { SetPropertyValue(ref _SourcePressureData, value, () => SourcePressureData); }
            get { return _SourcePressureData; }
        }
        /// <summary>
        /// 源压力数据集
        /// </summary>
        private ObservableCollection<DialPressureGaugeSetPointData> _SourcePressureData;

        /// <summary>
        /// 按循环排序的数据列表View
        /// </summary>
        public ListCollectionView GroupedTestDataList
        {
            // Rebuilt by Initialize from SourcePressureData, grouped on CycleIndex. Clear does not
            // reset it.
            set { SetPropertyValue(ref _GroupedTestDataList, value, () => GroupedTestDataList); }
            get { return _GroupedTestDataList; }
        }
        /// <summary>
        /// 按循环排序的数据列表View
        /// </summary>
        [NonSerialized]
        private ListCollectionView _GroupedTestDataList;

        /// <summary>
        /// 当前的Tab项
        /// </summary>
        public PressureDataTabItem SelectedCycleItem
        {
            // Initialize sets this to null and then to the first tab when a profile produced at
            // least one cycle.
            set { SetPropertyValue(ref _SelectedCycleItem, value, () => SelectedCycleItem); }
            get { return _SelectedCycleItem; }
        }
        /// <summary>
        /// 当前的Tab项
        /// </summary>
        [NonSerialized]
        private PressureDataTabItem _SelectedCycleItem;

        #endregion Properties

        #region - Constructors -

        /// <summary>
        /// The collections must exist before Initialize runs, because Initialize clears and refills
        /// them instead of creating new ones.
        /// </summary>
        public DialPressureGauge_TestData(DialPressureGaugeInfo pGaugeInfo, PressureCalibrationProfile profile, AccuracyGradesSetting accuracy)
            : base(pGaugeInfo, profile, accuracy)
        {
            BindingPressureData = new ObservableCollection<PressureDataTabItem>();
            SourcePressureData = new ObservableCollection<DialPressureGaugeSetPointData>();

            Initialize();
        }

        #endregion Constructors

        #region - Methods -
        #region - Public Methods -
        #region - Override TestDataBase -

        /// <summary>
        /// 数据初始化
        /// </summary>
        public override void Initialize()
        {
            // Overwrites EstimatedAccuracy on the gauge info with the global default. Every later
            // rounding by resolution in this class uses that value.
            DialPressureGaugeInfo pGaugeInfo = UUTInfo as DialPressureGaugeInfo;
            pGaugeInfo.EstimatedAccuracy = GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy;
            // The UUT digit count is derived from Resolution × EstimatedAccuracy, rounded to 7
            // places before GetDataDigits sees it. Reference values are given one digit more than
            // the UUT readings.
            UUTDecimalDigits = DecimalDigitsRound.GetDataDigits((Math.Round(pGaugeInfo.Resolution * pGaugeInfo.EstimatedAccuracy, 7)));
            ReferenceDecimalDigits = UUTDecimalDigits + 1;

            TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;

            // Tapping is set to NotCalibration when the profile has tapping off, and back to
            // InCalibration when it has tapping on.
            PressureCalibrationProfile pProfile = Profile as PressureCalibrationProfile;
            // A profile that is not a PressureCalibrationProfile leaves the tapping status as it
            // was.
            if (pProfile != null)
            {
                if (!pProfile.IsTapping)
                    TestItemOfTappingChanges = CalibrationRecordTestItemStatus.NotCalibration;
                else
                    TestItemOfTappingChanges = CalibrationRecordTestItemStatus.InCalibration;
            }

            // Clearing keeps the same collection instances instead of replacing them, so anything
            // already bound to them sees the rebuild through collection change events.
            BindingPressureData.Clear();
            SourcePressureData.Clear();
            SelectedCycleItem = null;
            // With no profile or no test program points, both lists stay empty, no tab is
            // selected, and the grouped view is built over an empty list.
            if (Profile != null && Profile.TestProgramPoints != null)
            {
                //依次添加每个循环的Tab
                for (int i = 0; i < Profile.Cycles; i++)
                {
                    // Sequence numbers restart at 1 in each cycle, and CycleIndex is 1-based. With
                    // 2 cycles of 4 points, the source list runs (cycle 1, seq 1) … (1,4), then
                    // (2,1) … (2,4).
                    int seq = 0;
                    PressureDataTabItem tab = new PressureDataTabItem(i) { CyclePressureData = new ObservableCollection<SetPointDataBase>() };

                    for (int j = 0; j < Profile.TestProgramPoints.Count; j++)
                    {
                        // Each new set point goes into both the flat source list and this cycle's
                        // tab, so both hold the same object.
                        DialPressureGaugeSetPointData equSetPointData = new DialPressureGaugeSetPointData(this, Profile.TestProgramPoints[j]);

                        equSetPointData.CycleIndex = i + 1;
                        equSetPointData.SequenceNumber = ++seq;//序号
                        equSetPointData.ClearTestData();

                        SourcePressureData.Add(equSetPointData);
                        tab.CyclePressureData.Add(equSetPointData);
                    }

                    BindingPressureData.Add(tab);
                }
            }

            // The first tab is selected only when at least one cycle was built.
            if (Profile != null && BindingPressureData.Count > 0)
                SelectedCycleItem = BindingPressureData[0];

            // Grouping is by the CycleIndex property name, so each group in the view matches one
            // tab.
            GroupedTestDataList = CreateGroupedTestDataList(SourcePressureData, "CycleIndex");
        }

        /// <summary>
        /// 转化为给定校准法方式(旋回法/单程法)后的压力数据
        /// </summary>
        /// <param name="testData"></param>
        /// <returns></returns>
        public ObservableCollection<RoundTripDialPressureGaugeSetPointData> ConvertToSymmetricPressureData(TestDataBase testData)
        {
            // OneWay uses single readings, and any other division method is converted as round
            // trip. Without a profile an empty collection is returned.
            if (Profile != null)
            {
                //单程法
                if (Profile.DivisionMethod == CalibrationPointDivisionMethod.OneWay)
                {
                    return ConvertToOneWayPressureData(testData);
                }
                //旋回法
                else
                {
                    return ConvertToRoundTripPressureData(testData);
                }
            }
            else
                return new ObservableCollection<RoundTripDialPressureGaugeSetPointData>();
        }

        /// <summary>
        /// 转化为旋回法的压力数据
        /// </summary>
        /// <param name="testData"></param>
        public ObservableCollection<RoundTripDialPressureGaugeSetPointData> ConvertToRoundTripPressureData(TestDataBase testData)
        {
            //循环个数
            int cycles = SourcePressureData.Max((spData) => { return spData.CycleIndex; });
            //每个循环的序列
            int seqMax = SourcePressureData.Max((spData) => { return spData.SequenceNumber; });

            // cycles and seqMax come from the largest CycleIndex and SequenceNumber. Max throws
            // InvalidOperationException when SourcePressureData is empty. Each cycle is assumed to
            // hold seqMax points in order, so cycle i occupies indices i*seqMax through
            // (i+1)*seqMax-1.
            ObservableCollection<RoundTripDialPressureGaugeSetPointData> dataTotal = new ObservableCollection<RoundTripDialPressureGaugeSetPointData>();

            //各循环数据整理
            for (int i = 0; i < cycles; i++)
            {
                #region - 取循环i的数据并组合为旋回法数据 -
                // Within a cycle, the j-th point is paired with its mirror from the end. For an
                // up-then-down program 0, 0.5, 1, 1, 0.5, 0 (seqMax 6), indices (0,5), (1,4) and
                // (2,3) give pairs at 0, 0.5 and 1. With an odd count the middle point is left
                // out, because seqMax / 2 rounds down.
                ObservableCollection<RoundTripDialPressureGaugeSetPointData> roundTripData = new ObservableCollection<RoundTripDialPressureGaugeSetPointData>();

                //针对真空压力增加的特殊处理
                PressureRangeType rangeType = (Profile as PressureCalibrationProfile).Range.RangeType;
                // For a vacuum range, negative set points and the rest are paired separately, each
                // in mirror order within its own subgroup. A cycle -0.1, -0.05, -0.05, -0.1, 0,
                // 0.5, 0.5, 0 pairs (-0.1,-0.1), (-0.05,-0.05), (0,0) and (0.5,0.5), whereas
                // mirroring the whole cycle would pair -0.1 with 0.
                if (rangeType == PressureRangeType.Vacuum)
                {
                    ObservableCollection<DialPressureGaugeSetPointData> vacuumData = new ObservableCollection<DialPressureGaugeSetPointData>();
                    ObservableCollection<DialPressureGaugeSetPointData> normalData = new ObservableCollection<DialPressureGaugeSetPointData>();

                    for (int j = i * seqMax; j < (i + 1) * seqMax; j++)
                    {
                        if (SourcePressureData[j].SetPoint < 0)
                            vacuumData.Add(SourcePressureData[j]);
                        else
                            normalData.Add(SourcePressureData[j]);
                    }

                    for (int j = 0; j < vacuumData.Count / 2; j++)
                    {
                        DialPressureGaugeSetPointData firstSpData = vacuumData[j];
                        DialPressureGaugeSetPointData secondSpData = vacuumData[vacuumData.Count - 1 - j];
                        RoundTripDialPressureGaugeSetPointData spData = new RoundTripDialPressureGaugeSetPointData(testData, firstSpData, secondSpData);
                        // Each pair takes the sequence number of its first point and the 0-based
                        // cycle index i, unlike the 1-based CycleIndex of the source points.
                        spData.SequenceNumber = firstSpData.SequenceNumber;
                        spData.CycleIndex = i;//循环第1个Cycle
                        roundTripData.Add(spData);
                    }

                    for (int j = 0; j < normalData.Count / 2; j++)
                    {
                        DialPressureGaugeSetPointData firstSpData = normalData[j];
                        DialPressureGaugeSetPointData secondSpData = normalData[normalData.Count - 1 - j];
                        RoundTripDialPressureGaugeSetPointData spData = new RoundTripDialPressureGaugeSetPointData(testData, firstSpData, secondSpData);
                        spData.SequenceNumber = firstSpData.SequenceNumber;
                        spData.CycleIndex = i;//循环第1个Cycle
                        roundTripData.Add(spData);
                    }

                    #region - 按序列重新排序 -
                    // Vacuum pairs are appended before the others, and the combined list is passed
                    // to SequencingService.SetCollectionSequence before it joins the total.
                    SequencingService.SetCollectionSequence(roundTripData);
                    #endregion
                }
                else
                {
                    for (int j = 0; j < seqMax / 2; j++)
                    {
                        DialPressureGaugeSetPointData firstSpData = SourcePressureData[i * seqMax + j];
                        DialPressureGaugeSetPointData secondSpData = SourcePressureData[i * seqMax + seqMax - 1 - j];
                        RoundTripDialPressureGaugeSetPointData spData = new RoundTripDialPressureGaugeSetPointData(testData, firstSpData, secondSpData);
                        spData.SequenceNumber = firstSpData.SequenceNumber;
                        spData.CycleIndex = i;//循环第1个Cycle
                        roundTripData.Add(spData);
                    }

                    #region - 按序列重新排序 -
                    // The non-vacuum list is passed through the same SetCollectionSequence step so
                    // both branches hand over their cycle's records the same way.
                    SequencingService.SetCollectionSequence(roundTripData);
                    #endregion
                }
                #endregion

                //此次循环数据拼接组合
                roundTripData.ToList().ForEach((t) => dataTotal.Add(t));
            }

            // Records of all cycles are returned in cycle order in one flat collection.
            return dataTotal;

        }

        /// <summary>
        /// 转化为单程法的压力数据
        /// </summary>
        /// <param name="testData"></param>
        public ObservableCollection<RoundTripDialPressureGaugeSetPointData> ConvertToOneWayPressureData(TestDataBase testData)
        {
            //循环个数
            int cycles = SourcePressureData.Max((spData) => { return spData.CycleIndex; });
            //每个循环的序列
            int seqMax = SourcePressureData.Max((spData) => { return spData.SequenceNumber; });

            // Uses the same Max-based counts and flat layout as the round-trip conversion. Here
            // every point becomes its own record with a null second point, so no point is left out
            // when the count is odd.
            ObservableCollection<RoundTripDialPressureGaugeSetPointData> dataTotal = new ObservableCollection<RoundTripDialPressureGaugeSetPointData>();

            //各循环数据整理
            for (int i = 0; i < cycles; i++)
            {
                #region - 取循环i的数据并组合为单程法数据 -
                ObservableCollection<RoundTripDialPressureGaugeSetPointData> oneWayData = new ObservableCollection<RoundTripDialPressureGaugeSetPointData>();

                //针对真空压力增加的特殊处理
                PressureRangeType rangeType = (Profile as PressureCalibrationProfile).Range.RangeType;
                // Vacuum points are split out only to be listed ahead of the others before
                // SetCollectionSequence is applied; no pairing happens in this method.
                if (rangeType == PressureRangeType.Vacuum)
                {
                    ObservableCollection<DialPressureGaugeSetPointData> vacuumData = new ObservableCollection<DialPressureGaugeSetPointData>();
                    ObservableCollection<DialPressureGaugeSetPointData> normalData = new ObservableCollection<DialPressureGaugeSetPointData>();

                    for (int j = i * seqMax; j < (i + 1) * seqMax; j++)
                    {
                        if (SourcePressureData[j].SetPoint < 0)
                            vacuumData.Add(SourcePressureData[j]);
                        else
                            normalData.Add(SourcePressureData[j]);
                    }

                    for (int j = 0; j < vacuumData.Count; j++)
                    {
                        DialPressureGaugeSetPointData firstSpData = vacuumData[j];
                        RoundTripDialPressureGaugeSetPointData spData = new RoundTripDialPressureGaugeSetPointData(testData, firstSpData, null);
                        spData.SequenceNumber = firstSpData.SequenceNumber;
                        spData.CycleIndex = i;//循环第1个Cycle
                        oneWayData.Add(spData);
                    }

                    for (int j = 0; j < normalData.Count; j++)
                    {
                        DialPressureGaugeSetPointData firstSpData = normalData[j];
                        RoundTripDialPressureGaugeSetPointData spData = new RoundTripDialPressureGaugeSetPointData(testData, firstSpData, null);
                        spData.SequenceNumber = firstSpData.SequenceNumber;
                        spData.CycleIndex = i;//循环第1个Cycle
                        oneWayData.Add(spData);
                    }
                    #region - 按序列重新排序 -
                    SequencingService.SetCollectionSequence(oneWayData);
                    #endregion
                }
                else
                {
                    for (int j = 0; j < seqMax; j++)
                    {
                        // Cycle i's j-th point is read straight from its flat position, i * seqMax
                        // + j.
                        DialPressureGaugeSetPointData firstSpData = SourcePressureData[i * seqMax + j];
                        RoundTripDialPressureGaugeSetPointData spData = new RoundTripDialPressureGaugeSetPointData(testData, firstSpData, null);
                        spData.SequenceNumber = firstSpData.SequenceNumber;
                        spData.CycleIndex = i;//循环第1个Cycle
                        oneWayData.Add(spData);
                    }

                    #region - 按序列重新排序 -
                    SequencingService.SetCollectionSequence(oneWayData);
                    #endregion
                }
                #endregion

                //此次循环数据拼接组合
                oneWayData.ToList().ForEach((t) => dataTotal.Add(t));
            }

            return dataTotal;
        }

        /// <summary>
        /// 清空测试数据
        /// </summary>
        public override void Clear()
        {
            // The tab list is null-checked before it is cleared. The grouped view is not touched
            // and still wraps the now-empty source list.
            if (BindingPressureData != null) BindingPressureData.Clear();
            SourcePressureData.Clear();
            SelectedCycleItem = null;
        }

        /// <summary>
        /// 数据有效性验证
        /// </summary>
        /// <returns></returns>
        public override bool IsValidData()
        {
            // Null or empty data counts as invalid.
            if (SourcePressureData == null || SourcePressureData.Count == 0)
                return false;

            bool valid = true;
            // The loop does not stop at the first failure, so ValidData runs on every set point.
            foreach (DialPressureGaugeSetPointData spData in SourcePressureData)
            {
                if (!spData.ValidData())
                {
                    valid = false;
                }
            }

            return valid;
        }

        /// <summary>
        /// 分配字符串转化值
        /// </summary>
        public override void AssignmentData()
        {
            if (SourcePressureData == null) return;

            for (int i = 0; i < SourcePressureData.Count; i++)
            {
                // Each text field is parsed with Double.TryParse using the current culture, and
                // anything unparsable, including null or an empty string, becomes NaN. The
                // explicit NaN branches matter because TryParse leaves 0 in pValue on failure,
                // which would otherwise be stored as a real reading.
                double pValue = Double.NaN;
                if (Double.TryParse(SourcePressureData[i].RefValueString, out pValue))
                    SourcePressureData[i].RefValue = pValue;
                else
                    SourcePressureData[i].RefValue = Double.NaN;

                if (Double.TryParse(SourcePressureData[i].NotTappedUUTValueString, out pValue))
                    SourcePressureData[i].NotTappedUUTValue = pValue;
                else
                    SourcePressureData[i].NotTappedUUTValue = Double.NaN;

                if (Double.TryParse(SourcePressureData[i].TappedUUTValueString, out pValue))
                    SourcePressureData[i].TappedUUTValue = pValue;
                else
                    SourcePressureData[i].TappedUUTValue = Double.NaN;
            }
        }

        /// <summary>
        /// 计算最大偏差
        /// </summary>
        /// <returns></returns>
        public override bool Calculate()
        {
            // Profile.RoundSetPoint is applied to every point's CalibrationPoint before any point
            // is calculated.
            bool isAllPass = true;

            //舍入设定点值
            Profile.RoundSetPoint(SourcePressureData.Select(t => t.CalibrationPoint), this);

            // Every point is calculated even after one has failed, and a single failure makes the
            // overall result UnPass.
            foreach (DialPressureGaugeSetPointData sp in SourcePressureData)
            {
                if (!sp.Calculate())
                {

                    isAllPass = false;
                }
            }

            // Span of the gauge range as an absolute difference, so it does not matter which end
            // is larger: a range of -0.1 to 0.6 gives 0.7. A zero span makes the percentages below
            // infinite or NaN.
            double rangePressure = Math.Abs((UUTInfo as DialPressureGaugeInfo).Range.Up.P - (UUTInfo as DialPressureGaugeInfo).Range.Down.P);

            // All three percentages are first reset to NaN, shown as "/", and only the items
            // computed below replace them.
            MaxReadingErrorPercent = MaxTappingErrorPercent = MaxHysteresisErrorPercent = Double.NaN;
            if (TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                MaxReadingError = GetMaxReadingError();
                // Example: a maximum error of -0.012 on a span of 1.6 gives -0.75. The sign of the
                // error is kept.
                MaxReadingErrorPercent = MaxReadingError / rangePressure * 100;
            }
            if (TestItemOfTappingChanges != CalibrationRecordTestItemStatus.NotCalibration)
            {
                MaxTappingError = GetMaxTappingError();
                MaxTappingErrorPercent = MaxTappingError / rangePressure * 100;
            }
            // Hysteresis is computed only for the Symmetric division method, where
            // GetMaxHysteresisError's mirrored pairing applies.
            if (Profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric)
            {
                MaxHysteresisError = GetMaxHysteresisError();
                MaxHysteresisErrorPercent = MaxHysteresisError / rangePressure * 100;
            }

            // TestResult and TestItemOfReadingError both take the overall result, and the tapping
            // status is left unchanged. The method returns true whatever that result is.
            TestResult = TestItemOfReadingError = isAllPass ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;

            return true;
        }

        /// <summary>
        /// 获取数据校准是否通过结果
        /// </summary>
        /// <returns></returns>
        public override bool GetIsDataCalcPass()
        {
            // Only the reading and tapping statuses are checked. Pass, NotCalibration and
            // InCalibration all count as passing, so any other status, such as UnPass from
            // Calculate, fails.
            bool allPass = (new List<CalibrationRecordTestItemStatus>() { TestItemOfReadingError, TestItemOfTappingChanges }).All((b) =>
            {
                return b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration || b == CalibrationRecordTestItemStatus.InCalibration;
            });

            return allPass;
        }

        /// <summary>
        /// 是否校准通过(用于绑定判断)
        /// </summary>
        /// <returns></returns>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            // Returns the overall status that Calculate stored in TestItemOfReadingError.
            return TestItemOfReadingError;
        }

        /// <summary>
        /// 如果有不通过的检定项，返回对应字符串
        /// </summary>
        /// <returns></returns>
        public override string GetNoPassItem()
        {
            // Always returns an empty string.
            return "";
        }

        /// <summary>
        /// 关联
        /// </summary>
        public override void DataMapping()
        {
            // Sets every source point's TestData to this instance. Tab items are the same objects,
            // so they are covered as well.
            if (SourcePressureData != null)
            {
                foreach (DialPressureGaugeSetPointData sp in SourcePressureData)
                {
                    sp.TestData = this;
                }
            }
        }

        /// <summary>
        /// 获取单个测试点的公差
        /// </summary>
        /// <param name="spData"></param>
        /// <returns></returns>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            // Tolerance comes from the gauge info, using the nominal set point and the measured
            // reference value. Both casts assume the dial-gauge types.
            DialPressureGaugeInfo info = UUTInfo as DialPressureGaugeInfo;
            DialPressureGaugeSetPointData data = spData as DialPressureGaugeSetPointData;
            return info.GetTolerance(data.SetPoint, data.RefValue);
        }

        /// <summary>
        /// 初始化单个测试点
        /// </summary>
        /// <param name="spData"></param>
        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
            DialPressureGaugeSetPointData dpgspData = spData as DialPressureGaugeSetPointData;

            // Resets every reading and computed result to NaN, every display string and
            // CalibrationState to empty, and the nullable IsValidData and Passed to null, which
            // leaves the point with no results.
            dpgspData.TappedReadingError = dpgspData.NotTappedReadingError = dpgspData.ReadingError =
                dpgspData.TappedUUTValue = dpgspData.NotTappedUUTValue = dpgspData.RefValue =
                dpgspData.TappedChanges = dpgspData.ToleranceOfReading = dpgspData.ToleranceOfTappedChanges = Double.NaN;

            dpgspData.TappedReadingErrorString = dpgspData.NotTappedReadingErrorString = dpgspData.ReadingErrorString =
                dpgspData.TappedUUTValueString = dpgspData.NotTappedUUTValueString = dpgspData.TappedChangesString = dpgspData.RefValueString = dpgspData.ToleranceOfReadingString =
                dpgspData.ToleranceOfTappedChangesString = dpgspData.ReadingErrorPercentString = dpgspData.CalibrationState = "";

            dpgspData.IsValidData = dpgspData.Passed = null;

            dpgspData.TAR = Double.NaN;
            dpgspData.TARString = "";
        }

        /// <summary>
        /// 验证单个测试点
        /// </summary>
        /// <param name="spData"></param>
        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            DialPressureGaugeSetPointData dpgspData = spData as DialPressureGaugeSetPointData;

            // SetPoint, RefValue and the tapped reading are always required. The not-tapped
            // reading is required only while tapping changes are tested. Any NaN among them, such
            // as one produced by an unparsable string in AssignmentData, marks the point invalid.
            List<double> doubleData = new List<double>();
            doubleData.Add(dpgspData.SetPoint);
            doubleData.Add(dpgspData.RefValue);
            doubleData.Add(dpgspData.TappedUUTValue);
            if (TestItemOfTappingChanges != CalibrationRecordTestItemStatus.NotCalibration)
            {
                doubleData.Add(dpgspData.NotTappedUUTValue);
            }
            dpgspData.IsValidData = !PressureDataCalculator.ContainNaN(doubleData);
            return (bool)dpgspData.IsValidData;
        }

        /// <summary>
        /// 计算单个测试点
        /// </summary>
        /// <param name="spData"></param>
        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            // An invalid point returns false at once and keeps whatever results it already had.
            if (!ValidSingleSetPoint(spData)) return false;

            DialPressureGaugeInfo info = UUTInfo as DialPressureGaugeInfo;
            DialPressureGaugeSetPointData dpgspData = spData as DialPressureGaugeSetPointData;
            // Tolerance is rounded to 8 places. The allowed tapping change is half its magnitude,
            // so a tolerance of 0.016 gives a limit of 0.008.
            dpgspData.ToleranceOfReading = Math.Round(GetSingleSetPointTolerance(spData), 8);
            dpgspData.ToleranceOfTappedChanges = Math.Round(Math.Abs(dpgspData.ToleranceOfReading) / 2, 8);

            if (TestItemOfTappingChanges != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Errors are measured against the reference rounded to ReferenceDecimalDigits. The
                // reading error is whichever of the tapped and not-tapped errors has the larger
                // magnitude, the not-tapped one on a tie. With reference 1.0003, tapped 1.0020 and
                // not tapped 0.9980, the errors are 0.0017 and -0.0023 before resolution rounding,
                // so ReadingError is -0.0023.
                dpgspData.TappedReadingError = DecimalDigitsRound.RoundDoubleDataByResolution(dpgspData.TappedUUTValue - DecimalDigitsRound.RoundDouble(dpgspData.RefValue, ReferenceDecimalDigits), info.Resolution, info.EstimatedAccuracy);
                dpgspData.NotTappedReadingError = DecimalDigitsRound.RoundDoubleDataByResolution(dpgspData.NotTappedUUTValue - DecimalDigitsRound.RoundDouble(dpgspData.RefValue, ReferenceDecimalDigits), info.Resolution, info.EstimatedAccuracy);
                dpgspData.ReadingError = DecimalDigitsRound.RoundDoubleDataByResolution(Math.Abs(dpgspData.TappedReadingError) > Math.Abs(dpgspData.NotTappedReadingError) ? dpgspData.TappedReadingError : dpgspData.NotTappedReadingError, info.Resolution, info.EstimatedAccuracy);
                // The tapped change is the unsigned gap between the two readings. In the example
                // above it is 0.004.
                dpgspData.TappedChanges = DecimalDigitsRound.RoundDoubleDataByResolution(Math.Abs(dpgspData.TappedUUTValue - dpgspData.NotTappedUUTValue), info.Resolution, info.EstimatedAccuracy);
                // Both limits must hold: |ReadingError| within the tolerance, and the tapped
                // change within half of it. In the example, a change of 0.004 passes a limit of
                // 0.008.
                dpgspData.Passed = (Math.Abs(dpgspData.ReadingError) <= dpgspData.ToleranceOfReading) && (dpgspData.TappedChanges <= dpgspData.ToleranceOfTappedChanges);
            }
            else
            {
                // Without tapping, only the tapped reading is used, and its error alone decides
                // the pass.
                dpgspData.TappedReadingError = dpgspData.ReadingError = DecimalDigitsRound.RoundDoubleDataByResolution(dpgspData.TappedUUTValue - DecimalDigitsRound.RoundDouble(dpgspData.RefValue, ReferenceDecimalDigits), info.Resolution, info.EstimatedAccuracy);
                dpgspData.Passed = (Math.Abs(dpgspData.ReadingError) <= dpgspData.ToleranceOfReading);
            }

            dpgspData.RefValueString = DecimalDigitsRound.Round(dpgspData.RefValue, ReferenceDecimalDigits);
            dpgspData.TappedUUTValueString = DecimalDigitsRound.RoundDataByResolution(dpgspData.TappedUUTValue, info.Resolution, info.EstimatedAccuracy);
            dpgspData.TappedReadingErrorString = DecimalDigitsRound.RoundDataByResolution(dpgspData.TappedReadingError, info.Resolution, info.EstimatedAccuracy);
            // At a zero set point on a gauge with StopPin set, the tolerance is shown without the
            // ± sign.
            if (info.StopPin && dpgspData.SetPoint == 0)
            {
                dpgspData.ToleranceOfReadingString = dpgspData.ToleranceOfReading.ToString();
            }
            else
            {
                dpgspData.ToleranceOfReadingString = "±" + dpgspData.ToleranceOfReading.ToString();
            }
            dpgspData.ReadingErrorString = DecimalDigitsRound.RoundDeviationByResolution(dpgspData.ReadingError, info.Resolution, info.EstimatedAccuracy);
            // Signed percent of the range span, computed the same way as the maxima in Calculate.
            dpgspData.ReadingErrorPercent = dpgspData.ReadingError / Math.Abs((UUTInfo as DialPressureGaugeInfo).Range.Up.P - (UUTInfo as DialPressureGaugeInfo).Range.Down.P) * 100d;
            // Passed has just been set in both branches above, so the cast cannot meet null here.
            dpgspData.CalibrationState = (bool)dpgspData.Passed ? LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PASS") : LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_UNPASS");
            // Not-tapped and tapping strings are refreshed only while tapping is tested. Otherwise
            // they keep whatever InitialSingleSetPoint or an earlier run left.
            if (TestItemOfTappingChanges != CalibrationRecordTestItemStatus.NotCalibration)
            {
                dpgspData.NotTappedReadingErrorString = DecimalDigitsRound.RoundDataByResolution(dpgspData.NotTappedReadingError, info.Resolution, info.EstimatedAccuracy);
                dpgspData.NotTappedUUTValueString = DecimalDigitsRound.RoundDataByResolution(dpgspData.NotTappedUUTValue, info.Resolution, info.EstimatedAccuracy);
                dpgspData.ToleranceOfTappedChangesString = dpgspData.ToleranceOfTappedChanges.ToString();
                dpgspData.TappedChangesString = DecimalDigitsRound.RoundDataByResolution(dpgspData.TappedChanges, info.Resolution, info.EstimatedAccuracy);
            }
            // Called last, once the reference value and the rounded tolerance are final.
            CalcReferenceAccuracy(spData, info.Range.Unit, dpgspData.RefValue, dpgspData.ToleranceOfReading);
            return (bool)dpgspData.Passed;
        }
        #endregion Override TestDataBase
        #endregion Public Methods
        #region - Private Methods -

        /// <summary>
        /// 获取循环i,第j个点
        /// </summary>
        public DialPressureGaugeSetPointData this[int cycleIndex, int pointIndex]
        {
            set
            {
                // Indices are checked only against the tab count and the per-cycle point count
                // from the profile. A too-large index makes the setter do nothing and the getter
                // return null. The setter replaces the item in the tab only, not in
                // SourcePressureData.
                if (cycleIndex < BindingPressureData.Count && pointIndex < Profile.TestProgramPoints.Count)
                    BindingPressureData[cycleIndex].CyclePressureData[pointIndex] = value;
            }
            get
            {
                if (cycleIndex < BindingPressureData.Count && pointIndex < Profile.TestProgramPoints.Count)
                    return BindingPressureData[cycleIndex].CyclePressureData[pointIndex] as DialPressureGaugeSetPointData;
                else
                    return null;
            }
        }

        #endregion Private Methods

        /// <summary>
        /// 计算最大的示值误差
        /// </summary>
        /// <returns></returns>
        public double GetMaxReadingError()
        {
            // Keeps the signed error with the largest magnitude, starting from 0: errors 0.01,
            // -0.03 and 0.02 give -0.03. NaN errors never compare greater and are skipped, an
            // empty or all-NaN list gives 0, and a tie keeps the earlier value.
            double maxReadingError = 0;

            foreach (var item in SourcePressureData)
            {
                if (Math.Abs(item.ReadingError) > Math.Abs(maxReadingError))
                {
                    maxReadingError = item.ReadingError;
                }
            }

            return maxReadingError;
        }

        /// <summary>
        /// 计算最大的轻敲位移
        /// </summary>
        /// <returns></returns>
        public double GetMaxTappingError()
        {
            // Same selection as GetMaxReadingError, applied to TappedChanges: largest magnitude
            // wins, NaN is skipped, ties keep the first, and the default is 0.
            double maxTappingError = 0;

            foreach (var item in SourcePressureData)
            {
                if (Math.Abs(item.TappedChanges) > Math.Abs(maxTappingError))
                {
                    maxTappingError = item.TappedChanges;
                }
            }

            return maxTappingError;
        }

        /// <summary>
        /// For each mirrored pair, hysteresis is |(first reading − second reading) − (first
        /// reference − second reference)|, with references rounded to ReferenceDecimalDigits, and
        /// is then rounded by resolution. The largest value over all cycles is returned, or 0 if
        /// there are none.
        /// </summary>
        public double GetMaxHysteresisError()
        {
            double maxHysteresisError = 0;
            //循环个数
            int cycles = SourcePressureData.Max((spData) => { return spData.CycleIndex; });
            //每个循环的序列
            int seqMax = SourcePressureData.Max((spData) => { return spData.SequenceNumber; });

            // Uses the same Max-based counts and flat layout as the conversions, so an empty
            // source list throws.
            for (int i = 0; i < cycles; i++)
            {
                for (int j = 0; j < seqMax / 2; j++)
                {
                    DialPressureGaugeSetPointData firstSpData = SourcePressureData[i * seqMax + j];
                    DialPressureGaugeSetPointData secondSpData = SourcePressureData[i * seqMax + seqMax - 1 - j];

                    // If any pair's set points differ, the program is not mirrored, and NaN is
                    // returned at once for the whole result.
                    if (firstSpData.SetPoint != secondSpData.SetPoint)
                    {
                        return Double.NaN;
                    }

                    // Example: readings 0.600 going up and 0.604 going down, against references
                    // 0.5998 and 0.6001, give |-0.004 − (-0.0003)| = 0.0037 before rounding.
                    double HysteresisError = DecimalDigitsRound.RoundDoubleDataByResolution(Math.Abs(firstSpData.TappedUUTValue - secondSpData.TappedUUTValue - (DecimalDigitsRound.RoundDouble(firstSpData.RefValue, ReferenceDecimalDigits) - DecimalDigitsRound.RoundDouble(secondSpData.RefValue, ReferenceDecimalDigits))), (UUTInfo as DialPressureGaugeInfo).Resolution, (UUTInfo as DialPressureGaugeInfo).EstimatedAccuracy);

                    // A NaN hysteresis, from any missing reading or reference, fails this
                    // comparison and is ignored.
                    if (maxHysteresisError < Math.Abs(HysteresisError))
                        maxHysteresisError = Math.Abs(HysteresisError);
                }
            }
            return maxHysteresisError;
        }

        #endregion Methods

    }//End class
}//End namepace
