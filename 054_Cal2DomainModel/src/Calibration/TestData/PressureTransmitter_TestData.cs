/*
 * Holds a pressure transmitter's calibration test data and works out its readings, deviations,
 * tolerances and the largest reading and hysteresis errors. Initialize builds one set-point record
 * per program point per cycle, in cycle-major order. The same record objects go into a flat
 * SourcePressureData list and into one display tab per cycle. The pairing and hysteresis routines
 * rely on that layout and index the flat list as cycle × points-per-cycle + position. The usual
 * flow is AssignmentData to parse the entered strings into numbers, then Calculate to round set
 * points, calculate every record, and fill in the maxima and the pass status.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Data;

using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Core.Services;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Util;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// The binding tabs, the grouped view and the selected tab are NonSerialized, so they come back
    /// null after deserialization; only SourcePressureData and the scalar results carry the records
    /// across.
    /// </summary>
    [Serializable]
    public class PressureTransmitter_TestData : TestDataBase
    {
        public PressureTransmitter_TestData(PressureTransmitterInfo ptInfo, PressureCalibrationProfile profile, AccuracyGradesSetting accuracy)
            : base(ptInfo, profile, accuracy)
        {
            // Both collections must exist before Initialize runs, because it clears
            // SourcePressureData without a null check and adds to both lists.
            this.BindingPressureData = new ObservableCollection<PressureDataTabItem>();
            this.SourcePressureData = new ObservableCollection<PressureTransmitterSetPointData>();

            this.Initialize();
        }

        /// <summary>
        /// 被检项误差项结果
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfReadingError
        {
            get { return _TestItemOfReadingError; }
            set
            {
                SetPropertyValue<CalibrationRecordTestItemStatus>(ref _TestItemOfReadingError, value,
                 () => TestItemOfReadingError);
            }
        }
        /// <summary>
        /// Starts as InCalibration, which GetIsDataCalcPass counts as passing, until Calculate
        /// replaces it with Pass or UnPass.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;

        /// <summary>
        /// 最大误差
        /// </summary>
        public double MaxReadingError
        {
            get { return _MaxReadingError; }
            set
            {
                PressureTransmitterInfo ptInfo = this.UUTInfo as PressureTransmitterInfo;

                // NaN is shown as "/". Any other value is rounded by DecimalDigitsRound.Round to
                // UUTDecimalDigits, and the output signal's unit text is appended.
                if (double.IsNaN(value))
                    MaxReadingErrorString = "/";
                else
                    MaxReadingErrorString = DecimalDigitsRound.Round(value, UUTDecimalDigits) 
                        + (this.UUTInfo as PressureTransmitterInfo).OutputSignal.Unit.ToString();

                // Only the text goes through SetPropertyValue; the number is stored directly, so
                // bindings that must follow this value should bind to MaxReadingErrorString.
                _MaxReadingError = value;
            }
        }
        private double _MaxReadingError;

        public string MaxReadingErrorString
        {
            get
            {
                return _MaxReadingErrorString;
            }
            set
            {
                SetPropertyValue<string>(ref _MaxReadingErrorString, value, "MaxReadingErrorString");
            }
        }
        private string _MaxReadingErrorString;

        public double MaxReadingErrorPercent
        {
            //最大误差（带百分号）
            get
            {
                return _MaxReadingErrorPercent;
            }
            set
            {
                // NaN shows "/"; otherwise GetBindingValue formats the value with 2 digits and the
                // "%" suffix, so the text is in place before the number's change is raised.
                if (double.IsNaN(value))
                    MaxReadingErrorPercentString = "/";
                else
                    MaxReadingErrorPercentString = DecimalDigitsRound.GetBindingValue(value, 2, "%");

                SetPropertyValue<double>(ref _MaxReadingErrorPercent, value, "MaxReadingErrorPercent");
            }
        }
        private double _MaxReadingErrorPercent;

        public string MaxReadingErrorPercentString
        {
            get
            {
                return _MaxReadingErrorPercentString;
            }
            set
            {
                SetPropertyValue<string>(ref _MaxReadingErrorPercentString, value, "MaxReadingErrorPercentString");
            }
        }
        private string _MaxReadingErrorPercentString;

        /// <summary>
        /// 最大迟滞误差
        /// </summary>
        public double MaxHysteresisError
        {
            get { return _MaxHysteresisError; }
            set
            {
                PressureTransmitterInfo ptInfo = this.UUTInfo as PressureTransmitterInfo;

                // Same formatting rule as MaxReadingError: "/" for NaN, otherwise the value
                // rounded to UUTDecimalDigits followed by the output signal unit.
                if (double.IsNaN(value))
                    MaxHysteresisErrorString = "/";
                else
                    MaxHysteresisErrorString = DecimalDigitsRound.Round(value, UUTDecimalDigits)
                        + (this.UUTInfo as PressureTransmitterInfo).OutputSignal.Unit.ToString();

                _MaxHysteresisError = value;
            }
        }
        private double _MaxHysteresisError;

        public string MaxHysteresisErrorString
        {
            get
            {
                return _MaxHysteresisErrorString;
            }
            set
            {
                SetPropertyValue<string>(ref _MaxHysteresisErrorString, value, "MaxHysteresisErrorString");
            }
        }
        private string _MaxHysteresisErrorString;

        public double MaxHysteresisErrorPercent
        {
            //最大迟滞误差（带百分号）
            get
            {
                return _MaxHysteresisErrorPercent;
            }
            set
            {
                // Same as MaxReadingErrorPercent: "/" for NaN, otherwise 2 digits with a "%"
                // suffix, set before the number itself.
                if (double.IsNaN(value))
                    MaxHysteresisErrorPercentString = "/";
                else
                    MaxHysteresisErrorPercentString = DecimalDigitsRound.GetBindingValue(value, 2, "%");

                SetPropertyValue<double>(ref _MaxHysteresisErrorPercent, value, "MaxHysteresisErrorPercent");
            }
        }
        private double _MaxHysteresisErrorPercent;

        public string MaxHysteresisErrorPercentString
        {
            get
            {
                return _MaxHysteresisErrorPercentString;
            }
            set
            {
                SetPropertyValue<string>(ref _MaxHysteresisErrorPercentString, value, "MaxHysteresisErrorPercentString");
            }
        }
        private string _MaxHysteresisErrorPercentString;

        /// <summary>
        /// 用于绑定的试验数据表
        /// </summary>
        public ObservableCollection<PressureDataTabItem> BindingPressureData
        {
            get
            {
                return _BindingPressureData;
            }
            set
            {
                this.SetPropertyValue<ObservableCollection<PressureDataTabItem>>(ref this._BindingPressureData, value, "BindingPressureData");
            }
        }
        /// <summary>
        /// One tab per cycle. Each tab's CyclePressureData holds the same record objects as
        /// SourcePressureData, so an edit made through a tab shows up in the flat list too.
        /// </summary>
        [NonSerialized]
        private ObservableCollection<PressureDataTabItem> _BindingPressureData;

        /// <summary>
        /// 原始压力数据数据集合
        /// </summary>
        public ObservableCollection<PressureTransmitterSetPointData> SourcePressureData
        {
            get { return _SourcePressureData; }
            set
            {
                SetPropertyValue<ObservableCollection<PressureTransmitterSetPointData>>(ref _SourcePressureData, value, "SourcePressureData");
            }
        }
        /// <summary>
        /// The flat list of all records in cycle-major order. CycleIndex starts at 1 for each
        /// cycle, and SequenceNumber restarts at 1 within each cycle.
        /// </summary>
        private ObservableCollection<PressureTransmitterSetPointData> _SourcePressureData;
        /// <summary>
        /// 按设定压力分组的测试数据
        /// </summary>
        public ListCollectionView GroupedTestDataList
        {
            // Rebuilt at the end of Initialize from SourcePressureData, using the "CycleIndex"
            // property name for grouping.
            get
            {
                return this._GroupedTestDataList;
            }
            set
            {
                this.SetPropertyValue<ListCollectionView>(ref this._GroupedTestDataList, value, "GroupedTestDataList");
            }
        }
        [NonSerialized]
        private ListCollectionView _GroupedTestDataList;

        /// <summary>
        /// Initialize sets this to the first tab, and Clear sets it back to null.
        /// </summary>
        public PressureDataTabItem SelectedCycleItem
        {
            get
            {
                return this._SelectedCycleItem;
            }
            set
            {
                this.SetPropertyValue<PressureDataTabItem>(ref this._SelectedCycleItem, value, "SelectedCycleItem");
            }
        }
        [NonSerialized]
        private PressureDataTabItem _SelectedCycleItem;

        /// <summary>
        /// 初始化数据对象
        /// </summary>
        public override void Initialize()
        {
            // 取得产品显示的小数位数
            PressureTransmitterInfo ptInfo = this.UUTInfo as PressureTransmitterInfo;
            // Reference values are kept one digit finer than the UUT. For example, if
            // GetDataDigits returns 3 for the resolution, reference values are rounded and shown
            // with 4 digits.
            UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(ptInfo.Resolution);
            ReferenceDecimalDigits = UUTDecimalDigits + 1;

            // Resets the status so a re-initialized set of records starts out uncalculated.
            TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;

            #region 初始化

            if (BindingPressureData != null)
                BindingPressureData.Clear();

            // Old records are removed before new ones are built, so calling Initialize again
            // replaces the data instead of appending to it.
            SourcePressureData.Clear();
            SelectedCycleItem = null;
            

            // With no profile or no program points, no records or tabs are created and both lists
            // stay empty.
            if (Profile != null && Profile.TestProgramPoints != null)
            {
                // The tab takes the zero-based cycle number i, while its records get the one-based
                // CycleIndex i + 1.
                for (int i = 0; i < Profile.Cycles; i++)
                {
                    // Numbering restarts for each cycle. With 2 cycles of 5 points,
                    // SourcePressureData gets 10 records: indexes 0–4 are cycle 1 with sequence
                    // 1–5, and indexes 5–9 are cycle 2 with sequence 1–5.
                    int sequenceNumber = 0;

                    PressureDataTabItem item = new PressureDataTabItem(i);
                    item.CyclePressureData = new ObservableCollection<SetPointDataBase>();

                    for (int j = 0; j < Profile.TestProgramPoints.Count; j++)
                    {
                        PressureTransmitterSetPointData data = new PressureTransmitterSetPointData(this, Profile.TestProgramPoints[j]);
                        data.CycleIndex = i + 1;
                        data.SequenceNumber = ++sequenceNumber;
                        // Each new record starts with its test values cleared before it is shown.
                        data.ClearTestData();
                        SourcePressureData.Add(data);//自动显示在页面上

                        item.CyclePressureData.Add(data);
                    }
                    BindingPressureData.Add(item);
                }
            }

            // Null TestProgramPoints adds no tabs even when Cycles > 0, so the count is checked.
            if (Profile != null && BindingPressureData.Count > 0)
                SelectedCycleItem = BindingPressureData[0];
            #endregion

            // Grouping runs after the lists are filled, so the view covers the records just built.
            GroupedTestDataList = CreateGroupedTestDataList(SourcePressureData, "CycleIndex");//计算对称点需要按循环序号分组压力数据
        }

        /// <summary>
        /// 将SourcePressureData数据转换为对称数据。根据不同压力分度，处理方式不同(例如，双向分度：-0.1到+0.1Kpa,0到+10Kpa)
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<RoundTripPressureTransmitterSetPointData> ConvertToSymmetricPressureData(TestDataBase testData)
        {
            #region 格式转换

            // A OneWay division gives one entry per record. Every other division method gives
            // mirrored up/down pairs. With no profile, the result is an empty collection. The
            // testData argument is handed to each entry, not this object.
            if (Profile != null)
            {
                if (Profile.DivisionMethod == CalibrationPointDivisionMethod.OneWay)
                {
                    return ConvertToOneWayPressureData(testData);//单向转化
                }
                else
                {
                    return ConvertToRoundTripPressureData(testData);//对称转化
                }
            }
            else
                return new ObservableCollection<RoundTripPressureTransmitterSetPointData>();

            
            #endregion
        }

        /// <summary>
        /// Pairs each cycle's j-th record with its mirror at count − 1 − j, so the rising and
        /// falling passes over the same set point are joined. Cycles is the largest CycleIndex and
        /// count is the largest SequenceNumber, so every cycle must have the same number of records
        /// in the order Initialize builds. If SourcePressureData is empty, Enumerable.Max throws
        /// InvalidOperationException.
        /// </summary>
        public ObservableCollection<RoundTripPressureTransmitterSetPointData> ConvertToRoundTripPressureData(TestDataBase testData)
        {
            #region 在this.SourcePressureData中按循环将数据重新组织，使得SourcePressureData中的数据形成对称的测量点,将形成的测量点写入dataTotal中

            // For example, 3 cycles of 9 points give cycles = 3 and count = 9, and cycle i then
            // covers flat indexes i × 9 through i × 9 + 8.
            int cycles = SourcePressureData.Max(spData => spData.CycleIndex);
            int count = SourcePressureData.Max(spData => spData.SequenceNumber);

            ObservableCollection<RoundTripPressureTransmitterSetPointData> dataTotal = new ObservableCollection<RoundTripPressureTransmitterSetPointData>();

            // The loop index is zero-based, so the pairs get CycleIndex 0, 1, … while the source
            // records use 1, 2, ….
            for (int i = 0; i < cycles; i++)
            {
                ObservableCollection<RoundTripPressureTransmitterSetPointData> dataItem = new ObservableCollection<RoundTripPressureTransmitterSetPointData>();

                // For range type A5, negative and non-negative set points are paired separately,
                // so a negative point is never mirrored against a positive one.
                if ((this.Profile as PressureCalibrationProfile).Range.RangeType == PressureRangeType.A5)
                {
                    #region 双向差压形式分度正负两边应该分别做为对称点计算，不能连续

                    ObservableCollection<PressureTransmitterSetPointData> dataItemMinus = new ObservableCollection<PressureTransmitterSetPointData>();
                    ObservableCollection<PressureTransmitterSetPointData> dataItemPlus = new ObservableCollection<PressureTransmitterSetPointData>();

                    // Scans only this cycle's slice of the flat list, keeping the original order
                    // inside each sign group.
                    for (int j1 = i * count; j1 < (i + 1) * count; j1++)
                    {
                        // A set point of zero counts as non-negative and goes to the plus group.
                        if (this.SourcePressureData[j1].SetPoint < 0)
                        {
                            dataItemMinus.Add(this.SourcePressureData[j1]);
                        }
                        else
                        {
                            dataItemPlus.Add(this.SourcePressureData[j1]);
                        }
                    }

                    //负压对称点
                    for (int j2 = 0; j2 < (dataItemMinus.Count) / 2; j2++)
                    {
                        // Mirrors within the negative group. For a cycle of −0.1, −0.05, 0, 0.05,
                        // 0.1, 0.05, 0, −0.05, −0.1, the minus group is −0.1, −0.05, −0.05, −0.1
                        // and gives the pairs (−0.1, −0.1) and (−0.05, −0.05).
                        PressureTransmitterSetPointData spDataUp = dataItemMinus[j2];
                        PressureTransmitterSetPointData spDataDown = dataItemMinus[dataItemMinus.Count - 1 - j2];//从-1开始，最后一个测量点从0开始
                        RoundTripPressureTransmitterSetPointData dataPoints
                            = new RoundTripPressureTransmitterSetPointData(testData, spDataUp, spDataDown);
                        // The pair takes the sequence number of its rising record.
                        dataPoints.SequenceNumber = spDataUp.SequenceNumber;
                        dataPoints.CycleIndex = i;
                        dataItem.Add(dataPoints);
                    }

                    //正压对称点
                    for (int j3 = 0; j3 < (dataItemPlus.Count) / 2; j3++)
                    {
                        // For the same example, the plus group is 0, 0.05, 0.1, 0.05, 0. It gives
                        // the pairs (0, 0) and (0.05, 0.05); the middle 0.1 has no mirror and is
                        // left out, because 5 / 2 = 2.
                        PressureTransmitterSetPointData spDataUp = dataItemPlus[j3];
                        PressureTransmitterSetPointData spDataDown = dataItemPlus[dataItemPlus.Count - 1 - j3];//从-1开始，最后一个测量点从0开始
                        RoundTripPressureTransmitterSetPointData dataPoints
                            = new RoundTripPressureTransmitterSetPointData(testData, spDataUp, spDataDown);
                        dataPoints.SequenceNumber = spDataUp.SequenceNumber;
                        dataPoints.CycleIndex = i;
                        dataItem.Add(dataPoints);
                    }

                    // Applied to each cycle's list before it is appended, so the sequencing stays
                    // within one cycle.
                    SequencingService.SetCollectionSequence<RoundTripPressureTransmitterSetPointData>(dataItem);

                    #endregion
                }
                else
                {
                    // Pairs by position across the whole cycle. With count = 9, the pairs are
                    // (0,8), (1,7), (2,6) and (3,5), and the middle index 4 is dropped. With count
                    // = 10, the pairs run (0,9) through (4,5).
                    for (int j = 0; j < count / 2; j++)
                    {
                        PressureTransmitterSetPointData spDataUp = this.SourcePressureData[i * count + j];
                        // The indexing assumes the cycle's slice is in program order, which
                        // Initialize provides.
                        PressureTransmitterSetPointData spDataDown = this.SourcePressureData[i * count + count - 1 - j];//从-1开始，最后一个测量点从0开始
                        RoundTripPressureTransmitterSetPointData dataPoints
                            = new RoundTripPressureTransmitterSetPointData(testData, spDataUp, spDataDown);
                        dataPoints.SequenceNumber = spDataUp.SequenceNumber;
                        dataPoints.CycleIndex = i;
                        dataItem.Add(dataPoints);
                    }
                    SequencingService.SetCollectionSequence<RoundTripPressureTransmitterSetPointData>(dataItem);
                }

                // Cycles are appended in order, so dataTotal holds cycle 0's entries, then cycle
                // 1's, and so on.
                dataItem.ToList().ForEach(t => dataTotal.Add(t));
            }

            #endregion 

            return dataTotal;
        }

        /// <summary>
        /// Wraps every record on its own, with a null falling record, so unlike the round-trip
        /// version no middle point is dropped. Cycles and count come from the largest CycleIndex
        /// and SequenceNumber in the same way, and an empty SourcePressureData makes Max throw.
        /// </summary>
        public ObservableCollection<RoundTripPressureTransmitterSetPointData> ConvertToOneWayPressureData(TestDataBase testData)
        {
            #region 在this.SourcePressureData中按循环将数据重新组织，使得SourcePressureData中的数据形成对称的测量点,将形成的数据写入dataTotal中

            int cycles = SourcePressureData.Max(spData => spData.CycleIndex);
            int count = SourcePressureData.Max(spData => spData.SequenceNumber);

            ObservableCollection<RoundTripPressureTransmitterSetPointData> dataTotal = new ObservableCollection<RoundTripPressureTransmitterSetPointData>();

            for (int i = 0; i < cycles; i++)
            {
                ObservableCollection<RoundTripPressureTransmitterSetPointData> dataItem = new ObservableCollection<RoundTripPressureTransmitterSetPointData>();

                // For range type A5, records are split by the sign of their set point; all
                // negative ones are placed before the non-negative ones, whatever their order in
                // the program.
                if ((this.Profile as PressureCalibrationProfile).Range.RangeType == PressureRangeType.A5)
                {
                    #region 双向差压形式分度正负两边应该分别做为对称点计算，不能连续

                    ObservableCollection<PressureTransmitterSetPointData> dataItemMinus = new ObservableCollection<PressureTransmitterSetPointData>();
                    ObservableCollection<PressureTransmitterSetPointData> dataItemPlus = new ObservableCollection<PressureTransmitterSetPointData>();

                    for (int j1 = i * count; j1 < (i + 1) * count; j1++)
                    {
                        if (this.SourcePressureData[j1].SetPoint < 0)
                        {
                            dataItemMinus.Add(this.SourcePressureData[j1]);
                        }
                        else
                        {
                            dataItemPlus.Add(this.SourcePressureData[j1]);
                        }
                    }

                    //负压单向点
                    for (int j2 = 0; j2 < (dataItemMinus.Count); j2++)
                    {
                        PressureTransmitterSetPointData spDataUp = dataItemMinus[j2];
                        // A null falling record marks a single-direction entry.
                        RoundTripPressureTransmitterSetPointData dataPoints
                            = new RoundTripPressureTransmitterSetPointData(testData, spDataUp, null);
                        dataPoints.SequenceNumber = spDataUp.SequenceNumber;
                        dataPoints.CycleIndex = i;
                        dataItem.Add(dataPoints);
                    }

                    //正压单向点
                    for (int j3 = 0; j3 < (dataItemPlus.Count); j3++)
                    {
                        PressureTransmitterSetPointData spDataUp = dataItemPlus[j3];
                        RoundTripPressureTransmitterSetPointData dataPoints
                            = new RoundTripPressureTransmitterSetPointData(testData, spDataUp, null);
                        dataPoints.SequenceNumber = spDataUp.SequenceNumber;
                        dataPoints.CycleIndex = i;
                        dataItem.Add(dataPoints);
                    }

                    SequencingService.SetCollectionSequence<RoundTripPressureTransmitterSetPointData>(dataItem);

                    #endregion
                }
                else
                {
                    // Outside A5, every record of the cycle is wrapped in program order.
                    for (int j = 0; j < count; j++)
                    {
                        PressureTransmitterSetPointData spDataUp = this.SourcePressureData[i * count + j];
                        RoundTripPressureTransmitterSetPointData dataPoints
                            = new RoundTripPressureTransmitterSetPointData(testData, spDataUp, null);
                        dataPoints.SequenceNumber = spDataUp.SequenceNumber;
                        dataPoints.CycleIndex = i;
                        dataItem.Add(dataPoints);
                    }
                    SequencingService.SetCollectionSequence<RoundTripPressureTransmitterSetPointData>(dataItem);
                }

                dataItem.ToList().ForEach(t => dataTotal.Add(t));
            }

            #endregion 

            return dataTotal;
        }

        /// <summary>
        /// 清空测试数据
        /// </summary>
        public override void Clear()
        {
            // Clear only empties the lists and the selection. It does not reset the status, the
            // maxima or GroupedTestDataList; Initialize does those.
            if (BindingPressureData != null)
                BindingPressureData.Clear();

            SourcePressureData.Clear();
            SelectedCycleItem = null;
        }

        /// <summary>
        /// 判断所有数据是不是都是有效数据
        /// </summary>
        /// <returns></returns>
        public override bool IsValidData()
        {
            //是不是都是有效数据

            if (SourcePressureData == null || SourcePressureData.Count == 0) return false;

            // Fails on the first invalid record, and is also false when there are no records at
            // all.
            foreach (PressureTransmitterSetPointData spData in SourcePressureData)
            {
                if (!spData.ValidData())
                {
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// 通过原始值与校准值得到文本值
        /// </summary>
        public override void AssignmentData()
        {
            // Turns the entered text of each record into numbers; the text itself is left as it
            // is.
            if (SourcePressureData == null)
                return;

            for (int i = 0; i < SourcePressureData.Count; i++)
            {
                // The NaN assignments are needed because TryParse leaves 0 in its out value on
                // failure. Parsing uses the current culture, so "12.5" gives 12.5, while an empty,
                // null or unparsable string gives NaN.
                double testdoubel = double.NaN;
                if (double.TryParse(SourcePressureData[i].RefValueString, out testdoubel))
                    SourcePressureData[i].RefValue = testdoubel;
                else
                    SourcePressureData[i].RefValue = double.NaN;

                if (double.TryParse(SourcePressureData[i].RefEMFString, out testdoubel))
                    SourcePressureData[i].RefEMF = testdoubel;
                else
                    SourcePressureData[i].RefEMF = double.NaN;

                if (double.TryParse(SourcePressureData[i].UUTValueString, out testdoubel))
                    SourcePressureData[i].UUTValue = testdoubel;
                else
                    SourcePressureData[i].UUTValue = double.NaN;
            }
        }

        /// <summary>
        /// 计算并且显示误差数据到数据界面上
        /// </summary>
        public override bool Calculate()
        {
            bool result = true;

            #region 被检表测量点修正

            // Set-point rounding on the calibration points is done first, ahead of the per-record
            // calculation.
            Profile.RoundSetPoint(SourcePressureData.Select(t => t.CalibrationPoint), this);

            #endregion

            #region 计算所有点

            // The loop goes on after a failure, so every record is calculated and the result
            // records whether any failed.
            foreach (PressureTransmitterSetPointData spData in SourcePressureData)
            {
                if (!spData.Calculate())
                {
                    result = false;
                }
            }

            #endregion 计算所有点

            #region 获取计算误差项所使用的量程

            // The span used for the percent errors is |URV − LRV| of the output signal for
            // electric-signal data, otherwise the pressure range span in P. For example, a 4–20 mA
            // output gives 16.
            PressureTransmitterInfo ptInfo = this.UUTInfo as PressureTransmitterInfo;
            double range = double.NaN;
            if (ptInfo.IsElectricSignalData)
            {
                range = Math.Abs(ptInfo.OutputSignal.URV - ptInfo.OutputSignal.LRV);
            }
            else
            {
                range = Math.Abs((ptInfo.Range.Up - ptInfo.Range.Down).P);
            }

            #endregion

            #region 显示在主界面上的信息

            // Both percents are reset first, which also sets their text to "/". A hysteresis
            // figure therefore shows "/" unless the division method is Symmetric.
            this.MaxReadingErrorPercent = this.MaxHysteresisErrorPercent = double.NaN;

            // The reading error is skipped only when the item is marked NotCalibration. For
            // example, a maximum deviation of −0.08 over a span of 16 gives −0.5 percent.
            if (TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                this.MaxReadingError = GetMaxReadingError();
                this.MaxReadingErrorPercent = this.MaxReadingError / range * 100;
            }
            // Hysteresis only makes sense when the program goes up and back down over the same
            // points.
            if (Profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric)
            {
                this.MaxHysteresisError = GetMaxHysteresisError();
                this.MaxHysteresisErrorPercent = this.MaxHysteresisError / range * 100;

            }
            // The overall status follows the per-record results: UnPass if any record failed,
            // otherwise Pass. The same value is written to TestResult.
            TestResult = TestItemOfReadingError = result ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;

            #endregion

            // The method returns true regardless; the outcome is carried by TestItemOfReadingError
            // and TestResult.
            return true;
        }

        public override bool GetIsDataCalcPass()
        {
            // Only UnPass gives false; Pass, NotCalibration and the initial InCalibration all
            // count as passing.
            bool result = new List<CalibrationRecordTestItemStatus>() { TestItemOfReadingError }.
                                        All(b => b == CalibrationRecordTestItemStatus.Pass
                                        || b == CalibrationRecordTestItemStatus.NotCalibration
                                        || b == CalibrationRecordTestItemStatus.InCalibration);
            return result;
        }

        /// <summary>
        /// 获得校准数据的合格情况
        /// </summary>
        /// <returns></returns>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            // Reports the same status that Calculate writes.
            return TestItemOfReadingError;
        }
        public override string GetNoPassItem()
        {
            return "";
        }


        /// <summary>
        /// 测试数据对象固有方法。
        /// </summary>
        public override void DataMapping()
        {
            // Points each record's TestData back at this object.
            foreach (PressureTransmitterSetPointData spData in SourcePressureData)
            {
                spData.TestData = this;
            }
        }

        /// <summary>
        /// 获取指定的检定点的公差
        /// </summary>
        /// <returns></returns>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            // The tolerance depends on the record's set point and reference value through
            // GetTolerance. An argument that is not a PressureTransmitterSetPointData casts to
            // null and throws a NullReferenceException on data.SetPoint.
            PressureTransmitterInfo uutInfo = this.UUTInfo as PressureTransmitterInfo;

            PressureTransmitterSetPointData data = spData as PressureTransmitterSetPointData;

            double tole = uutInfo.GetTolerance(data.SetPoint, data.RefValue);
            return tole;
        }

        /// <summary>
        /// A full-scale tolerance that is the same for every point: range span × FSPercent / 100.
        /// For example, a span of 1.6 with 0.5 percent gives 0.008.
        /// </summary>
        private double GetPressureTolerance()
        { 
            PressureTransmitterInfo uutInfo = this.UUTInfo as PressureTransmitterInfo;

            double rangeSpan = Math.Abs(uutInfo.Range.Up.P - uutInfo.Range.Down.P);

            double percent = uutInfo.Accuracy.FSPercent;
            
            double pressureTolerance = rangeSpan * percent * 0.01;
            
            // Rounding to 8 places removes binary noise from the multiplication, so the "±" text
            // built from it does not show long trailing digits.
            pressureTolerance = Math.Round(pressureTolerance, 8);

            return pressureTolerance;
        }

        /// <summary>
        /// Returns a record to its uncalculated state. Numbers become NaN, display strings become
        /// empty, and Passed and IsValidData become null to mean not yet judged.
        /// </summary>
        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
            PressureTransmitterSetPointData selectedSpData = spData as PressureTransmitterSetPointData;
            selectedSpData.RefValue = selectedSpData.RefEMF = selectedSpData.UUTValue = double.NaN;
            selectedSpData.Tolerance = selectedSpData.Deviation = double.NaN;
            selectedSpData.PressureDeviation = selectedSpData.PressureTolerance = double.NaN;

            selectedSpData.RefValueString = selectedSpData.RefEMFString
                = selectedSpData.UUTValueString = selectedSpData.ToleranceString
                = selectedSpData.DeviationString = selectedSpData.CalibrationState
                = selectedSpData.DeviationPercentString = "";
            selectedSpData.PressureDeviationString = selectedSpData.PressureToleranceString = "";
            selectedSpData.Passed = selectedSpData.IsValidData = null;

            selectedSpData.TAR = Double.NaN;
            selectedSpData.TARString = "";
        }

        /// <summary>
        /// 检查检定点当前数据是不是有效数据
        /// </summary>
        /// <param name="spData"></param>
        /// <returns></returns>
        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            PressureTransmitterSetPointData des = spData as PressureTransmitterSetPointData;
            // The values that must all be present: set point, reference and UUT reading, plus the
            // reference EMF when the data is an electric signal.
            List<double> valueList = new List<double>();
            valueList.Add(des.SetPoint);
            valueList.Add(des.RefValue);
            valueList.Add(des.UUTValue);
            PressureTransmitterInfo ptInfo = this.UUTInfo as PressureTransmitterInfo;
            if (ptInfo.IsElectricSignalData)
            {
                valueList.Add(des.RefEMF);
            }
            // The result is also stored on the record, so IsValidData stays null only on records
            // that have never been checked.
            des.IsValidData = !PressureDataCalculator.ContainNaN(valueList);
            return des.IsValidData.Value;
        }

        /// <summary>
        /// 检定求差。返回当前检定点是不是合格。
        /// </summary>
        /// <param name="spData"></param>
        /// <returns></returns>
        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            // An invalid record returns false right away, and its earlier results and strings are
            // left untouched.
            if (!ValidSingleSetPoint(spData)) return false;

            PressureTransmitterSetPointData des = spData as PressureTransmitterSetPointData;

            #region 公差、测量点压力

            des.Tolerance = GetSingleSetPointTolerance(spData);
            // The record keeps both its own tolerance and the full-scale pressure tolerance, which
            // is the same for all records.
            des.PressureTolerance = GetPressureTolerance();
            des.PressureToleranceString = "±" + des.PressureTolerance.ToString();

            #endregion


            #region 数据赋值

            PressureTransmitterInfo ptInfo = this.UUTInfo as PressureTransmitterInfo;
            double range = double.NaN;
            if (ptInfo.IsElectricSignalData)
            {
                // The reference EMF is first rounded to ReferenceDecimalDigits, then subtracted,
                // and the difference is rounded to UUTDecimalDigits. For example, a UUT reading of
                // 12.003 and an EMF of 12.00046 give 12.003 − 12.0005 = 0.0025, which RoundDouble
                // then rounds to 3 digits.
                des.Deviation = DecimalDigitsRound.RoundDouble(des.UUTValue - DecimalDigitsRound.RoundDouble(des.RefEMF, ReferenceDecimalDigits), UUTDecimalDigits);
                // The pressure deviation compares the UUT's pressure value with the reference
                // pressure, using UUTDecimalDigits2 digits.
                des.PressureDeviation = DecimalDigitsRound.RoundDouble(des.UUTPressureValue - des.RefValue, UUTDecimalDigits2);
                des.PressureDeviationString = DecimalDigitsRound.RoundDeviation45(des.PressureDeviation, UUTDecimalDigits2);
                des.RefEMFString = DecimalDigitsRound.Round(des.RefEMF, ReferenceDecimalDigits);
                range = Math.Abs(ptInfo.OutputSignal.URV - ptInfo.OutputSignal.LRV);
            }
            else
            {
                // Without an electric signal, the reading is compared directly with the rounded
                // reference pressure.
                des.Deviation = DecimalDigitsRound.RoundDouble(des.UUTValue - DecimalDigitsRound.RoundDouble(des.RefValue, ReferenceDecimalDigits), UUTDecimalDigits);
                range = Math.Abs((ptInfo.Range.Up - ptInfo.Range.Down).P);
            }

            #endregion 数据赋值

            #region   判定检定点结论

            // A deviation equal to the tolerance still passes. A NaN tolerance makes the
            // comparison false, so the record fails.
            des.Passed = Math.Abs(des.Deviation) <= Math.Abs(des.Tolerance) ? true : false;
            // The pass or fail text comes from the language resources, so it follows the current
            // UI language.
            des.CalibrationState = des.Passed.Value ? LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PASS") : LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_UNPASS");
            des.RefValueString = DecimalDigitsRound.Round(des.RefValue, ReferenceDecimalDigits);
            des.UUTValueString = DecimalDigitsRound.Round(des.UUTValue, UUTDecimalDigits);
            des.ToleranceString = "±" + des.Tolerance.ToString();
            des.DeviationString = DecimalDigitsRound.RoundDeviation45(des.Deviation, UUTDecimalDigits);

            // The percent uses the same span as Calculate. For example, a deviation of 0.016 over
            // a span of 16 gives 0.1.
            des.DeviationPercent = des.Deviation / range * 100;

            CalcReferenceAccuracy(des, ptInfo.Range.Unit, des.RefValue, ptInfo.GetPressureToleranceValue(des.SetPoint, des.RefValue));

            // The same result that Calculate collects for each record to decide the overall
            // status.
            return des.Passed.Value;

            #endregion
        }

        /// <summary>
        /// 根据序列获取检定点
        /// </summary>
        public PressureTransmitterSetPointData this[int cycleIndex, int pointIndex]
        {
            get
            {
                // Both indexes are zero-based, and only the upper bounds are checked. The point
                // check uses the profile's point count, which matches each tab's size as
                // Initialize builds it.
                if (cycleIndex < this.BindingPressureData.Count && pointIndex < this.Profile.TestProgramPoints.Count)
                    return this.BindingPressureData[cycleIndex].CyclePressureData[pointIndex] as PressureTransmitterSetPointData;
                return null;
            }
            set
            {
                // The setter replaces the entry in the tab only; SourcePressureData keeps the old
                // record.
                if (cycleIndex < this.BindingPressureData.Count && pointIndex < this.Profile.TestProgramPoints.Count)
                    this.BindingPressureData[cycleIndex].CyclePressureData[pointIndex] = value;
            }
        }

        /// <summary>
        /// 获取最大误差
        /// </summary>
        /// <returns></returns>
        public double GetMaxReadingError()
        {
            // Keeps the signed deviation with the largest magnitude. For deviations 0.02, −0.05
            // and 0.03, the result is −0.05. A tie keeps the first one, NaN deviations never win,
            // and no records gives 0.
            double maxError = 0f;

            foreach (PressureTransmitterSetPointData spData in SourcePressureData)
            {
                if (Math.Abs(spData.Deviation) > Math.Abs(maxError))
                {
                    maxError = spData.Deviation;
                }
            }
            return maxError;
        }

        /// <summary>
        /// 获取最大迟滞误差
        /// </summary>
        /// <returns></returns>
        public double GetMaxHysteresisError()
        {
            // Returns the largest absolute hysteresis over all cycles. Records are mirrored by
            // position as in ConvertToRoundTripPressureData, and an odd middle point is skipped.
            // An empty SourcePressureData makes Max throw.
            double maxError = 0;

            PressureTransmitterInfo ptInfo = this.UUTInfo as PressureTransmitterInfo;

            int cycles = SourcePressureData.Max(spData => spData.CycleIndex);
            int count = SourcePressureData.Max(spData => spData.SequenceNumber);

            if (ptInfo.IsElectricSignalData)
            {
                for (int i = 0; i < cycles; i++)
                {
                    for (int j = 0; j < count / 2; j++)
                    {
                        PressureTransmitterSetPointData spDataLow = this.SourcePressureData[i * count + j];
                        PressureTransmitterSetPointData spDataHigh = this.SourcePressureData[i * count + count - 1 - j];
                        // If any mirrored pair has different set points, the program is not
                        // symmetric and the whole result is NaN, even when other cycles were fine.
                        if (spDataLow.SetPoint != spDataHigh.SetPoint)
                        {
                            return double.NaN;
                        }
                        // The hysteresis is the difference of the two UUT readings minus the
                        // difference of the two rounded reference EMFs, taken as an absolute value
                        // and rounded to UUTDecimalDigits. For example, readings of 8.002 and
                        // 8.010 against EMFs of 8.0000 and 8.0004 give |−0.008 + 0.0004| = 0.0076
                        // before rounding.
                        double hysteresisError
                            = DecimalDigitsRound.RoundDouble(
                            Math.Abs(
                            spDataLow.UUTValue - 
                            spDataHigh.UUTValue - 
                            (DecimalDigitsRound.RoundDouble(spDataLow.RefEMF, ReferenceDecimalDigits) - 
                            DecimalDigitsRound.RoundDouble(spDataHigh.RefEMF, ReferenceDecimalDigits))),
                            UUTDecimalDigits);
                        if (maxError < Math.Abs(hysteresisError))
                            maxError = Math.Abs(hysteresisError);
 
                    }
                }
            }
            else
            {
                // Same pairing and set-point check, but the reference pressure is used in place of
                // the EMF.
                for (int i = 0; i < cycles; i++)
                {
                    for (int j = 0; j < count / 2; j++)
                    {
                        PressureTransmitterSetPointData spDataLow = this.SourcePressureData[i * count + j];
                        PressureTransmitterSetPointData spDataHigh = this.SourcePressureData[i * count + count - 1 - j];
                        if (spDataLow.SetPoint != spDataHigh.SetPoint)
                        {
                            return double.NaN;
                        }
                        double hysteresisError 
                            = DecimalDigitsRound.RoundDouble(
                            Math.Abs(
                            spDataLow.UUTValue - 
                            spDataHigh.UUTValue - 
                            (DecimalDigitsRound.RoundDouble(spDataLow.RefValue, ReferenceDecimalDigits) - 
                            DecimalDigitsRound.RoundDouble(spDataHigh.RefValue, ReferenceDecimalDigits))), 
                            UUTDecimalDigits);
                        if (maxError < Math.Abs(hysteresisError))
                            maxError = Math.Abs(hysteresisError);

                    }
                }
            }

            return maxError;
        }
    }
}
