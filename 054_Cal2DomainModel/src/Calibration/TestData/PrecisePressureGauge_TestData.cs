/*
 * Holds the calibration data of a precision pressure gauge and turns its readings into a pass/fail
 * result. Initialize builds one record per test point for each profile cycle. Each record is
 * shared by a flat SourcePressureData list, a per-cycle tab in BindingPressureData and a view
 * grouped by cycle, so an edit made through any of them is seen by all. InitialSingleSetPoint,
 * ValidSingleSetPoint and CalculateSingleSetPoint reset, check and compute one point. Calculate
 * rounds the set points, calculates the points in order and records the overall status. The
 * Convert methods depend on the cycle-major, fixed-length layout that Initialize produces.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using System.Windows.Data;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Core.Services;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// Only the two status fields and SourcePressureData are serialized. The tabs, the grouped view
    /// and the selected tab are NonSerialized, so after deserialization they hold their default
    /// null until something rebuilds them.
    /// </summary>
    [Serializable]
    public class PrecisePressureGauge_TestData : TestDataBase
    {
        /// <summary>
        /// Starts as InCalibration. Initialize sets it again, and Calculate overwrites it with Pass
        /// or UnPass.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;

        /// <summary>
        /// The overall reading-error status. IsPass returns it directly, so the tapping status
        /// plays no part in the reported result.
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfReadingError
        {
            get { return _TestItemOfReadingError; }
            set
            {
                SetPropertyValue(ref _TestItemOfReadingError, value, "TestItemOfReadingError");
            }
        }

        /// <summary>
        /// NotCalibration switches off the tapping readings. ValidSingleSetPoint then stops
        /// requiring NotTappedUUTValue, and CalculateSingleSetPoint takes its simpler branch.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfTappingChanges = CalibrationRecordTestItemStatus.InCalibration;

        public CalibrationRecordTestItemStatus TestItemOfTappingChanges
        {
            get { return _TestItemOfTappingChanges; }
            set { SetPropertyValue(ref _TestItemOfTappingChanges, value, "TestItemOfTappingChanges"); }
        }


        /// <summary>
        /// One tab per cycle. Each tab holds the same point objects that are also in
        /// SourcePressureData, not copies of them.
        /// </summary>
        [NonSerialized]
        private ObservableCollection<PressureDataTabItem> _BindingPressureData;

        public ObservableCollection<PressureDataTabItem> BindingPressureData
        {
            get { return _BindingPressureData; }
            set { SetPropertyValue(ref _BindingPressureData, value, "BindingPressureData"); }
        }

        
        /// <summary>
        /// The flat list of all points, cycle by cycle. Points 1..N of cycle 1 come first, then
        /// cycle 2, and so on. The Convert methods index into it by position, so this order
        /// matters.
        /// </summary>
        private ObservableCollection<DialPressureGaugeSetPointData> _SourcePressureData;

        public ObservableCollection<DialPressureGaugeSetPointData> SourcePressureData
        {
            get { return _SourcePressureData; }
            set { SetPropertyValue(ref _SourcePressureData, value, "SourcePressureData"); }
        }

        /// <summary>
        /// Built by Initialize over SourcePressureData and grouped by the CycleIndex property.
        /// </summary>
        [NonSerialized]
        private ListCollectionView _GroupedTestDataList;

        public ListCollectionView GroupedTestDataList
        {
            get { return _GroupedTestDataList; }
            set { SetPropertyValue(ref _GroupedTestDataList, value, "GroupedTestDataList"); }
        }

        [NonSerialized]
        private PressureDataTabItem _SelectedCycleItem;

        public PressureDataTabItem SelectedCycleItem
        {
            get { return _SelectedCycleItem; }
            set { SetPropertyValue(ref _SelectedCycleItem, value, "SelectedCycleItem"); }
        }

        /// <summary>
        /// Both collections must exist before Initialize runs, because Initialize clears them
        /// without a null check.
        /// </summary>
        public PrecisePressureGauge_TestData(PrecisionPressureGaugeInfo pGaugeInfo, PressureCalibrationProfile profile, AccuracyGradesSetting accuracy)
            : base(pGaugeInfo, profile, accuracy)
        {
            BindingPressureData = new ObservableCollection<PressureDataTabItem>();
            SourcePressureData = new ObservableCollection<DialPressureGaugeSetPointData>();

            Initialize();
        }

        public override void Initialize()
        {
            PrecisionPressureGaugeInfo uut = this.UUTInfo as PrecisionPressureGaugeInfo;

            // Every call to Initialize overwrites the gauge's EstimatedAccuracy with the global
            // default, so any value set earlier on the UUT info is lost.
            uut.EstimatedAccuracy = GlobalParam.Instance.PrecisionPressureGauge.DefaultEstimatedAccuracy;
            // The product is rounded to 7 decimals before its digits are counted. This strips
            // floating-point noise: 0.01 × 0.1 is 0.0010000000000000002 as a double and becomes
            // 0.001.
            UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(uut.Resolution * uut.EstimatedAccuracy, 7));
            // Reference values are shown with one more decimal digit than UUT readings. This count
            // is also used when RefValue is rounded in CalculateSingleSetPoint.
            ReferenceDecimalDigits = UUTDecimalDigits + 1;

            TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;

            // The tapping test item is active only when the profile asks for tapping.
            TestItemOfTappingChanges = (Profile as PressureCalibrationProfile).IsTapping ? CalibrationRecordTestItemStatus.InCalibration :
                                                                                                            CalibrationRecordTestItemStatus.NotCalibration;

            if (!(Profile as PressureCalibrationProfile).IsTapping)
            {
                TestItemOfTappingChanges = CalibrationRecordTestItemStatus.NotCalibration;
            }

            // Clearing first lets Initialize run again and rebuild everything from scratch, rather
            // than appending to the old points.
            BindingPressureData.Clear();
            SourcePressureData.Clear();
            SelectedCycleItem = null;

            if (Profile != null && Profile.TestProgramPoints != null)
            {
                // With 2 cycles and 3 program points this yields 6 points:
                // CycleIndex/SequenceNumber (1,1),(1,2),(1,3),(2,1),(2,2),(2,3). Both numbers
                // start at 1.
                for (int i = 0; i < Profile.Cycles; i++)
                {                    
                    int seq = 0;
                    // The tab is given its zero-based cycle index, while the points inside it
                    // carry CycleIndex i + 1.
                    PressureDataTabItem item = new PressureDataTabItem(i);
                    item.CyclePressureData = new ObservableCollection<SetPointDataBase>();

                    for (int j = 0; j < Profile.TestProgramPoints.Count; j++)
                    {                        
                        DialPressureGaugeSetPointData data = new DialPressureGaugeSetPointData(this, Profile.TestProgramPoints[j]);
                        
                        data.CycleIndex = i + 1;
                        data.SequenceNumber = ++seq;

                        data.ClearTestData();

                        // The same object goes into both the flat list and the tab. A value
                        // entered through a tab is therefore the value that Calculate and the
                        // Convert methods see.
                        SourcePressureData.Add(data);
                        
                        item.CyclePressureData.Add(data);
                    }

                    BindingPressureData.Add(item);
                }
            }

            // The first cycle tab is selected only when at least one tab was built; null
            // TestProgramPoints builds none.
            if (Profile != null && BindingPressureData.Count > 0)
                SelectedCycleItem = BindingPressureData[0];

            // Built after the points exist, so the view starts with every cycle group.
            GroupedTestDataList = CreateGroupedTestDataList(SourcePressureData, "CycleIndex");
        }

        /// <summary>
        /// Chooses single-point records for a one-way division method and paired records for any
        /// other method. Without a profile it returns an empty collection.
        /// </summary>
        public ObservableCollection<RoundTripDialPressureGaugeSetPointData> ConvertToSymmetricPressureData(TestDataBase testData)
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
                return new ObservableCollection<RoundTripDialPressureGaugeSetPointData>();

        }

        /// <summary>
        /// Pairs each point on the way up with its mirror on the way down, one pair per record. The
        /// cycle count and cycle length are derived from the data itself.
        /// </summary>
        public ObservableCollection<RoundTripDialPressureGaugeSetPointData> ConvertToRoundTripPressureData(TestDataBase testData)
        {
            // Enumerable.Max throws InvalidOperationException when SourcePressureData is empty.
            // The slicing below assumes every cycle has exactly pointsOfOneCycle points.
            int cycles = SourcePressureData.Max(spData => spData.CycleIndex);
            int pointsOfOneCycle = SourcePressureData.Max(spData => spData.SequenceNumber);

            ObservableCollection<RoundTripDialPressureGaugeSetPointData> dataTotal = new ObservableCollection<RoundTripDialPressureGaugeSetPointData>();

            for (int i = 0; i < cycles; i++)
            {
                ObservableCollection<RoundTripDialPressureGaugeSetPointData> datas = new ObservableCollection<RoundTripDialPressureGaugeSetPointData>();

                // For a pressure-vacuum range, points with a negative set point and all others are
                // paired separately. This keeps a pair from spanning the zero crossing.
                if ((Profile as PressureCalibrationProfile).Range.RangeType == PressureRangeType.PressureVacuum)
                {
                    ObservableCollection<DialPressureGaugeSetPointData> pData = new ObservableCollection<DialPressureGaugeSetPointData>();
                    ObservableCollection<DialPressureGaugeSetPointData> sData = new ObservableCollection<DialPressureGaugeSetPointData>();
                    // Walks the positions of cycle i only. With N = 6, cycle i = 1 covers
                    // positions 6..11.
                    for (int j = i * pointsOfOneCycle; j < (i + 1) * pointsOfOneCycle; j++)
                    {
                        if (SourcePressureData[j].SetPoint < 0)   
                           pData.Add(SourcePressureData[j]);
                        else
                            sData.Add(SourcePressureData[j]);
                    }

                    // Mirror pairing: the first point pairs with the last, the second with the
                    // second-to-last. With 5 negative points, 5 / 2 = 2 pairs are made, and the
                    // middle point gets no record.
                    for (int j = 0; j < pData.Count / 2; j++)
                    {
                        DialPressureGaugeSetPointData inData = pData[j];
                        DialPressureGaugeSetPointData outData = pData[pData.Count - 1 - j];

                        RoundTripDialPressureGaugeSetPointData data = new RoundTripDialPressureGaugeSetPointData(testData, inData, outData);
                        data.SequenceNumber = inData.SequenceNumber;
                        // The record's CycleIndex is zero-based, unlike the source points, whose
                        // CycleIndex starts at 1.
                        data.CycleIndex = i;
                        datas.Add(data);
                    }

                    for (int j = 0; j < sData.Count / 2; j++)
                    {
                        DialPressureGaugeSetPointData inData = sData[j];
                        DialPressureGaugeSetPointData outData = sData[sData.Count - 1 - j];

                        RoundTripDialPressureGaugeSetPointData data = new RoundTripDialPressureGaugeSetPointData(testData, inData, outData);
                        data.SequenceNumber = inData.SequenceNumber;
                        data.CycleIndex = i;
                        datas.Add(data);
                    }

                    SequencingService.SetCollectionSequence(datas);
                }
                else
                {
                    // Pairs across the whole cycle. For N = 6, the relative positions pair as
                    // (0,5), (1,4) and (2,3), and each record takes its SequenceNumber from the
                    // first point of its pair.
                    for (int j = 0; j < pointsOfOneCycle / 2; j++)
                    {
                        DialPressureGaugeSetPointData inData = SourcePressureData[i * pointsOfOneCycle + j];
                        DialPressureGaugeSetPointData outData = SourcePressureData[i * pointsOfOneCycle + pointsOfOneCycle - 1 - j];

                        RoundTripDialPressureGaugeSetPointData data = new RoundTripDialPressureGaugeSetPointData(testData, inData, outData);
                        data.SequenceNumber = inData.SequenceNumber;
                        data.CycleIndex = i;
                        datas.Add(data);
                    }

                    SequencingService.SetCollectionSequence(datas);
                }

                // Appends this cycle's records after those of earlier cycles, so the result stays
                // cycle-major.
                datas.ToList().ForEach(t => dataTotal.Add(t));
            }

            return dataTotal;
        }

        /// <summary>
        /// Wraps each point on its own, with no partner (outData is null), and keeps the same cycle
        /// slicing as the round-trip conversion.
        /// </summary>
        public ObservableCollection<RoundTripDialPressureGaugeSetPointData> ConvertToOneWayPressureData(TestDataBase testData)
        {
            int cycles = SourcePressureData.Max(spData => spData.CycleIndex);
            int pointsOfOneCycle = SourcePressureData.Max(spData => spData.SequenceNumber);

            ObservableCollection<RoundTripDialPressureGaugeSetPointData> dataTotal = new ObservableCollection<RoundTripDialPressureGaugeSetPointData>();

            for (int i = 0; i < cycles; i++)
            {
                ObservableCollection<RoundTripDialPressureGaugeSetPointData> datas = new ObservableCollection<RoundTripDialPressureGaugeSetPointData>();

                // Within each cycle, every negative set point is listed before the others, in
                // their original order, before the sequencing service runs.
                if ((Profile as PressureCalibrationProfile).Range.RangeType == PressureRangeType.PressureVacuum)
                {
                    ObservableCollection<DialPressureGaugeSetPointData> pData = new ObservableCollection<DialPressureGaugeSetPointData>();
                    ObservableCollection<DialPressureGaugeSetPointData> sData = new ObservableCollection<DialPressureGaugeSetPointData>();
                    for (int j = i * pointsOfOneCycle; j < (i + 1) * pointsOfOneCycle; j++)
                    {
                        if (SourcePressureData[j].SetPoint < 0)
                            pData.Add(SourcePressureData[j]);
                        else
                            sData.Add(SourcePressureData[j]);
                    }

                    for (int j = 0; j < pData.Count; j++)
                    {
                        DialPressureGaugeSetPointData inData = pData[j];                        

                        RoundTripDialPressureGaugeSetPointData data = new RoundTripDialPressureGaugeSetPointData(testData, inData,null);
                        data.SequenceNumber = inData.SequenceNumber;
                        data.CycleIndex = i;
                        datas.Add(data);
                    }

                    for (int j = 0; j < sData.Count; j++)
                    {
                        DialPressureGaugeSetPointData inData = sData[j];

                        RoundTripDialPressureGaugeSetPointData data = new RoundTripDialPressureGaugeSetPointData(testData, inData,null);
                        data.SequenceNumber = inData.SequenceNumber;
                        data.CycleIndex = i;
                        datas.Add(data);
                    }

                    SequencingService.SetCollectionSequence(datas);
                }
                else
                {
                    // Non-vacuum range: every point of the cycle gets its own record, in source
                    // order.
                    for (int j = 0; j < pointsOfOneCycle; j++)
                    {
                        DialPressureGaugeSetPointData inData = SourcePressureData[i * pointsOfOneCycle + j];                       

                        RoundTripDialPressureGaugeSetPointData data = new RoundTripDialPressureGaugeSetPointData(testData, inData,null);
                        data.SequenceNumber = inData.SequenceNumber;
                        data.CycleIndex = i;
                        datas.Add(data);
                    }

                    SequencingService.SetCollectionSequence(datas);
                }

                datas.ToList().ForEach(t => dataTotal.Add(t));
            }

            return dataTotal;
        }

        /// <summary>
        /// Empties both point collections and the selection. Initialize must run again before the
        /// indexer or the Convert methods can find any data.
        /// </summary>
        public override void Clear()
        {
            BindingPressureData.Clear();
            SourcePressureData.Clear();

            SelectedCycleItem = null;
        }

        /// <summary>
        /// Returns false as soon as any point fails its own check, and also when there are no
        /// points at all.
        /// </summary>
        public override bool IsValidData()
        {
            if (SourcePressureData == null || SourcePressureData.Count == 0)
                return false;

            foreach (DialPressureGaugeSetPointData item in SourcePressureData)
            {
                if (!item.ValidData())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Calculates the points in list order and stops at the first point that fails. Points
        /// after that one are not calculated in this run.
        /// </summary>
        public override bool Calculate()
        {
            bool rtn = true;

            // Set points are rounded before any point is calculated, because tolerances and errors
            // are derived from them.
            Profile.RoundSetPoint(SourcePressureData.Select(t => t.CalibrationPoint), this);

            foreach (DialPressureGaugeSetPointData item in SourcePressureData)
            {
                if (!item.Calculate())
                {
                    rtn = false;
                    break;
                }
            }

            // For a vacuum gauge with a stop pin, the zero set point keeps its tolerance value,
            // but its tolerance text loses its first character. When the text was built by
            // CalculateSingleSetPoint, that character is the "±" sign.
            if ((this.UUTInfo as PrecisionPressureGaugeInfo).StopPin && (this.UUTInfo as PrecisionPressureGaugeInfo).Range.RangeType == PressureRangeType.Vacuum)
                SourcePressureData.Where(t => t.CalibrationPoint.SetPoint == 0 && !string.IsNullOrEmpty(t.ToleranceOfReadingString)).All(t =>
                {
                    t.ToleranceOfReadingString = t.ToleranceOfReadingString.Substring(1);
                    return true;
                });

            // The failure of any point marks both TestResult and the reading-error item UnPass.
            // The method still returns true, so callers must read the status rather than the
            // return value.
            TestResult = TestItemOfReadingError = rtn ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
            
            bool reVal = true;
            
            return reVal;
        }

        public override CalibrationRecordTestItemStatus IsPass()
        {
            return TestItemOfReadingError;
        }

        /// <summary>
        /// No failing item name is produced for this gauge; the result is always empty.
        /// </summary>
        public override string GetNoPassItem()
        {
            return "";
        }

        /// <summary>
        /// Points lose their back-reference to this test data when deserialized, so it is set again
        /// here. The check on SourcePressureData only decides whether any relinking happens.
        /// </summary>
        public override void DataMapping()
        {
            if (SourcePressureData != null)
            {
                foreach (DialPressureGaugeSetPointData spData in SourcePressureData)
                {
                    spData.TestData = this;                    
                }                
            }
        }

        /// <summary>
        /// Both casts assume this instance's UUT info and point types. The tolerance depends on
        /// both the set point and the reference reading.
        /// </summary>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            PrecisionPressureGaugeInfo info = (this.UUTInfo as PrecisionPressureGaugeInfo);
            DialPressureGaugeSetPointData sp = spData as DialPressureGaugeSetPointData;
            return info.GetTolerance(sp.SetPoint, sp.RefValue);
        }

        /// <summary>
        /// Resets every reading and result to NaN or empty. NaN is what ValidSingleSetPoint looks
        /// for, so a reset point counts as invalid until its readings are entered again.
        /// </summary>
        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
            DialPressureGaugeSetPointData data = spData as DialPressureGaugeSetPointData;            

            data.RefValue =
            data.NotTappedUUTValue =
            data.TappedUUTValue =
            data.ReadingError =
            data.ToleranceOfTappedChanges =
            data.ToleranceOfReading =
            data.TappedChanges =
            data.TappedReadingError =
            data.NotTappedReadingError = double.NaN;

            data.RefValueString =
            data.NotTappedUUTValueString =
            data.TappedUUTValueString =
            data.ReadingErrorString =
            data.ToleranceOfTappedChangesString =
            data.ToleranceOfReadingString =
            data.TappedChangesString =
            data.TappedReadingErrorString =
            data.NotTappedReadingErrorString = "";

            // A null IsValidData or Passed means the point has not been checked or calculated yet.
            data.IsValidData = 
            data.Passed = null;

            data.TAR = double.NaN;
            data.TARString = "";
        }

        /// <summary>
        /// SetPoint, RefValue and TappedUUTValue are always required. Without tapping,
        /// TappedUUTValue serves as the only gauge reading. NotTappedUUTValue is required only
        /// while the tapping item is active.
        /// </summary>
        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            DialPressureGaugeSetPointData data = spData as DialPressureGaugeSetPointData;

            List<double> inputs = new List<double>();

            inputs.Add(data.SetPoint);
            inputs.Add(data.RefValue);
            inputs.Add(data.TappedUUTValue);

            if (TestItemOfTappingChanges != CalibrationRecordTestItemStatus.NotCalibration)
            {
                inputs.Add(data.NotTappedUUTValue);
            }

            data.IsValidData = !PressureDataCalculator.ContainNaN(inputs);

            // The result is stored on the point as well as returned, so the point keeps its
            // validity flag.
            return data.IsValidData.Value;
        }

        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            // Stops before touching any result field when a required reading is NaN, leaving the
            // earlier values on the point.
            if (!ValidSingleSetPoint(spData))
                return false;

            PrecisionPressureGaugeInfo info = (this.UUTInfo as PrecisionPressureGaugeInfo);
            DialPressureGaugeSetPointData data = spData as DialPressureGaugeSetPointData;
            
            // The tapped-change tolerance is half the absolute reading tolerance. For example,
            // ±0.5 gives 0.25.
            data.ToleranceOfReading = Math.Round(GetSingleSetPointTolerance(spData), 8);
            data.ToleranceOfTappedChanges = Math.Round(Math.Abs(data.ToleranceOfReading) / 2, 8);            

            if (TestItemOfTappingChanges != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Each error is the gauge reading minus the reference value, first rounded to
                // ReferenceDecimalDigits and then converted to the gauge's scale.
                data.TappedReadingError = DecimalDigitsRound.RoundDoubleDataByResolution(
                                            data.TappedUUTValue - info.PressureToScaleValue(DecimalDigitsRound.RoundDouble(data.RefValue, ReferenceDecimalDigits)), 
                                            info.Resolution, 
                                            info.EstimatedAccuracy);

                data.NotTappedReadingError = DecimalDigitsRound.RoundDoubleDataByResolution(
                                                data.NotTappedUUTValue - info.PressureToScaleValue(DecimalDigitsRound.RoundDouble(data.RefValue, ReferenceDecimalDigits)), 
                                                info.Resolution,
                                                info.EstimatedAccuracy);

                // The larger error by magnitude is kept, and the not-tapped error wins a tie. With
                // a tapped error of 0.3 and a not-tapped error of -0.4, ReadingError is -0.4.
                data.ReadingError = DecimalDigitsRound.RoundDoubleDataByResolution(
                                    Math.Abs(data.TappedReadingError) > Math.Abs(data.NotTappedReadingError) ? data.TappedReadingError : data.NotTappedReadingError,
                                     info.Resolution,
                                     info.EstimatedAccuracy);

                data.TappedChanges = DecimalDigitsRound.RoundDoubleDataByResolution(
                                                    Math.Abs(data.TappedUUTValue - data.NotTappedUUTValue),
                                                    info.Resolution,
                                                    info.EstimatedAccuracy);

                // Both conditions must hold. Continuing the example and ignoring rounding, |-0.4|
                // ≤ 0.5 passes, but the readings differ by 0.7, which is more than 0.25, so the
                // point fails.
                data.Passed = Math.Abs(data.ReadingError) <= data.ToleranceOfReading && data.TappedChanges <= data.ToleranceOfTappedChanges;
            }
            else
            {
                // Without tapping, the single reading's error is stored unrounded. Only
                // ReadingError is rounded to the resolution.
                data.NotTappedReadingError = data.TappedUUTValue - info.PressureToScaleValue(DecimalDigitsRound.RoundDouble(data.RefValue, ReferenceDecimalDigits));
                data.ReadingError = DecimalDigitsRound.RoundDoubleDataByResolution(
                                             data.NotTappedReadingError,
                                             info.Resolution,
                                             info.EstimatedAccuracy);                

                // Here only the reading error decides the result; the tapped-change check is
                // skipped.
                data.Passed = Math.Abs(data.ReadingError) <= data.ToleranceOfReading;
            }

            //Display Setting            
            data.RefValueString = DecimalDigitsRound.Round(data.RefValue, ReferenceDecimalDigits);
            // These display strings follow the gauge's resolution and estimated accuracy. The
            // tolerance string instead uses the plain default formatting of the stored double.
            data.TappedUUTValueString = DecimalDigitsRound.RoundDataByResolution(data.TappedUUTValue, info.Resolution, info.EstimatedAccuracy);
            data.TappedReadingErrorString = DecimalDigitsRound.RoundDataByResolution(data.TappedReadingError, info.Resolution, info.EstimatedAccuracy);
            data.ToleranceOfReadingString = "±" + data.ToleranceOfReading;
            data.ReadingErrorString = DecimalDigitsRound.RoundDeviationByResolution(data.ReadingError, info.Resolution, info.EstimatedAccuracy);            

            // The strings for the tapping fields are filled only while tapping is calibrated;
            // otherwise they keep their earlier content.
            if (TestItemOfTappingChanges != CalibrationRecordTestItemStatus.NotCalibration)
            {
                data.NotTappedReadingErrorString = DecimalDigitsRound.RoundDataByResolution(data.NotTappedReadingError, info.Resolution, info.EstimatedAccuracy);
                data.NotTappedUUTValueString = DecimalDigitsRound.RoundDataByResolution(data.NotTappedUUTValue, info.Resolution, info.EstimatedAccuracy);
                data.ToleranceOfTappedChangesString = DecimalDigitsRound.RoundDataByResolution(data.ToleranceOfTappedChanges, info.Resolution, info.EstimatedAccuracy);                
                data.TappedChangesString = DecimalDigitsRound.RoundDataByResolution(data.TappedChanges, info.Resolution, info.EstimatedAccuracy);
            }

            //計算Reference Accuracy
            CalcReferenceAccuracy(spData, info.Range.Unit, data.RefValue, data.ToleranceOfReading);

            // Passed was always set by one of the two branches above, so reading Value here does
            // not meet a null.
            return data.Passed.Value;
        }
                
        /// <summary>
        /// Reads or writes point pointIndex of tab cycleIndex. Both indices are zero-based. Only
        /// the upper bounds are checked, so a negative index makes the collection throw.
        /// </summary>
        public DialPressureGaugeSetPointData this[int cycleIndex, int pointIndex]
        {
            get
            {
                // The point index is checked against the profile's point count, not against the
                // tab's own list.
                if (cycleIndex < this.BindingPressureData.Count && pointIndex < this.Profile.TestProgramPoints.Count)
                    return this.BindingPressureData[cycleIndex].CyclePressureData[pointIndex] as DialPressureGaugeSetPointData;
                else
                    return null;
            }
            // An out-of-range write is ignored without any error. An in-range write replaces the
            // point only in the tab, leaving SourcePressureData and the grouped view holding the
            // old object.
            set
            {
                if (cycleIndex < this.BindingPressureData.Count && pointIndex < this.Profile.TestProgramPoints.Count)
                    this.BindingPressureData[cycleIndex].CyclePressureData[pointIndex] = value;
            }
        }
    }
}
