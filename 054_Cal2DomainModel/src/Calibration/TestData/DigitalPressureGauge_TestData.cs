/*
 * Holds and evaluates the readings of a digital pressure gauge calibration that repeats one list
 * of test points over several cycles. Initialize builds one set point object per cycle and point.
 * It puts each object in a flat list ordered by cycle and in a per-cycle tab collection, so both
 * views share the same objects. AssignmentData turns the typed strings into numbers. Calculate
 * then rounds the set points, evaluates every point through the single-point hooks, and fills the
 * maximum reading and hysteresis errors and their display strings. The Convert methods pair the
 * flat list into up/down records for round-trip or one-way output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.Profiles;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.SetPointData;
using System.Windows.Data;
using Cal2.MetrologyBase;
using Cal2.Core.Services;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// 数字式压力表检定数据
    /// </summary>
    [Serializable]
    public class DigitalPressureGauge_TestData : TestDataBase
    {
        #region 属性

        #region 误差判定

        /// <summary>
        /// 示值误差，有一个示值误差不符合，就不符合
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
        /// <summary>
        /// Overall verdict for the reading-error test item. It starts as InCalibration, Initialize
        /// resets it to InCalibration, and Calculate overwrites it with Pass or UnPass. IsPass and
        /// GetIsDataCalcPass read this value.
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfReadingError
        {
            get { return _TestItemOfReadingError; }
            set
            {
                SetPropertyValue<CalibrationRecordTestItemStatus>(ref _TestItemOfReadingError, value, "TestItemOfReadingError");
            }
        }

        #endregion

        #region 原始数据

        /// <summary>
        /// 最大差值，用于显示
        /// </summary>
        private double _MaxReadingError;
        /// <summary>
        /// Maximum signed deviation over all points. The setter writes the display string before it
        /// stores the raw value. NaN gives "/"; any other value is rounded to UUTDecimalDigits and
        /// followed by the range unit, so UUTInfo must be a DigitalPressureGaugeInfo or the cast
        /// throws.
        /// </summary>
        public double MaxReadingError
        {
            get { return _MaxReadingError; }
            set
            {
                if (Double.IsNaN(value))
                {
                    MaxReadingErrorString = "/";
                }
                else
                {
                    MaxReadingErrorString = DecimalDigitsRound.Round(value, UUTDecimalDigits) + ((DigitalPressureGaugeInfo)UUTInfo).Range.Unit;
                }
                _MaxReadingError = value;
            }
        }

        /// <summary>
        /// 最大差值，用于显示
        /// </summary>
        private string _MaxReadingErrorString;
        public string MaxReadingErrorString
        {
            get { return _MaxReadingErrorString; }
            set
            {
                SetPropertyValue<string>(ref _MaxReadingErrorString, value, "MaxReadingErrorString");
            }
        }

        /// <summary>
        /// 最大百分比示值误差，用于显示
        /// </summary>
        private double _MaxReadingErrorPercent;
        /// <summary>
        /// Maximum reading error as a percentage of the range span. Calculate sets it to NaN before
        /// it recomputes it, so an item that is not computed shows "/" instead of a stale figure.
        /// </summary>
        public double MaxReadingErrorPercent
        {
            get { return _MaxReadingErrorPercent; }
            set
            {
                if (Double.IsNaN(value))
                {
                    MaxReadingErrorPercentString = "/";
                }
                else
                {
                    //这两个值的计算，2代表两位小数，%代表单位
                    MaxReadingErrorPercentString = DecimalDigitsRound.GetBindingValue(value, 2, "%");
                }
                SetPropertyValue<double>(ref _MaxReadingErrorPercent, value, "MaxReadingErrorPercent");
            }
        }

        /// <summary>
        /// 最大百分比示值误差，用于显示
        /// </summary>
        private string _MaxReadingErrorPercentString;
        public string MaxReadingErrorPercentString
        {
            get { return _MaxReadingErrorPercentString; }
            set
            {
                SetPropertyValue<string>(ref _MaxReadingErrorPercentString, value, "MaxReadingErrorPercentString");
            }
        }

        /// <summary>
        /// 最大回程误差
        /// </summary>
        private double _MaxHysteresisError;
        /// <summary>
        /// Largest absolute hysteresis (up versus down) error found by GetMaxHysteresisError. It is
        /// formatted like MaxReadingError: "/" for NaN, otherwise the rounded value followed by the
        /// range unit.
        /// </summary>
        public double MaxHysteresisError
        {
            get { return _MaxHysteresisError; }
            set
            {
                if (Double.IsNaN(value))
                {
                    MaxHysteresisErrorString = "/";
                }
                else
                {
                    MaxHysteresisErrorString = DecimalDigitsRound.Round(value, UUTDecimalDigits) + ((DigitalPressureGaugeInfo)UUTInfo).Range.Unit;
                }
                _MaxHysteresisError = value;
            }
        }

        /// <summary>
        /// 最大回程误差
        /// </summary>
        private string _MaxHysteresisErrorString;
        public string MaxHysteresisErrorString
        {
            get { return _MaxHysteresisErrorString; }
            set
            {
                SetPropertyValue<string>(ref _MaxHysteresisErrorString, value, "MaxHysteresisErrorString");
            }
        }

        /// <summary>
        /// 最大百分比回程误差，用于显示
        /// </summary>
        private double _MaxHysteresisErrorPercent;
        /// <summary>
        /// Hysteresis error as a percentage of span. It stays NaN, and so shows "/", when the
        /// profile's division method is not Symmetric.
        /// </summary>
        public double MaxHysteresisErrorPercent
        {
            get { return _MaxHysteresisErrorPercent; }
            set
            {
                if (Double.IsNaN(value))
                {
                    MaxHysteresisErrorPercentString = "/";
                }
                else
                {
                    //这两个值的计算，2代表两位小数，%代表单位
                    MaxHysteresisErrorPercentString = DecimalDigitsRound.GetBindingValue(value, 2, "%");
                }
                SetPropertyValue<double>(ref _MaxHysteresisErrorPercent, value, "MaxHysteresisErrorPercent");
            }
        }

        /// <summary>
        /// 最大百分比回程误差，用于显示
        /// </summary>
        private string _MaxHysteresisErrorPercentString;
        public string MaxHysteresisErrorPercentString
        {
            get { return _MaxHysteresisErrorPercentString; }
            set
            {
                SetPropertyValue<string>(ref _MaxHysteresisErrorPercentString, value, "MaxHysteresisErrorPercentString");
            }
        }

        /// <summary>
        /// 绑定的数字式压力表测试数据
        /// </summary>
        [NonSerialized]
        private ObservableCollection<PressureDataTabItem> _BindingPressureData;
        /// <summary>
        /// Per-cycle tabs for the UI. Each tab's CyclePressureData holds the same set point objects
        /// as SourcePressureData, so a reading entered in a tab is also seen by the calculations.
        /// </summary>
        public ObservableCollection<PressureDataTabItem> BindingPressureData
        {
            get { return _BindingPressureData; }
            set
            {
                SetPropertyValue<ObservableCollection<PressureDataTabItem>>(ref _BindingPressureData, value, "BindingPressureData");
            }
        }

        /// <summary>
        /// 数字式压力表测试数据，数据源
        /// </summary>
        private ObservableCollection<DigitalPressureGaugeSetPointData> _SourcePressureData;
        /// <summary>
        /// Flat list of every set point, laid out cycle-major: cycle c (1-based) with N test points
        /// occupies indices (c-1)*N to c*N-1, in test-point order. The Convert and hysteresis
        /// methods find points by this index arithmetic alone, so the layout must be kept.
        /// </summary>
        public ObservableCollection<DigitalPressureGaugeSetPointData> SourcePressureData
        {
            get { return _SourcePressureData; }
            set
            {
                SetPropertyValue<ObservableCollection<DigitalPressureGaugeSetPointData>>(ref _SourcePressureData, value, "SourcePressureData");
            }
        }

        /// <summary>
        /// 分组
        /// </summary>
        [NonSerialized]
        private ListCollectionView _GroupedTestDataList;
        /// <summary>
        /// Grouped view of SourcePressureData by CycleIndex, rebuilt at the end of each Initialize.
        /// </summary>
        public ListCollectionView GroupedTestDataList
        {
            get { return _GroupedTestDataList; }
            set
            {
                SetPropertyValue<ListCollectionView>(ref _GroupedTestDataList, value, "GroupedTestDataList");
            }
        }

        /// <summary>
        /// 当前选择单项选项卡
        /// </summary>
        [NonSerialized]
        private PressureDataTabItem _SelectedCycleItem;
        /// <summary>
        /// Tab currently shown. Initialize clears it and then selects the first tab when at least
        /// one was built.
        /// </summary>
        public PressureDataTabItem SelectedCycleItem
        {
            get { return _SelectedCycleItem; }
            set
            {

                SetPropertyValue<PressureDataTabItem>(ref _SelectedCycleItem, value, "SelectedCycleItem");
            }
        }

        #endregion

        #endregion

        #region 构造函数

        /// <summary>
        /// The collections are created before Initialize runs, because Initialize clears
        /// SourcePressureData and adds to BindingPressureData without creating them.
        /// </summary>
        public DigitalPressureGauge_TestData(PressureGaugeInfo pGaugeInfo, PressureCalibrationProfile profile, AccuracyGradesSetting accuracy)
            : base(pGaugeInfo, profile, accuracy)
        {
            BindingPressureData = new ObservableCollection<PressureDataTabItem>();
            SourcePressureData = new ObservableCollection<DigitalPressureGaugeSetPointData>();
            Initialize();//初始化
        }

        #endregion

        #region 方法

        #region 打开路径Path时，binding恢复时

        /// <summary>
        /// 绑定更新时，部分数据需要重新计算
        /// </summary>
        public override void Initialize()
        {
            // Display precision of the gauge readings is derived from the gauge resolution.
            // Rounding in deviations, hysteresis and display strings all uses it.
            UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(((PressureGaugeInfo)UUTInfo).Resolution);
            ReferenceDecimalDigits = UUTDecimalDigits + 1; //参考值小数位数比被检值多一位，参考值10取1000，被检值10取100

            // Rebuilding discards any existing readings, because every point below is a new
            // object, so the verdict returns to its initial state.
            TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            if (BindingPressureData != null)
                BindingPressureData.Clear();
            SourcePressureData.Clear();
            SelectedCycleItem = null;
            if (Profile != null)
            {
                if (Profile.TestProgramPoints != null)
                {
                    // For Cycles = 2 and three test points, this yields six objects with
                    // (CycleIndex, SequenceNumber) of (1,1),(1,2),(1,3),(2,1),(2,2),(2,3), in that
                    // order in SourcePressureData.
                    for (int i = 0; i < Profile.Cycles; i++)
                    {
                        int sequenceNumber = 0;
                        PressureDataTabItem cycleTabItem = new PressureDataTabItem(i);//初始化Cycle界面
                        cycleTabItem.CyclePressureData = new ObservableCollection<SetPointDataBase>(); //初始化某Cycle界面包含的点,重复打开Path时需要重新设置。 

                        for (int pointIndex = 0; pointIndex < Profile.TestProgramPoints.Count; pointIndex++) //通过测试点设置测试数据
                        {
                            //往数据源里装压力点                        
                            DigitalPressureGaugeSetPointData pressureSetPointData =
                                new DigitalPressureGaugeSetPointData(this, Profile.TestProgramPoints[pointIndex]);
                            pressureSetPointData.CycleIndex = i + 1; //从1开始
                            pressureSetPointData.SequenceNumber = ++sequenceNumber; //从1开始 

                            // Each new point is cleared before it is shown, so no reading fields
                            // carry over from the profile point.
                            pressureSetPointData.ClearTestData();

                            SourcePressureData.Add(pressureSetPointData); //添加到原始数据集合
                            cycleTabItem.CyclePressureData.Add(pressureSetPointData);
                        }

                        BindingPressureData.Add(cycleTabItem);//初始化界面显示
                    }
                }
            }

            if (Profile != null)
            {
                // The first tab is selected only when at least one cycle was built. Cycles > 0
                // alone is not enough, because null TestProgramPoints builds no tabs.
                if (BindingPressureData != null && BindingPressureData.Count > 0)
                    SelectedCycleItem = BindingPressureData[0];
            }

            // The grouping key must match the CycleIndex property name on the set point objects.
            GroupedTestDataList = CreateGroupedTestDataList(SourcePressureData, "CycleIndex");
        }

        /// <summary>
        /// Any division method other than OneWay, including Symmetric, is paired as round trip. A
        /// null profile yields an empty collection.
        /// </summary>
        public ObservableCollection<RoundTripDigitalPressureGaugeSetPointData> ConvertToSymmetricPressureData(TestDataBase testData)
        {
            if (Profile != null)
            {
                if (Profile.DivisionMethod == CalibrationPointDivisionMethod.OneWay)
                {
                    return ConvertToOneWayPressureData(testData);
                }
                else
                {
                    return ConvertToRoundTripPressureData(testData);
                }
            }
            else
                return new ObservableCollection<RoundTripDigitalPressureGaugeSetPointData>();
        }

        /// <summary>
        /// Builds one record per up/down pair in each cycle. Max over CycleIndex gives the cycle
        /// count and Max over SequenceNumber gives the points per cycle, so SourcePressureData must
        /// be non-empty, because Max throws on an empty sequence. The record's CycleIndex is the
        /// 0-based loop index, while the source points use 1-based values.
        /// </summary>
        public ObservableCollection<RoundTripDigitalPressureGaugeSetPointData> ConvertToRoundTripPressureData(TestDataBase testData)
        {
            int cyclesMaximum = SourcePressureData.Max(spData => spData.CycleIndex);
            int totalCount = SourcePressureData.Max(spData => spData.SequenceNumber);
            ObservableCollection<RoundTripDigitalPressureGaugeSetPointData> dataTotal = new ObservableCollection<RoundTripDigitalPressureGaugeSetPointData>();
            for (int i = 0; i < cyclesMaximum; i++)
            {
                ObservableCollection<RoundTripDigitalPressureGaugeSetPointData> dataOfSingleCycle = new ObservableCollection<RoundTripDigitalPressureGaugeSetPointData>();
                // In the FSP range type, negative and non-negative set points are paired
                // separately, each group first-with-last. For a cycle of -1,-0.5,-0.5,-1,0,5,5,0
                // this gives pairs (-1,-1),(-0.5,-0.5),(0,0),(5,5).
                if (((PressureCalibrationProfile)Profile).Range.RangeType == PressureRangeType.FSP)
                {
                    ObservableCollection<DigitalPressureGaugeSetPointData> negativeDataOfSingleCycle = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                    ObservableCollection<DigitalPressureGaugeSetPointData> positiveDataOfSingleCycle = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                    // Walks only this cycle's slice of the flat list, from i*totalCount up to but
                    // not including (i+1)*totalCount.
                    for (int j = i * totalCount; j < ((i + 1) * totalCount); j++)
                    {
                        if (SourcePressureData[j].SetPoint < 0)
                        {
                            negativeDataOfSingleCycle.Add(SourcePressureData[j]);
                        }
                        else
                        {
                            positiveDataOfSingleCycle.Add(SourcePressureData[j]);
                        }
                    }
                    // Integer division leaves the middle point of an odd-sized group without a
                    // record.
                    for (int k = 0; k < negativeDataOfSingleCycle.Count / 2; k++)
                    {
                        DigitalPressureGaugeSetPointData upData = negativeDataOfSingleCycle[k];
                        DigitalPressureGaugeSetPointData downData = negativeDataOfSingleCycle[negativeDataOfSingleCycle.Count - 1 - k];
                        RoundTripDigitalPressureGaugeSetPointData roundData = new RoundTripDigitalPressureGaugeSetPointData(testData, upData, downData);
                        roundData.SequenceNumber = upData.SequenceNumber;
                        roundData.CycleIndex = i;
                        dataOfSingleCycle.Add(roundData);
                    }
                    for (int k = 0; k < positiveDataOfSingleCycle.Count / 2; k++)
                    {
                        DigitalPressureGaugeSetPointData upData = positiveDataOfSingleCycle[k];
                        DigitalPressureGaugeSetPointData downData = positiveDataOfSingleCycle[positiveDataOfSingleCycle.Count - 1 - k];
                        RoundTripDigitalPressureGaugeSetPointData roundData = new RoundTripDigitalPressureGaugeSetPointData(testData, upData, downData);
                        roundData.SequenceNumber = upData.SequenceNumber;
                        roundData.CycleIndex = i;
                        dataOfSingleCycle.Add(roundData);
                    }
                    // Applied per cycle, before the records are appended, so it sees only this
                    // cycle's records.
                    SequencingService.SetCollectionSequence<RoundTripDigitalPressureGaugeSetPointData>(dataOfSingleCycle);
                }
                else
                {
                    //设置往返示值误差过程 Up'' - Up' + Down' - Down''
                    for (int j = 0; j < totalCount / 2; j++)
                    {
                        // Point j is paired with its mirror totalCount-1-j. For set points
                        // 0,5,10,10,5,0 the pairs are (0,0),(5,5),(10,10), and the records take
                        // sequence numbers 1,2,3 from the up points.
                        DigitalPressureGaugeSetPointData upData = SourcePressureData[(i * totalCount) + j];
                        DigitalPressureGaugeSetPointData downData = SourcePressureData[(i * totalCount) + totalCount - 1 - j];
                        RoundTripDigitalPressureGaugeSetPointData roundData = new RoundTripDigitalPressureGaugeSetPointData(testData, upData, downData);
                        roundData.SequenceNumber = upData.SequenceNumber;
                        roundData.CycleIndex = i;

                        dataOfSingleCycle.Add(roundData);
                    }
                    // adjust the sequences of data point
                    SequencingService.SetCollectionSequence<RoundTripDigitalPressureGaugeSetPointData>(dataOfSingleCycle);
                }
                dataOfSingleCycle.ToList().ForEach(t => dataTotal.Add(t));
            }
            return dataTotal;
        }

        /// <summary>
        /// Same slicing as the round-trip method, but every point becomes its own record with a
        /// null down point, so no point is dropped for an odd count. SourcePressureData must also
        /// be non-empty here.
        /// </summary>
        public ObservableCollection<RoundTripDigitalPressureGaugeSetPointData> ConvertToOneWayPressureData(TestDataBase testData)
        {
            int cyclesMaximum = SourcePressureData.Max(spData => spData.CycleIndex);
            int totalCount = SourcePressureData.Max(spData => spData.SequenceNumber);
            ObservableCollection<RoundTripDigitalPressureGaugeSetPointData> dataTotal = new ObservableCollection<RoundTripDigitalPressureGaugeSetPointData>();
            for (int i = 0; i < cyclesMaximum; i++)
            {
                ObservableCollection<RoundTripDigitalPressureGaugeSetPointData> dataOfSingleCycle = new ObservableCollection<RoundTripDigitalPressureGaugeSetPointData>();
                // The FSP range type lists negative set points before non-negative ones, keeping
                // their order within each group.
                if (((PressureCalibrationProfile)Profile).Range.RangeType == PressureRangeType.FSP)
                {
                    ObservableCollection<DigitalPressureGaugeSetPointData> negativeDataOfSingleCycle = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                    ObservableCollection<DigitalPressureGaugeSetPointData> positiveDataOfSingleCycle = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                    for (int j = i * totalCount; j < ((i + 1) * totalCount); j++)
                    {
                        if (SourcePressureData[j].SetPoint < 0)
                        {
                            negativeDataOfSingleCycle.Add(SourcePressureData[j]);
                        }
                        else
                        {
                            positiveDataOfSingleCycle.Add(SourcePressureData[j]);
                        }
                    }
                    for (int k = 0; k < negativeDataOfSingleCycle.Count; k++)
                    {
                        DigitalPressureGaugeSetPointData upData = negativeDataOfSingleCycle[k];
                        RoundTripDigitalPressureGaugeSetPointData roundData = new RoundTripDigitalPressureGaugeSetPointData(testData, upData, null);
                        roundData.SequenceNumber = upData.SequenceNumber;
                        roundData.CycleIndex = i;
                        dataOfSingleCycle.Add(roundData);
                    }
                    for (int k = 0; k < positiveDataOfSingleCycle.Count; k++)
                    {
                        DigitalPressureGaugeSetPointData upData = positiveDataOfSingleCycle[k];
                        RoundTripDigitalPressureGaugeSetPointData roundData = new RoundTripDigitalPressureGaugeSetPointData(testData, upData, null);
                        roundData.SequenceNumber = upData.SequenceNumber;
                        roundData.CycleIndex = i;
                        dataOfSingleCycle.Add(roundData);
                    }
                    SequencingService.SetCollectionSequence<RoundTripDigitalPressureGaugeSetPointData>(dataOfSingleCycle);
                }
                else
                {
                    for (int j = 0; j < totalCount; j++)
                    {
                        DigitalPressureGaugeSetPointData upData = SourcePressureData[(i * totalCount) + j];
                        RoundTripDigitalPressureGaugeSetPointData roundData = new RoundTripDigitalPressureGaugeSetPointData(testData, upData, null);
                        roundData.SequenceNumber = upData.SequenceNumber;
                        roundData.CycleIndex = i;

                        dataOfSingleCycle.Add(roundData);
                    }
                    // adjust the sequences of data point
                    SequencingService.SetCollectionSequence<RoundTripDigitalPressureGaugeSetPointData>(dataOfSingleCycle);
                }
                dataOfSingleCycle.ToList().ForEach(t => dataTotal.Add(t));
            }
            return dataTotal;
        }

        #endregion

        #region 导入数据，保存数据时需要使用的

        /// <summary>
        /// 清除数据显示
        /// </summary>
        public override void Clear()
        {
            // Only the point collections and the selection are reset. The maximum-error values,
            // their strings and the verdict are left as they were.
            if (BindingPressureData != null)
                BindingPressureData.Clear();
            SourcePressureData.Clear();
            SelectedCycleItem = null;
        }

        /// <summary>
        /// 检查测试数据是否合法
        /// </summary>
        /// <returns></returns>
        public override bool IsValidData()
        {
            // An empty or null list is invalid. Otherwise every point is checked without stopping
            // early, so each one gets evaluated even after a failure.
            if (SourcePressureData == null || SourcePressureData.Count == 0)
                return false;
            bool state = true;
            foreach (DigitalPressureGaugeSetPointData spData in SourcePressureData)
            {
                if (!spData.ValidData())
                {
                    state = false;
                }
            }
            return state;
        }

        /// <summary>
        /// 把用户输入的设备读数实际写入spData对应实际数值项，避免数据类型错误
        /// </summary>
        public override void AssignmentData()
        {
            // Converts the typed strings into numbers before validation or calculation.
            // double.TryParse uses the current culture. A failed parse is stored as NaN and not
            // the 0 that TryParse writes out, so ValidSingleSetPoint later rejects the point.
            if (SourcePressureData == null)
                return;

            for (int i = 0; i < SourcePressureData.Count; i++)
            {
                double value = double.NaN;
                if (double.TryParse(SourcePressureData[i].RefValueString, out value))
                    SourcePressureData[i].RefValue = value;
                else
                    SourcePressureData[i].RefValue = double.NaN;

                if (double.TryParse(SourcePressureData[i].UUTValueString, out value))
                    SourcePressureData[i].UUTValue = value;
                else
                    SourcePressureData[i].UUTValue = double.NaN;
            }
        }

        #endregion

        #region 计算数据，测试项全项测试中比较

        /// <summary>
        /// 计算
        /// </summary>
        /// <returns></returns>
        public override bool Calculate()
        {
            bool state = true;

            // 修正所有压力点的压力值
            Profile.RoundSetPoint(SourcePressureData.Select(t => t.CalibrationPoint), this);

            //单项计算，最后计算示值误差
            foreach (DigitalPressureGaugeSetPointData pressureData in SourcePressureData)
            {
                // Every point is calculated even after one fails. A single failed point makes the
                // whole item UnPass.
                if (!pressureData.Calculate())
                {
                    state = false;
                }
            }

            // The span is the absolute difference of the range ends, so a range given high-to-low
            // still yields a positive span. A zero span makes the percentages infinite or NaN
            // without throwing, because the arithmetic is on doubles.
            double spanValue = Math.Abs((((DigitalPressureGaugeInfo)UUTInfo).Range.Up.P - ((DigitalPressureGaugeInfo)UUTInfo).Range.Down.P));
            MaxReadingErrorPercent = MaxHysteresisErrorPercent = Double.NaN;
            if (TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                MaxReadingError = GetMaxReadingError();
                // For a range of 0 to 10 and a maximum deviation of -0.05, this gives -0.5.
                MaxReadingErrorPercent = MaxReadingError / spanValue * 100.0;
            }
            // Hysteresis is computed only for Symmetric division, because it needs each point to
            // have a matching return point.
            if (Profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric)
            {
                MaxHysteresisError = GetMaxHysteresisError();
                MaxHysteresisErrorPercent = MaxHysteresisError / spanValue * 100.0;
            }

            //判断结果
            TestResult = TestItemOfReadingError = state ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;

            // Always returns true. The pass/fail outcome is in TestResult and
            // TestItemOfReadingError, so callers must read those.
            return true;
        }

        /// <summary>
        /// 数据是否通过(不包括Cycle)
        /// </summary>
        /// <returns></returns>
        public override bool GetIsDataCalcPass()
        {
            // A one-element list is tested with All, so only the reading-error item is judged.
            // Pass, NotCalibration and InCalibration count as passing, and any other status, such
            // as UnPass, fails.
            bool pass = new List<CalibrationRecordTestItemStatus> { this.TestItemOfReadingError }.All(
                delegate(CalibrationRecordTestItemStatus b)
                {
                    return (b == CalibrationRecordTestItemStatus.Pass
                            || b == CalibrationRecordTestItemStatus.NotCalibration
                            || b == CalibrationRecordTestItemStatus.InCalibration);
                }
            );
            return pass;
        }

        /// <summary>
        /// 是否通过
        /// </summary>
        /// <returns></returns>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            // The overall result is the reading-error item alone.
            return TestItemOfReadingError;
        }

        /// <summary>
        /// 获得未通过项目
        /// </summary>
        /// <returns></returns>
        public override string GetNoPassItem()
        {
            // Always returns an empty string.
            return "";
        }

        /// <summary>
        /// 数据关联
        /// </summary>
        public override void DataMapping()
        {
            // Points built by Initialize already get this instance through their constructor. This
            // re-links points that arrived another way, for example a collection assigned through
            // SourcePressureData.
            if (SourcePressureData != null)
            {
                foreach (DigitalPressureGaugeSetPointData pressureSetPointData in SourcePressureData)
                {
                    pressureSetPointData.TestData = this;
                }
            }
        }

        #endregion

        #region 单点

        /// <summary>
        /// 返回测量点的示值误差极限值
        /// </summary>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            // The limit comes from the gauge info, using both the nominal set point and the
            // reference reading. A point of another type becomes null through the 'as' cast, and
            // accessing its members throws.
            PressureGaugeInfo uutInfo = (PressureGaugeInfo)UUTInfo;
            DigitalPressureGaugeSetPointData data = spData as DigitalPressureGaugeSetPointData;

            return uutInfo.GetTolerance(data.SetPoint, data.RefValue);
        }

        /// <summary>
        /// 对测试数据进行初始化
        /// </summary>
        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
            DigitalPressureGaugeSetPointData pressureSPData = spData as DigitalPressureGaugeSetPointData;
            // Numeric results go back to NaN, strings to empty, and Passed/IsValidData to null,
            // which marks them as not yet evaluated rather than as failed.
            pressureSPData.RefValue = pressureSPData.UUTValue = pressureSPData.Deviation = pressureSPData.Tolerance = Double.NaN;
            pressureSPData.RefValueString = pressureSPData.UUTValueString = pressureSPData.ToleranceString = pressureSPData.DeviationString = pressureSPData.CalibrationState = pressureSPData.DeviationPercentString = "";
            pressureSPData.Passed = pressureSPData.IsValidData = null;
            pressureSPData.TAR = Double.NaN;
            pressureSPData.TARString = "";
        }

        /// <summary>
        /// 数据合法性检查
        /// </summary>
        /// <param name="spData"></param>
        /// <returns>合法=true,非法=false</returns>
        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            DigitalPressureGaugeSetPointData pressureData = spData as DigitalPressureGaugeSetPointData;

            // A point is valid only when the set point, reference and UUT readings are all
            // numbers. A single NaN, for example from a failed parse in AssignmentData, makes it
            // invalid, and the result is also stored in IsValidData.
            List<double> doubleItems = new List<double>();
            doubleItems.Add(pressureData.SetPoint);
            doubleItems.Add(pressureData.RefValue);
            doubleItems.Add(pressureData.UUTValue);

            //检查压力值基本合法性
            pressureData.IsValidData = PressureDataCalculator.ContainNaN(doubleItems) ? false : true;

            return (bool)pressureData.IsValidData;
        }

        /// <summary>
        /// 单点计算
        /// </summary>
        /// <returns>计算成功 = true, 计算失败 = false</returns>
        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            if (!ValidSingleSetPoint(spData))
            {
                //三个值中只要有一个NaN，就无法计算，所以，三个值中任何一个不合法所要做的操作是clear其他两个计算得出的testResult,此部分放在调用一方来做
                return false;
            }

            DigitalPressureGaugeSetPointData pressureData = spData as DigitalPressureGaugeSetPointData;
            pressureData.Tolerance = Math.Round(GetSingleSetPointTolerance(spData), 8); //要先算出这两个值，因为后面判定数据合法与否用到这两个值
            // The reference is rounded to one more digit than the UUT before subtraction. With
            // UUTDecimalDigits 2, a reference of 4.9987 becomes 4.999, a UUT of 5.01 gives 0.011,
            // and rounding to 2 digits gives 0.01.
            pressureData.Deviation = DecimalDigitsRound.RoundDouble(pressureData.UUTValue - DecimalDigitsRound.RoundDouble(pressureData.RefValue, this.ReferenceDecimalDigits), UUTDecimalDigits);

            //测量点判定
            pressureData.Passed = Math.Abs(pressureData.Deviation) <= Math.Abs(pressureData.Tolerance) ? true : false;

            pressureData.RefValueString = DecimalDigitsRound.Round(pressureData.RefValue, this.ReferenceDecimalDigits);
            pressureData.UUTValueString = DecimalDigitsRound.Round(pressureData.UUTValue, UUTDecimalDigits);

            //界面显示公差
            pressureData.ToleranceString = "±" + pressureData.Tolerance.ToString();

            pressureData.DeviationString = DecimalDigitsRound.RoundDeviation45(pressureData.Deviation, this.UUTDecimalDigits);

            //计算误差百分数,Value是百分数，不要算％
            DigitalPressureGaugeInfo pressGaugeInfo = (DigitalPressureGaugeInfo)UUTInfo;
            // The percentage uses the full span of the gauge range. A deviation of 0.01 on a range
            // of 0 to 10 gives 0.1, with no percent sign added here.
            pressureData.DeviationPercent = pressureData.Deviation / Math.Abs(pressGaugeInfo.Range.Up.P - pressGaugeInfo.Range.Down.P) * 100.0;

            // Passed is always set above when the point is valid, so reading .Value here is safe
            // from a null.
            pressureData.CalibrationState = pressureData.Passed.Value ? LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PASS") : LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_UNPASS");

            // Handled by the base class with the range unit, reference value and tolerance, after
            // the point's own results are complete.
            CalcReferenceAccuracy(spData, pressGaugeInfo.Range.Unit, pressureData.RefValue, pressureData.Tolerance);
            return pressureData.Passed.Value;
        }

        /// <summary>
        /// 返回cycle的检定点 
        /// </summary>
        public DigitalPressureGaugeSetPointData this[int cycleIndex, int pointIndex]
        {
            get
            {
                // Only the upper bounds are checked, and the point index is checked against the
                // profile's point count, which matches each tab's size only while the profile is
                // unchanged since Initialize. Out-of-range reads return null, and a negative index
                // throws from the collection.
                if (cycleIndex < BindingPressureData.Count && pointIndex < Profile.TestProgramPoints.Count)
                    return BindingPressureData[cycleIndex].CyclePressureData[pointIndex] as DigitalPressureGaugeSetPointData;
                return null;
            }
            set
            {
                // Out-of-range writes are ignored. Only the tab's collection is changed;
                // SourcePressureData still holds the previous object at its flat position.
                if (cycleIndex < BindingPressureData.Count && pointIndex < Profile.TestProgramPoints.Count)
                {
                    BindingPressureData[cycleIndex].CyclePressureData[pointIndex] = value;
                }
            }
        }

        #endregion

        /// <summary>
        /// Keeps the deviation with the largest absolute value but returns it with its sign. For
        /// deviations 0.02, -0.05 and 0.03 it returns -0.05. NaN deviations never win the
        /// comparison, and an all-NaN list returns 0.
        /// </summary>
        public double GetMaxReadingError()
        {
            double max = 0.0;
            foreach (DigitalPressureGaugeSetPointData spData in SourcePressureData)
            {
                if (Math.Abs(spData.Deviation) > Math.Abs(max))
                {
                    max = spData.Deviation;
                }
            }
            return max;
        }

        /// <summary>
        /// Pairs point j of each cycle with its mirror totalCount-1-j, the same way the round-trip
        /// conversion does. It needs a non-empty SourcePressureData for Max. It returns the largest
        /// absolute difference between the up and down errors.
        /// </summary>
        public double GetMaxHysteresisError()
        {
            double max_HystersisError = 0.0;

            int cyclesMaximum = SourcePressureData.Max(spData => spData.CycleIndex);
            int totalCount = SourcePressureData.Max(spData => spData.SequenceNumber);

            for (int i = 0; i < cyclesMaximum; i++)
            {
                for (int j = 0; j < totalCount / 2; j++)
                {
                    DigitalPressureGaugeSetPointData upData = SourcePressureData[(i * totalCount) + j];
                    DigitalPressureGaugeSetPointData downData = SourcePressureData[(i * totalCount) + totalCount - 1 - j];
                    // If a mirrored pair does not share a set point, the points are not a
                    // symmetric up/down sequence. The method then returns NaN at once, which shows
                    // as "/".
                    if (upData.SetPoint != downData.SetPoint)
                    {
                        return Double.NaN;
                    }
                    // Compares up and down errors with the references rounded as in
                    // CalculateSingleSetPoint. For UUT readings of 5.02 (up) and 5.05 (down) and
                    // references of 5.000 and 5.001, the value is |-0.03 + 0.001| = 0.029, which
                    // rounds to 0.03 at two digits.
                    double hystersisError = DecimalDigitsRound.RoundDouble(
                        Math.Abs(upData.UUTValue 
                        - downData.UUTValue 
                        - (DecimalDigitsRound.RoundDouble(upData.RefValue, ReferenceDecimalDigits) - DecimalDigitsRound.RoundDouble(downData.RefValue, ReferenceDecimalDigits))), UUTDecimalDigits);
                    if (max_HystersisError < Math.Abs(hystersisError))
                        max_HystersisError = Math.Abs(hystersisError);
                }
            }
            return max_HystersisError;
        }

        #endregion
    }
}
