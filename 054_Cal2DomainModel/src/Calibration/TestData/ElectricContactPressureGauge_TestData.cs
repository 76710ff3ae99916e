/*
 * Holds and evaluates the calibration data for an electric contact pressure gauge: ordinary
 * pressure readings taken over several cycles, and switching points of the electric contacts.
 * Initialize builds the rows from the profile. It keeps one flat list of pressure rows,
 * SourcePressureData, and per-cycle tabs, BindingPressureData, which share the same row objects.
 * It also keeps a list of contact rows. Calculate rounds the set points, calls Calculate on every
 * row and folds the outcomes into four item statuses and TestResult, which IsPass combines. The
 * per-row overrides initialize, validate and compute a row according to whether it is a dial
 * pressure row or an electric contact row. The convert methods regroup the flat list into
 * ascending and descending pairs for each cycle.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.Core.Services;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Selbera.Comm.Core;
using System.Windows.Data;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;

namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// The fields that feed the user interface (tabs, the selected tab and the grouped view) are
    /// marked NonSerialized, so serialization writes only the statuses and the two source row
    /// lists. Clear therefore tolerates a null BindingPressureData.
    /// </summary>
    [Serializable]
    public class ElectricContactPressureGauge_TestData : TestDataBase
    {
        /// <summary>
        /// Every item status starts as InCalibration, meaning it is enabled but not yet evaluated.
        /// Calculate replaces it with Pass or UnPass, and NotCalibration disables the item in
        /// IsValidData, Calculate and IsPass.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfPressureReadingError = CalibrationRecordTestItemStatus.InCalibration;
        /// <summary>
        /// 示值误差
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfPressureReadingError
        {
            get { return _TestItemOfPressureReadingError; }
            set { SetPropertyValue(ref _TestItemOfPressureReadingError, value, "TestItemOfPressureReadingError"); }
        }
        
        /// <summary>
        /// Initialize sets this status from the profile's IsTapping flag. While it is not
        /// NotCalibration, each pressure row also needs a not-tapped reading and is judged on its
        /// tapped change.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfPressureTappingChanges = CalibrationRecordTestItemStatus.InCalibration;
        /// <summary>
        /// 轻敲位移
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfPressureTappingChanges
        {
            get { return _TestItemOfPressureTappingChanges; }
            set { SetPropertyValue(ref _TestItemOfPressureTappingChanges, value, "TestItemOfPressureTappingChanges"); }
        }
        
        /// <summary>
        /// There is one tab per cycle. Each tab's CyclePressureData holds the same row objects that
        /// appear in SourcePressureData, so editing a row through a tab also changes the flat list.
        /// </summary>
        [NonSerialized]
        private ObservableCollection<PressureDataTabItem> _BindingPressureData;
        /// <summary>
        /// 绑定的测试数据
        /// </summary>
        public ObservableCollection<PressureDataTabItem> BindingPressureData
        {
            get { return _BindingPressureData; }
            set { SetPropertyValue(ref _BindingPressureData, value, "BindingPressureData"); }
        }

        /// <summary>
        /// Rows are stored cycle by cycle, and within each cycle in program order. The convert
        /// methods index this list as cycleIndex * pointNumber + pointIndex and rely on that order.
        /// Each row's CycleIndex is 1-based, and its SequenceNumber restarts at 1 in every cycle.
        /// </summary>
        private ObservableCollection<DialPressureGaugeSetPointData> _SourcePressureData;
        /// <summary>
        /// 数据源测试数据
        /// </summary>
        public ObservableCollection<DialPressureGaugeSetPointData> SourcePressureData
        {
            get { return _SourcePressureData; }
            set { SetPropertyValue(ref _SourcePressureData, value, "SourcePressureData"); }
        }

        /// <summary>
        /// Initialize points this at the first tab when any tab exists, and Clear sets it to null.
        /// </summary>
        [NonSerialized]
        private PressureDataTabItem _SelectedCycleItem;
        /// <summary>
        /// 当前选定循环
        /// </summary>
        public PressureDataTabItem SelectedCycleItem
        {
            get { return _SelectedCycleItem; }
            set { SetPropertyValue(ref _SelectedCycleItem, value, "SelectedCycleItem"); }
        }

        /// <summary>
        /// Initialize rebuilds this view from SourcePressureData with the property name CycleIndex.
        /// Clear does not touch it.
        /// </summary>
        [NonSerialized]
        private ListCollectionView _GroupedTestDataList;
        /// <summary>
        /// 分组测试数据
        /// </summary>
        public ListCollectionView GroupedTestDataList
        {
            set
            {
                SetPropertyValue(ref _GroupedTestDataList, value, "GroupedTestDataList");
            }
            get
            {
                return _GroupedTestDataList;
            }
        }

        /// <summary>
        /// Calculate sets this status and the switch-error status to the same outcome from the
        /// contact rows. IsValidData checks the contact rows only while this status is enabled.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfElectricContactReadingError = CalibrationRecordTestItemStatus.InCalibration;
        /// <summary>
        /// 电接点示值误差
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfElectricContactReadingError
        {
            get { return _TestItemOfElectricContactReadingError; }
            set { SetPropertyValue(ref _TestItemOfElectricContactReadingError, value, "TestItemOfElectricContactReadingError"); }
        }

        private CalibrationRecordTestItemStatus _TestItemOfElectricContactSwitchError = CalibrationRecordTestItemStatus.InCalibration;
        /// <summary>
        /// 电接点切换值误差
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfElectricContactSwitchError
        {
            get { return _TestItemOfElectricContactSwitchError; }
            set { SetPropertyValue(ref _TestItemOfElectricContactSwitchError, value, "TestItemOfElectricContactSwitchError"); }
        }

        /// <summary>
        /// Holds the rows built from the profile's contact set points, with upper-limit points
        /// interleaved when the profile uses three-way adjustment. Numbering is continuous across
        /// both kinds.
        /// </summary>
        private ObservableCollection<ElectricContactPressureGaugeSetPointData> _SourceElectricContactData;
        /// <summary>
        /// 电接点设定点数据
        /// </summary>
        public ObservableCollection<ElectricContactPressureGaugeSetPointData> SourceElectricContactData
        {
            set
            {
                SetPropertyValue(ref _SourceElectricContactData, value, "SourceElectricContactData");
            }
            get
            {
                return _SourceElectricContactData;
            }
        }

        /// <summary>
        /// Clear sets this to null, but Initialize leaves it as it is.
        /// </summary>
        private ElectricContactPressureGaugeSetPointData _SelectedElectricContactData;
        /// <summary>
        /// 当前选择电接点数据
        /// </summary>
        public ElectricContactPressureGaugeSetPointData SelectedElectricContactData
        {
            get { return _SelectedElectricContactData; }
            set { SetPropertyValue(ref _SelectedElectricContactData, value, "SelectedElectricContactData"); }
        }

        /// <summary>
        /// The three collections must exist before Initialize runs, because Initialize clears them
        /// and adds to them instead of creating them.
        /// </summary>
        public ElectricContactPressureGauge_TestData(ElectricContactPressureGaugeInfo pGaugeInfo, PressureCalibrationProfile profile, AccuracyGradesSetting accuracy)
            : base(pGaugeInfo, profile, accuracy)
        {
            BindingPressureData = new ObservableCollection<PressureDataTabItem>();
            SourcePressureData = new ObservableCollection<DialPressureGaugeSetPointData>();
            SourceElectricContactData = new ObservableCollection<ElectricContactPressureGaugeSetPointData>();
            Initialize();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Initialize()
        {
            // UUTInfo must be a PressureGaugeInfo, and Profile must be a non-null
            // PressureCalibrationProfile, because both are cast and used before any null check.
            // Each call also overwrites the gauge's EstimatedAccuracy with the global default for
            // dial gauges.
            PressureGaugeInfo pGaugeInfo = UUTInfo as PressureGaugeInfo;
            //默认评估准确度
            pGaugeInfo.EstimatedAccuracy = GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy;
            // The UUT digit count comes from resolution times estimated accuracy, rounded to 7
            // places to remove floating-point noise. Reference values then carry one more digit
            // than UUT readings.
            UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round((pGaugeInfo.Resolution * pGaugeInfo.EstimatedAccuracy), 7));
            ReferenceDecimalDigits = UUTDecimalDigits + 1;
            TestItemOfPressureReadingError = CalibrationRecordTestItemStatus.InCalibration;
            TestItemOfPressureTappingChanges = ((PressureCalibrationProfile)Profile).IsTapping ? CalibrationRecordTestItemStatus.InCalibration : CalibrationRecordTestItemStatus.NotCalibration;
            TestItemOfElectricContactReadingError = CalibrationRecordTestItemStatus.InCalibration;
            TestItemOfElectricContactSwitchError = CalibrationRecordTestItemStatus.InCalibration;
            PressureCalibrationProfile profile = Profile as PressureCalibrationProfile;
            if (!profile.IsTapping)
            {
                TestItemOfPressureTappingChanges = CalibrationRecordTestItemStatus.NotCalibration;
            }

            // Rows from any earlier call are discarded, so calling Initialize again rebuilds every
            // row from the current profile and loses any entered readings.
            BindingPressureData.Clear();
            SourcePressureData.Clear();
            SourceElectricContactData.Clear();
            SelectedCycleItem = null;
            if (Profile != null && Profile.TestProgramPoints != null)
            {
                // Example: with 2 cycles and 3 program points, this builds 2 tabs and 6 flat rows,
                // with (CycleIndex, SequenceNumber) of (1,1), (1,2), (1,3), (2,1), (2,2), (2,3).
                // Each tab receives its 0-based cycle index.
                for (int cycleIndex = 0; cycleIndex < Profile.Cycles; cycleIndex++)
                {
                    //序号
                    int sequenceNumber = 0;

                    PressureDataTabItem pressureDataTabItem = new PressureDataTabItem(cycleIndex);
                    pressureDataTabItem.CyclePressureData = new ObservableCollection<SetPointDataBase>();

                    for (int pointIndex = 0; pointIndex < Profile.TestProgramPoints.Count; pointIndex++)
                    {
                        // Each row keeps a reference to this object and to its program point.
                        // ClearTestData resets the row before it is added to both collections.
                        DialPressureGaugeSetPointData spData = new DialPressureGaugeSetPointData(this, Profile.TestProgramPoints[pointIndex]);
                        spData.CycleIndex = cycleIndex + 1;
                        spData.SequenceNumber = ++sequenceNumber;
                        spData.ClearTestData();
                        SourcePressureData.Add(spData);
                        pressureDataTabItem.CyclePressureData.Add(spData);
                    }
                    BindingPressureData.Add(pressureDataTabItem);
                }

                // Profiles of other pressure types yield no contact rows, and the contact lists
                // stay empty.
                ElectricContactPressureGaugeCalibrationProfile eProfile = Profile as ElectricContactPressureGaugeCalibrationProfile;
                if (eProfile != null)
                {
                    int count = 0;
                    // ElectricContactSetPointNumber sets the loop count. An index missing from a
                    // list is skipped, and count rises only when a row is added, so numbering has
                    // no gaps. Example: with number 2, ThreeAdjustment and two entries in each
                    // list, the order is set0=1, upper0=2, set1=3, upper1=4.
                    for (int i = 0; i < eProfile.ElectricContactSetPointNumber; i++)
                    {
                        if (eProfile.ElectricContactSetPoints != null && !(eProfile.ElectricContactSetPoints.Count - 1 < i))
                        {
                            ElectricContactPressureGaugeSetPointData spData = new ElectricContactPressureGaugeSetPointData(this,
                            eProfile.ElectricContactSetPoints[i]);

                            spData.SequenceNumber = ++count;
                            spData.ClearTestData();
                            SourceElectricContactData.Add(spData);
                        }
                        if (eProfile.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
                        {
                            if (eProfile.ElectricContactUpperLimitSetPoints != null && !(eProfile.ElectricContactUpperLimitSetPoints.Count - 1 < i))
                            {
                                ElectricContactPressureGaugeSetPointData spData = new ElectricContactPressureGaugeSetPointData(this,
                                    eProfile.ElectricContactUpperLimitSetPoints[i]);
                                spData.SequenceNumber = ++count;
                                spData.ClearTestData();
                                SourceElectricContactData.Add(spData);
                            }
                        }
                    }
                }
            }

            // This selects the first cycle tab whenever at least one cycle tab was built.
            if (Profile != null)
                if (BindingPressureData.Count > 0) SelectedCycleItem = BindingPressureData[0];
            // The view is built after all rows exist, so it groups the complete list.
            GroupedTestDataList = CreateGroupedTestDataList(SourcePressureData, "CycleIndex");
        }

        /// <summary>
        /// 将数据转化为对称数据。
        /// </summary>
        public ObservableCollection<RoundTripDialPressureGaugeSetPointData> ConvertToSymmetricPressureData(TestDataBase testData)
        {
            // The choice between one-way and round-trip pairing depends only on the profile's
            // DivisionMethod. Without a profile the result is an empty collection. The new rows
            // are tied to testData, not necessarily to this object.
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
            else return new ObservableCollection<RoundTripDialPressureGaugeSetPointData>();
        }

        /// <summary>
        /// 将数据转化为单程数据。
        /// </summary>
        public ObservableCollection<RoundTripDialPressureGaugeSetPointData> ConvertToOneWayPressureData(TestDataBase testData)
        {
            // An empty or missing source list yields an empty collection. This also avoids Max
            // throwing on an empty sequence.
            if (SourcePressureData == null || SourcePressureData.Count == 0)
            {
                return new ObservableCollection<RoundTripDialPressureGaugeSetPointData>();
            }
            else
            {
                // Because CycleIndex is 1-based and SequenceNumber restarts in each cycle, the two
                // maxima give the cycle count and the points per cycle. The output rows get the
                // 0-based loop index as their CycleIndex.
                int maxCycleIndex = SourcePressureData.Max(spData => spData.CycleIndex);
                int pointNumber = SourcePressureData.Max(spData => spData.SequenceNumber);
                ObservableCollection<RoundTripDialPressureGaugeSetPointData> dataTotal
                    = new ObservableCollection<RoundTripDialPressureGaugeSetPointData>();
                for (int cycleIndex = 0; cycleIndex < maxCycleIndex; cycleIndex++)
                {
                    ObservableCollection<RoundTripDialPressureGaugeSetPointData> bufData =
                        new ObservableCollection<RoundTripDialPressureGaugeSetPointData>();
                    //绝压表
                    if (Profile is ElectricContactPressureGaugeCalibrationProfile && (Profile as ElectricContactPressureGaugeCalibrationProfile).Range.RangeType == PressureRangeType.Absolute)
                    {
                        ObservableCollection<DialPressureGaugeSetPointData> negativeList = new ObservableCollection<DialPressureGaugeSetPointData>();
                        ObservableCollection<DialPressureGaugeSetPointData> positiveList = new ObservableCollection<DialPressureGaugeSetPointData>();
                        // Takes this cycle's slice of the flat list. For an absolute-pressure
                        // range, rows with a negative set point and the rest are handled as two
                        // separate sweeps.
                        for (int i = cycleIndex * pointNumber; i < (cycleIndex + 1) * pointNumber; i++)
                        {
                            if (SourcePressureData[i].SetPoint < 0)
                                negativeList.Add(SourcePressureData[i]);
                            else
                                positiveList.Add(SourcePressureData[i]);
                        }
                        // Only the first half of each sweep becomes a row, with no descending
                        // partner. Integer division drops the middle row of an odd count: a sweep
                        // of 5 rows yields 2.
                        for (int j = 0; j < negativeList.Count / 2; j++)
                        {
                            DialPressureGaugeSetPointData ascSetPointData = negativeList[j];
                            RoundTripDialPressureGaugeSetPointData spData = new RoundTripDialPressureGaugeSetPointData(testData, ascSetPointData, null);
                            spData.SequenceNumber = ascSetPointData.SequenceNumber;
                            spData.CycleIndex = cycleIndex;
                            bufData.Add(spData);
                        }
                        for (int j = 0; j < positiveList.Count / 2; j++)
                        {
                            DialPressureGaugeSetPointData ascSetPointData = positiveList[j];
                            RoundTripDialPressureGaugeSetPointData spData = new RoundTripDialPressureGaugeSetPointData(testData, ascSetPointData, null);
                            spData.SequenceNumber = ascSetPointData.SequenceNumber;
                            spData.CycleIndex = cycleIndex;
                            bufData.Add(spData);
                        }

                        // The sequencing service is applied to this cycle's rows before they are
                        // appended, after each row has taken its SequenceNumber from its source
                        // row.
                        SequencingService.SetCollectionSequence(bufData);
                    }
                    else
                    {
                        // Example: with 6 points per cycle, cycle index 1 takes flat rows 6, 7 and
                        // 8, which are the first half of that cycle's slice.
                        for (int pointIndex = 0; pointIndex < pointNumber / 2; pointIndex++)
                        {
                            DialPressureGaugeSetPointData ascSetPointData = SourcePressureData[cycleIndex * pointNumber + pointIndex];
                            RoundTripDialPressureGaugeSetPointData spData = new RoundTripDialPressureGaugeSetPointData(testData, ascSetPointData, null);
                            spData.SequenceNumber = ascSetPointData.SequenceNumber;
                            spData.CycleIndex = cycleIndex;
                            bufData.Add(spData);
                        }

                        SequencingService.SetCollectionSequence(bufData);
                    }
                    // Cycles are appended in order, so the result lists cycle 0's rows first.
                    bufData.ToList().ForEach(t => dataTotal.Add(t));
                }
                return dataTotal;
            }

        }

        /// <summary>
        /// 将数据转化为往返程数据。
        /// </summary>
        public ObservableCollection<RoundTripDialPressureGaugeSetPointData> ConvertToRoundTripPressureData(TestDataBase testData)
        {
            if (SourcePressureData == null || SourcePressureData.Count == 0)
            {
                return new ObservableCollection<RoundTripDialPressureGaugeSetPointData>();
            }
            else
            {
                // Same counting as the one-way method: the largest CycleIndex is the number of
                // cycles, and the largest SequenceNumber is the number of points per cycle.
                int cycleNumber = SourcePressureData.Max(spData => spData.CycleIndex);
                int pointNumber = SourcePressureData.Max(spData => spData.SequenceNumber);

                ObservableCollection<RoundTripDialPressureGaugeSetPointData> dataTotal =
                    new ObservableCollection<RoundTripDialPressureGaugeSetPointData>();
                for (int cycleIndex = 0; cycleIndex < cycleNumber; cycleIndex++)
                {

                    ObservableCollection<RoundTripDialPressureGaugeSetPointData> bufData =
                        new ObservableCollection<RoundTripDialPressureGaugeSetPointData>();
                    if (Profile is ElectricContactPressureGaugeCalibrationProfile && (Profile as ElectricContactPressureGaugeCalibrationProfile).Range.RangeType == PressureRangeType.Absolute)
                    {
                        ObservableCollection<DialPressureGaugeSetPointData> negativeList = new ObservableCollection<DialPressureGaugeSetPointData>();
                        ObservableCollection<DialPressureGaugeSetPointData> positiveList = new ObservableCollection<DialPressureGaugeSetPointData>();
                        // For absolute ranges, the rows of each sweep are split by the sign of
                        // their set point. Each sweep is then folded on itself independently.
                        for (int i = cycleIndex * pointNumber; i < (cycleIndex + 1) * pointNumber; i++)
                        {
                            if (SourcePressureData[i].SetPoint < 0)
                                negativeList.Add(SourcePressureData[i]);
                            else
                                positiveList.Add(SourcePressureData[i]);
                        }

                        // Pairs the j-th row with the j-th from the end, assuming the sweep goes
                        // up and then returns through the same points. With 4 negative rows, the
                        // pairs are (0,3) and (1,2).
                        for (int j = 0; j < negativeList.Count / 2; j++)
                        {
                            DialPressureGaugeSetPointData ascSetPointData = negativeList[j];
                            DialPressureGaugeSetPointData descSetPointData = negativeList[negativeList.Count - 1 - j];
                            RoundTripDialPressureGaugeSetPointData spData = new RoundTripDialPressureGaugeSetPointData(testData, ascSetPointData, descSetPointData);
                            spData.SequenceNumber = ascSetPointData.SequenceNumber;
                            spData.CycleIndex = cycleIndex;
                            bufData.Add(spData);
                        }

                        for (int j = 0; j < positiveList.Count / 2; j++)
                        {
                            DialPressureGaugeSetPointData ascSetPointData = positiveList[j];
                            DialPressureGaugeSetPointData descSetPointData = positiveList[positiveList.Count - 1 - j];
                            RoundTripDialPressureGaugeSetPointData spData = new RoundTripDialPressureGaugeSetPointData(testData, ascSetPointData, descSetPointData);
                            spData.SequenceNumber = ascSetPointData.SequenceNumber;
                            spData.CycleIndex = cycleIndex;
                            bufData.Add(spData);
                        }

                        SequencingService.SetCollectionSequence(bufData);

                    }
                    else
                    {
                        // Example: with 6 points per cycle at cycle index 0, the pairs are (0,5),
                        // (1,4) and (2,3). The ascending row supplies the SequenceNumber. With an
                        // odd count, the middle row is left unpaired.
                        for (int pointIndex = 0; pointIndex < pointNumber / 2; pointIndex++)
                        {
                            DialPressureGaugeSetPointData ascSetPointData = SourcePressureData[cycleIndex * pointNumber + pointIndex];
                            DialPressureGaugeSetPointData descSetPointData = SourcePressureData[cycleIndex * pointNumber + pointNumber - 1 - pointIndex];
                            RoundTripDialPressureGaugeSetPointData spData = new RoundTripDialPressureGaugeSetPointData(testData, ascSetPointData, descSetPointData);
                            spData.SequenceNumber = ascSetPointData.SequenceNumber;
                            spData.CycleIndex = cycleIndex;
                            bufData.Add(spData);
                        }

                        SequencingService.SetCollectionSequence(bufData);
                    }
                    bufData.ToList().ForEach(t => dataTotal.Add(t));
                }
                return dataTotal;
            }
        }

        /// <summary>
        /// 清除数据
        /// </summary>
        public override void Clear()
        {
            // Empties the row lists and resets both selections, but keeps the collection objects
            // themselves. Item statuses and the grouped view are left unchanged.
            if (BindingPressureData != null)
                BindingPressureData.Clear();
            SourcePressureData.Clear();
            SourceElectricContactData.Clear();
            SelectedElectricContactData = null;
            SelectedCycleItem = null;
        }

        /// <summary>
        /// 是否有合法数据。
        /// </summary>
        public override bool IsValidData()
        {
            // Each enabled item needs a non-empty row list, and every row in it must report valid
            // data. The tapping and switch-error statuses are not checked separately.
            if (TestItemOfPressureReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (SourcePressureData == null || SourcePressureData.Count == 0) return false;
                foreach (DialPressureGaugeSetPointData spData in SourcePressureData)
                {
                    if (!spData.ValidData())
                    {
                        return false;
                    }
                }
            }
            if (TestItemOfElectricContactReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (SourceElectricContactData == null || SourceElectricContactData.Count == 0) return false;
                foreach (ElectricContactPressureGaugeSetPointData spData in SourceElectricContactData)
                {
                    if (!spData.ValidData()) return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 计算指针表数据
        /// </summary>
        public override bool Calculate()
        {
            // Set points of both row kinds are rounded through the profile before any row is
            // calculated, so the row calculations see the rounded values.
            bool result = true;
            Profile.RoundSetPoint(SourcePressureData.Select(t => t.CalibrationPoint), this);
            Profile.RoundSetPoint(SourceElectricContactData.Select(t => t.CalibrationPoint), this);
            if (TestItemOfPressureReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                bool buf = true;
                // The loop stops at the first row that fails, so later rows are not calculated in
                // this call. The item is UnPass as soon as any row fails.
                foreach (var item in SourcePressureData)
                {
                    if (!item.Calculate())
                    {
                        buf = false;
                        break;
                    }
                }
                TestItemOfPressureReadingError = buf ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
                // While tapping is enabled, its status simply mirrors the reading-error outcome.
                if (TestItemOfPressureTappingChanges != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    TestItemOfPressureTappingChanges = buf ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
                }
                result &= buf;
            }

            //计算电接点数据
            if (TestItemOfElectricContactReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                bool buf = true;
                foreach (var item in SourceElectricContactData)
                {
                    if (!item.Calculate())
                    {
                        buf = false;
                        break;
                    }
                }
                TestItemOfElectricContactReadingError = buf ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
                // The switch-error status always receives the same outcome as the contact
                // reading-error status.
                TestItemOfElectricContactSwitchError = buf ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
                result &= buf;
            }

            // The overall verdict is stored in TestResult. The return value is true whether or not
            // any row passed.
            TestResult = result ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
            bool isReportAvailable = true;
            return isReportAvailable;
        }

        /// <summary>
        /// 判断示值部分是否合格
        /// </summary>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            // An item counts as acceptable only when it is disabled (NotCalibration) or Pass. An
            // item still InCalibration counts against the result, so before Calculate runs this
            // returns UnPass unless all four items are disabled.
            bool pass1 = false;
            if (TestItemOfPressureReadingError == CalibrationRecordTestItemStatus.NotCalibration ||
                TestItemOfPressureReadingError == CalibrationRecordTestItemStatus.Pass)
                pass1 = true;
            bool pass2 = false;
            if (TestItemOfPressureTappingChanges == CalibrationRecordTestItemStatus.NotCalibration ||
                TestItemOfPressureTappingChanges == CalibrationRecordTestItemStatus.Pass)
                pass2 = true;
            bool pass3 = false;
            if (TestItemOfElectricContactReadingError == CalibrationRecordTestItemStatus.NotCalibration ||
                TestItemOfElectricContactReadingError == CalibrationRecordTestItemStatus.Pass)
                pass3 = true;
            bool pass4 = false;
            if (TestItemOfElectricContactSwitchError == CalibrationRecordTestItemStatus.NotCalibration ||
                TestItemOfElectricContactSwitchError == CalibrationRecordTestItemStatus.Pass)
                pass4 = true;
            return pass1 && pass2 && pass3 && pass4 ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
        }

        /// <summary>
        /// 获取未通过测试项目
        /// </summary>
        public override string GetNoPassItem()
        {
            string result = "";
            return result;
        }

        /// <summary>
        /// 调整数据
        /// </summary>
        public override void DataMapping()
        {
            // Rows keep a reference to their owning test data, which Initialize sets at
            // construction. This loop re-points every row in both lists to this instance.
            if (SourcePressureData != null)
            {
                foreach (DialPressureGaugeSetPointData spData in SourcePressureData)
                {
                    spData.TestData = this;
                }
            }
            if (SourceElectricContactData != null)
            {
                foreach (ElectricContactPressureGaugeSetPointData spData in SourceElectricContactData)
                {
                    spData.TestData = this;
                }
            }
        }

        /// <summary>
        /// 获取单点最大允许误差
        /// </summary>
        /// <param name="spData">数据行</param>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            // UUTInfo must be an ElectricContactPressureGaugeInfo. Only dial pressure rows get a
            // tolerance, taken from the gauge for the row's set point and reference value. Contact
            // rows and other types get NaN.
            ElectricContactPressureGaugeInfo pressureGaugeInfo = UUTInfo as ElectricContactPressureGaugeInfo;
            if (spData is DialPressureGaugeSetPointData)
            {
                DialPressureGaugeSetPointData dialSPData = spData as DialPressureGaugeSetPointData;
                return pressureGaugeInfo.GetTolerance(dialSPData.SetPoint, dialSPData.RefValue);
            }
            return Double.NaN;
        }

        /// <summary>
        /// 初始化设定点数据。
        /// </summary>
        /// <param name="spData">设定点数据。</param>
        /// <remarks>根据数据类型对数据进行初始化。</remarks>
        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
            // Numeric results are set to NaN and display strings to empty. IsValidData and Passed
            // are set to null to mean "not evaluated". Because validation treats NaN as missing, a
            // row reset here is invalid until its readings are entered again.
            if (spData is DialPressureGaugeSetPointData)
            {
                DialPressureGaugeSetPointData dialSPData = spData as DialPressureGaugeSetPointData;

                //数据初始化
                dialSPData.RefValue
                    = dialSPData.NotTappedUUTValue
                    = dialSPData.TappedUUTValue
                    = dialSPData.ToleranceOfReading
                    = dialSPData.ReadingError
                    = dialSPData.TappedReadingError
                    = dialSPData.NotTappedReadingError
                    = dialSPData.ToleranceOfTappedChanges
                    = dialSPData.TappedChanges
                    = double.NaN;

                dialSPData.RefValueString
                    = dialSPData.NotTappedUUTValueString
                    = dialSPData.TappedUUTValueString
                    = dialSPData.ToleranceOfReadingString
                    = dialSPData.ReadingErrorString
                    = dialSPData.TappedReadingErrorString
                    = dialSPData.NotTappedReadingErrorString
                    = dialSPData.ToleranceOfTappedChangesString
                    = dialSPData.TappedChangesString
                    = "";

                dialSPData.IsValidData = null;
                dialSPData.Passed = null;

                dialSPData.TAR = double.NaN;
                dialSPData.TARString = "";
            }
            else if (spData is ElectricContactPressureGaugeSetPointData)
            {
                ElectricContactPressureGaugeSetPointData eSetPointData = spData as ElectricContactPressureGaugeSetPointData;

                eSetPointData.AscSwitchingValue =
                    eSetPointData.DescSwitchingValue =
                    eSetPointData.AscSetPointDeviation =
                    eSetPointData.DescSetPointDeviation =
                    eSetPointData.SetPointDeviation =
                    eSetPointData.DifferentialGap = double.NaN;

                eSetPointData.AscSwitchingValueStr =
                    eSetPointData.DescSwitchingValueStr =
                    eSetPointData.AscSetPointDeviationStr =
                    eSetPointData.DescSetPointDeviationStr =
                    eSetPointData.SetPointDeviationStr =
                    eSetPointData.DifferentialGapStr = "";

                eSetPointData.IsValidData = null;
                eSetPointData.Passed = null;
            }
        }

        /// <summary>
        /// 判断设定点数据是否合法。
        /// </summary>
        /// <param name="spData">设定点数据。</param>
        /// <remarks>根据数据类型判断数据合法性。</remarks>
        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            // A pressure row needs its set point, reference value and tapped reading. It also
            // needs the not-tapped reading while tapping is enabled. The result is stored in
            // IsValidData as well as returned.
            if (spData is DialPressureGaugeSetPointData)
            {
                DialPressureGaugeSetPointData dialSPData = spData as DialPressureGaugeSetPointData;
                List<double> datas = new List<double>();
                datas.Add(dialSPData.SetPoint);
                datas.Add(dialSPData.RefValue);
                datas.Add(dialSPData.TappedUUTValue);
                if (TestItemOfPressureTappingChanges != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    datas.Add(dialSPData.NotTappedUUTValue);
                }
                dialSPData.IsValidData = !PressureDataCalculator.ContainNaN(datas);
                return dialSPData.IsValidData.Value;
            }
            else if (spData is ElectricContactPressureGaugeSetPointData)
            {
                // A contact row needs its set point and both ascending and descending switching
                // values. Any other row type is invalid.
                ElectricContactPressureGaugeSetPointData eSetPointData = spData as ElectricContactPressureGaugeSetPointData;
                List<double> datas = new List<double>();
                datas.Add(eSetPointData.SetPoint);
                datas.Add(eSetPointData.AscSwitchingValue);
                datas.Add(eSetPointData.DescSwitchingValue);
                eSetPointData.IsValidData = !PressureDataCalculator.ContainNaN(datas);
                return eSetPointData.IsValidData.Value;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 计算设定点数据。
        /// </summary>
        /// <param name="spData">设定点数据。</param>
        /// <remarks>根据数据类型进行相应的计算。</remarks>
        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            // An invalid row is rejected before any computation, so its previous results stay in
            // place.
            if (!ValidSingleSetPoint(spData)) return false;
            if (spData is DialPressureGaugeSetPointData)
            {
                ElectricContactPressureGaugeInfo info = UUTInfo as ElectricContactPressureGaugeInfo;
                DialPressureGaugeSetPointData dialSPData = spData as DialPressureGaugeSetPointData;
                // The tolerance is rounded to 8 places. The allowed tapped change is half its
                // magnitude: a tolerance of 0.016 allows a change of 0.008.
                dialSPData.ToleranceOfReading = Math.Round(GetSingleSetPointTolerance(spData), 8);
                dialSPData.ToleranceOfTappedChanges = Math.Round(Math.Abs(dialSPData.ToleranceOfReading) / 2.0, 8);
                //计算轻敲位移
                if (TestItemOfPressureTappingChanges != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    //计算修约值
                    dialSPData.TappedReadingError = DecimalDigitsRound.RoundDoubleDataByResolution(dialSPData.TappedUUTValue - dialSPData.RefValue.RoundDouble(ReferenceDecimalDigits), info.Resolution, info.EstimatedAccuracy);
                    // Each error is the UUT reading minus the reference value rounded to
                    // ReferenceDecimalDigits, and the result is rounded by resolution and
                    // estimated accuracy. The tapped error above is computed the same way.
                    dialSPData.NotTappedReadingError = DecimalDigitsRound.RoundDoubleDataByResolution(dialSPData.NotTappedUUTValue - dialSPData.RefValue.RoundDouble(ReferenceDecimalDigits), info.Resolution, info.EstimatedAccuracy);
                    // Keeps whichever of the two errors has the larger magnitude, and takes the
                    // not-tapped error on a tie. Example: tapped -0.02 and not-tapped 0.015 give
                    // -0.02.
                    dialSPData.ReadingError = DecimalDigitsRound.RoundDoubleDataByResolution(Math.Abs(dialSPData.TappedReadingError) > Math.Abs(dialSPData.NotTappedReadingError) ? dialSPData.TappedReadingError : dialSPData.NotTappedReadingError, info.Resolution, info.EstimatedAccuracy);
                    // The tapped change is the absolute difference between the two readings. The
                    // row passes only if the kept error is within the tolerance and the change is
                    // within half of it.
                    dialSPData.TappedChanges = DecimalDigitsRound.RoundDoubleDataByResolution(Math.Abs(dialSPData.TappedUUTValue - dialSPData.NotTappedUUTValue), info.Resolution, info.EstimatedAccuracy);
                    //判断合格
                    dialSPData.Passed = Math.Abs(dialSPData.ReadingError) <= dialSPData.ToleranceOfReading && dialSPData.TappedChanges <= dialSPData.ToleranceOfTappedChanges;
                }
                else
                {
                    // Without tapping, the tapped reading is the only reading. Its error fills
                    // both NotTappedReadingError and ReadingError, and the row passes on the error
                    // alone.
                    dialSPData.NotTappedReadingError = dialSPData.ReadingError = DecimalDigitsRound.RoundDoubleDataByResolution(dialSPData.TappedUUTValue - dialSPData.RefValue.RoundDouble(ReferenceDecimalDigits), info.Resolution, info.EstimatedAccuracy);
                    //判断合格
                    dialSPData.Passed = Math.Abs(dialSPData.ReadingError) <= dialSPData.ToleranceOfReading;
                }
                //格式化数据
                dialSPData.RefValueString = dialSPData.RefValue.Round(ReferenceDecimalDigits);
                // The not-tapped strings are formatted only while tapping is enabled. Otherwise
                // they keep the empty values set by InitialSingleSetPoint.
                dialSPData.TappedUUTValueString = dialSPData.TappedUUTValue.RoundDataByResolution(info.Resolution, info.EstimatedAccuracy);
                dialSPData.TappedReadingErrorString = dialSPData.TappedReadingError.RoundDataByResolution(info.Resolution, info.EstimatedAccuracy);
                dialSPData.ToleranceOfReadingString = string.Format("±{0}", dialSPData.ToleranceOfReading);
                dialSPData.ReadingErrorString = dialSPData.ReadingError.RoundDeviationByResolution(info.Resolution, info.EstimatedAccuracy);
                if (TestItemOfPressureTappingChanges != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    dialSPData.NotTappedReadingErrorString = dialSPData.NotTappedReadingError.RoundDataByResolution(info.Resolution, info.EstimatedAccuracy);
                    dialSPData.NotTappedUUTValueString = dialSPData.NotTappedUUTValue.RoundDataByResolution(info.Resolution, info.EstimatedAccuracy);
                    dialSPData.ToleranceOfTappedChangesString = dialSPData.ToleranceOfTappedChanges.RoundDataByResolution(info.Resolution, info.EstimatedAccuracy);
                    dialSPData.TappedChangesString = dialSPData.TappedChanges.RoundDataByResolution(info.Resolution, info.EstimatedAccuracy);
                }

                //显示不确定度
                CalcReferenceAccuracy(spData, info.Range.Unit, dialSPData.RefValue, dialSPData.ToleranceOfReading);

                // The reference uncertainty display is updated before the pass flag is returned.
                return dialSPData.Passed.Value;
            }
            else if (spData is ElectricContactPressureGaugeSetPointData)
            {
                ElectricContactPressureGaugeSetPointData eSetPointData = spData as ElectricContactPressureGaugeSetPointData;
                ElectricContactPressureGaugeInfo info = UUTInfo as ElectricContactPressureGaugeInfo;

                eSetPointData.AscSwitchingValueStr = eSetPointData.AscSwitchingValue.Round(ReferenceDecimalDigits);
                eSetPointData.DescSwitchingValueStr = eSetPointData.DescSwitchingValue.Round(ReferenceDecimalDigits);
                // Example: set point 1.0, ascending 1.03 and descending 0.98 give an ascending
                // deviation of 0.03, a descending deviation of -0.02 and a gap of 0.05, each
                // rounded to ReferenceDecimalDigits.
                eSetPointData.AscSetPointDeviation = (eSetPointData.AscSwitchingValue - eSetPointData.SetPoint).RoundDouble45(ReferenceDecimalDigits);
                eSetPointData.AscSetPointDeviationStr = eSetPointData.AscSetPointDeviation.Round45(ReferenceDecimalDigits);
                eSetPointData.DescSetPointDeviation = (eSetPointData.DescSwitchingValue - eSetPointData.SetPoint).RoundDouble45(ReferenceDecimalDigits);
                eSetPointData.DescSetPointDeviationStr = eSetPointData.DescSetPointDeviation.Round45(ReferenceDecimalDigits);
                eSetPointData.DifferentialGap = (eSetPointData.AscSwitchingValue - eSetPointData.DescSwitchingValue).RoundDouble45(ReferenceDecimalDigits);
                eSetPointData.DifferentialGapStr = eSetPointData.DifferentialGap.Round45(ReferenceDecimalDigits);
                if (info.InstrumentType == ElectricContactPressureGaugeType.DirectOperated)
                {
                    // For directly operated contacts, the tolerance comes from the gauge for the
                    // set point and the ascending switching value. The reported deviation is the
                    // one with the larger magnitude, and the descending one wins a tie.
                    double tolerance = info.GetTolerance(eSetPointData.SetPoint, eSetPointData.AscSwitchingValue);
                    eSetPointData.SetPointDeviation = Math.Abs(eSetPointData.AscSetPointDeviation) > Math.Abs(eSetPointData.DescSetPointDeviation) ? eSetPointData.AscSetPointDeviation : eSetPointData.DescSetPointDeviation;
                    eSetPointData.SetPointDeviationStr = eSetPointData.SetPointDeviation.RoundDeviation45(ReferenceDecimalDigits);
                    // In the example above, the deviation is 0.03. It passes if 0.03 is within the
                    // tolerance and the gap of 0.05 is within its magnitude.
                    eSetPointData.Passed = Math.Abs(eSetPointData.SetPointDeviation) <= tolerance && eSetPointData.DifferentialGap <= Math.Abs(tolerance);
                    return eSetPointData.Passed.Value;
                }
                else if (info.InstrumentType == ElectricContactPressureGaugeType.OptimizedMagnetism)
                {
                    // These percentages apply only when the profile is not an electric contact
                    // profile. Otherwise the profile's tolerance info replaces them, and the
                    // profile gets a new default tolerance object if it has none.
                    double toleranceOfSwitch = 3.5;
                    double toleranceOfLrv = 0.5;
                    double toleranceOfUrv = 4.0;

                    if (Profile != null && Profile is ElectricContactPressureGaugeCalibrationProfile)
                    {
                        ElectricContactPressureGaugeCalibrationProfile profile =
                            Profile as ElectricContactPressureGaugeCalibrationProfile;
                        if (profile.ToleranceInfo == null)
                            profile.ToleranceInfo = new ElectricContactPressureGaugeToleranceInfo();
                        toleranceOfSwitch = profile.ToleranceInfo.ToleranceOfSwitch;
                        toleranceOfLrv = Math.Abs(profile.ToleranceInfo.ToleranceOfSetPointLrv);
                        toleranceOfUrv = Math.Abs(profile.ToleranceInfo.ToleranceOfSetPointUrv);
                    }

                    // Each allowance is a percentage of the range span. Example: span 10 gives a
                    // lower allowance of 0.05 at 0.5%, an upper allowance of 0.4 at 4% and a gap
                    // allowance of 0.35 at 3.5%.
                    double lrvAllowance = (Math.Abs(info.Range.Up.P - info.Range.Down.P) * toleranceOfLrv) * 0.01;
                    double urvAllowance = (Math.Abs(info.Range.Up.P - info.Range.Down.P) * toleranceOfUrv) * 0.01;
                    double allowance = (Math.Abs(info.Range.Up.P - info.Range.Down.P) * toleranceOfSwitch) * 0.01;

                    // Every deviation magnitude must lie between the lower and upper allowances,
                    // so all four margins must be at least zero. Example: ascending 0.3 and
                    // descending 0.03 give margins 0.25, 0.1, -0.02 and 0.37.
                    double ascLrvDevation = Math.Abs(eSetPointData.AscSetPointDeviation) - lrvAllowance;
                    double ascUrvDevation = urvAllowance - Math.Abs(eSetPointData.AscSetPointDeviation);
                    double descLrvDevation = Math.Abs(eSetPointData.DescSetPointDeviation) - lrvAllowance;
                    double descUrvDevation = urvAllowance - Math.Abs(eSetPointData.DescSetPointDeviation);
                    var buf = new List<double>() { ascLrvDevation, ascUrvDevation, descLrvDevation, descUrvDevation };
                    var absMinValue = buf.Min();
                    // An index above 1 means the smallest margin came from the descending values,
                    // so the descending deviation is reported. In the example, -0.02 at index 2
                    // selects the descending deviation, and pass1 is false.
                    eSetPointData.SetPointDeviation = buf.IndexOf(absMinValue) > 1 ? eSetPointData.DescSetPointDeviation : eSetPointData.AscSetPointDeviation;
                    eSetPointData.SetPointDeviationStr = eSetPointData.SetPointDeviation.RoundDeviation45(ReferenceDecimalDigits);
                    bool pass1 = absMinValue >= 0;
                    // The gap between ascending and descending switching must not exceed the gap
                    // allowance.
                    bool pass2 = eSetPointData.DifferentialGap <= Math.Abs(allowance);

                    eSetPointData.Passed = pass1 && pass2;
                    return eSetPointData.Passed.Value;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 获得设定点数据
        /// </summary>
        public DialPressureGaugeSetPointData this[int cycleIndex, int pointIndex]
        {
            get
            {
                // Both indexes are 0-based, and only upper bounds are compared. An out-of-range
                // get returns null, and an out-of-range set does nothing.
                if (cycleIndex < BindingPressureData.Count && pointIndex < Profile.TestProgramPoints.Count)
                    return BindingPressureData[cycleIndex].CyclePressureData[pointIndex] as DialPressureGaugeSetPointData;
                else
                    return null;
            }
            set
            {
                // Replaces the entry only in that cycle tab's collection. SourcePressureData and
                // the grouped view still hold the previous row.
                if (cycleIndex < BindingPressureData.Count && pointIndex < Profile.TestProgramPoints.Count)
                    BindingPressureData[cycleIndex].CyclePressureData[pointIndex] = value;
            }
        }


    }
}
