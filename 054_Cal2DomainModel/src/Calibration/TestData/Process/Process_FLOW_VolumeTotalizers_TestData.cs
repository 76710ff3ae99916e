/*
 * Builds and grades the calibration records of a flow volume totalizer. Initialize derives decimal
 * digits from the gauge resolution, takes the tolerance from the gauge's full scale accuracy and
 * lays out one set point per profile point, each holding one entry per cycle, all seeded with the
 * gauge's total flow. AssignmentData parses the typed reference and UUT strings into numbers.
 * Calculate then re-reads the tolerance, lets each set point compute its own errors and grades the
 * base error item by the largest error magnitude against that tolerance. The per-set-point
 * tolerance, validation and calculation overrides do nothing here, because all point-level work
 * runs through the set point objects in CalculateError.
 */
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2Chart.Helper;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Windows.Data;
using Cal2.Core.Services;
using Cal2.Core.Extensions;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using System.Collections.ObjectModel;

namespace Cal2.DomainModel.Calibration.TestData.Process
{
    /// <summary>
    /// Test data for one calibration run, kept as one flat set point collection plus grading state.
    /// Members marked NonSerialized are UI views, so they come back null after deserialization
    /// until someone assigns them.
    /// </summary>
    [Serializable]
    public class Process_FLOW_VolumeTotalizers_TestData : TestDataBase
    {
        #region Private properties
        /// <summary>
        /// Per-cycle tab items for the UI. This class never assigns or reads the field itself.
        /// </summary>
        [NonSerialized]
        private ObservableCollection<ProcessDataTabItem> _BindingProcessData;
        /// <summary>
        /// Grouped view of every cycle entry, grouped by CycleIndex; InitilizeProfile rebuilds it.
        /// </summary>
        [NonSerialized]
        private ListCollectionView _GroupedTestDataList;
        [NonSerialized]
        private ProcessDataTabItem _SelectedCycleItem;

        /// <summary>
        /// One element per profile set point; each element owns the cycle entries in its
        /// SetPointDataList.
        /// </summary>
        private ObservableCollection<FLOWVolumeTotalizers_SetPointData> _SourceProcessData;
        /// <summary>
        /// Signed error with the largest magnitude over all set points, so its sign is kept.
        /// </summary>
        private double _MaxReadingError;
        private string _MaxReadingErrorStr;
        private string _ToleranceOfBaseStr;
        /// <summary>
        /// Set by CalculateError once MaxReadingErrorStr has been produced; it is not reset
        /// elsewhere in this class.
        /// </summary>
        private bool _IsAllValueCalculatedValid = false;
        /// <summary>
        /// Drives IsPass through TestItemStatusList; NotCalibration skips the error calculation
        /// entirely.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;
        #endregion

        #region Constructor
        /// <summary>
        /// With no UUT info, Initialize returns at once, so this instance starts with no set
        /// points.
        /// </summary>
        public Process_FLOW_VolumeTotalizers_TestData() { this.Initialize(); }

        public Process_FLOW_VolumeTotalizers_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy) :
                    base(uutInfo, profile, accuracy)
        {
            this.Initialize();
        }
        #endregion

        #region Public properties
        public ObservableCollection<ProcessDataTabItem> BindingProcessData
        {
            get { return _BindingProcessData; }
            set { this.SetPropertyValue(ref _BindingProcessData, value, () => this.BindingProcessData); }
        }
        public ListCollectionView GroupedTestDataList
        {
            get { return _GroupedTestDataList; }
            set { this.SetPropertyValue(ref _GroupedTestDataList, value, () => this.GroupedTestDataList); }
        }
        public ProcessDataTabItem SelectedCycleItem
        {
            get { return _SelectedCycleItem; }
            set { this.SetPropertyValue(ref _SelectedCycleItem, value, () => this.SelectedCycleItem); }
        }
        public ObservableCollection<FLOWVolumeTotalizers_SetPointData> SourceProcessData
        {
            get { return _SourceProcessData; }
            set { this.SetPropertyValue(ref _SourceProcessData, value, () => this.SourceProcessData); }
        }

        public double MaxReadingError
        {
            get { return _MaxReadingError; }
            set { this.SetPropertyValue(ref _MaxReadingError, value, () => this.MaxReadingError); }
        }
        public string MaxReadingErrorStr
        {
            get { return _MaxReadingErrorStr; }
            set { this.SetPropertyValue(ref _MaxReadingErrorStr, value, () => this.MaxReadingErrorStr); }
        }
        /// <summary>
        /// Plain auto-property without change notification; bindings should use ToleranceOfBaseStr,
        /// which is set in the same step.
        /// </summary>
        public double ToleranceOfBase { get; set; }
        public string ToleranceOfBaseStr
        {
            get { return _ToleranceOfBaseStr; }
            set { this.SetPropertyValue(ref _ToleranceOfBaseStr, value, () => this.ToleranceOfBaseStr); }
        }
        public bool IsAllValueCalculatedValid
        {
            get { return _IsAllValueCalculatedValid; }
            set { this.SetPropertyValue(ref _IsAllValueCalculatedValid, value, () => this.IsAllValueCalculatedValid); }
        }

        /// <summary>
        /// Built anew on every read and holds exactly one status, so IsPass grades only the base
        /// error item.
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestItemStatusList { get { return new List<CalibrationRecordTestItemStatus>() { this.TestItemOfBaseError }; } }
        public CalibrationRecordTestItemStatus TestItemOfBaseError
        {
            get { return _TestItemOfBaseError; }
            set { this.SetPropertyValue(ref _TestItemOfBaseError, value, "TestItemOfBaseError", true); }
        }

        #endregion
 
        #region Public method

        /// <summary>
        /// Parses each cycle's ascending reference and UUT strings. When parsing succeeds, the
        /// string is rounded for display: reference strings to ReferenceDecimalDigits, UUT strings
        /// to UUTDecimalDigits. The numeric field keeps the unrounded parsed value. When parsing
        /// fails, both the string and the number stay as they were. For example, if
        /// UUTDecimalDigits is 2, reference strings are rounded to 3 digits and UUT strings to 2.
        /// </summary>
        public override void AssignmentData()
        {
            if (this.SourceProcessData == null) return;

            this.SourceProcessData.ForEach(t =>
            {
                t.SetPointDataList.ForEach(prop =>
                {
                    Double tempDouble = Double.NaN;

                    #region  Ref value
                    if (Double.TryParse(prop.AscRefValueStr, out tempDouble))
                    {
                        prop.AscRefValueStr = DecimalDigitsRound.Round(prop.AscRefValueStr, this.ReferenceDecimalDigits);
                        prop.AscRefValue = tempDouble;
                    }
                    #endregion

                    #region UUT value
                    if (Double.TryParse(prop.AscUUTValueStr, out tempDouble))
                    {
                        prop.AscUUTValueStr = DecimalDigitsRound.Round(prop.AscUUTValueStr, this.UUTDecimalDigits);
                        prop.AscUUTValue = tempDouble;
                    }
                    #endregion
                });
            });

        }
        /// <summary>
        /// Clear runs before the profile is rebuilt, so the old set points have their test data
        /// cleared and are then replaced.
        /// </summary>
        public override void Initialize()
        {
            if (this.UUTInfo == null) return;
            this.Clear();

            var uutInfo = this.UUTInfo as FLOWVolumeTotalizersGaugeInfo;


            // The reference side carries one more decimal digit than the UUT side, whatever count
            // GetDataDigits derives from the resolution.
            this.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution);
            this.ReferenceDecimalDigits = this.UUTDecimalDigits + 1;

            this.CalculateTolerance();
            this.InitilizeProfile();
        }
        /// <summary>
        /// Resets only the overall result, the no-pass text and per-point readings;
        /// TestItemOfBaseError, MaxReadingError and the tolerance are left untouched.
        /// </summary>
        public override void Clear()
        {
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            this.NoPassContent = String.Empty;

            if (this.SourceProcessData != null)
            {
                foreach (var prop in this.SourceProcessData) prop.ClearTestData();
            }

        }
        public override Boolean IsValidData()
        {
            if (!this.IsValidSensorData()) return false;
            return true;
        }
        /// <summary>
        /// Returns false without changing TestResult or NoPassContent when the UUT info is not a
        /// totalizer gauge.
        /// </summary>
        public override Boolean Calculate()
        {
                     StringBuilder NoPassContentStringBuilder = new StringBuilder();

            #region Tolerance
            if (!this.CalculateTolerance()) return false;
            #endregion

            #region Reading Error       
            // A NotCalibration item is not recomputed; IsPass still counts it as passing.
            if (this.TestItemOfBaseError!=CalibrationRecordTestItemStatus.NotCalibration)
            {
                this.CalculateError(NoPassContentStringBuilder);
            }

            #endregion

            #region Total Result
            this.NoPassContent = NoPassContentStringBuilder.ToString();
            // TestResult is always overwritten here, so a base error still InCalibration (for
            // example after invalid readings) yields UnPass.
            this.TestResult = this.IsPass();
            return this.TestResult == CalibrationRecordTestItemStatus.Pass;
            #endregion
        }
        /// <summary>
        /// Pass only when every listed status is Pass or NotCalibration; InCalibration and UnPass
        /// both give UnPass.
        /// </summary>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            Boolean isAllMeetTest = this.TestItemStatusList.All(t => t == CalibrationRecordTestItemStatus.Pass || t == CalibrationRecordTestItemStatus.NotCalibration);
            return isAllMeetTest ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
        }
        public override string GetNoPassItem()
        {
            return this.NoPassContent;
        }

        /// <summary>
        /// Points every set point and every cycle entry back at this instance through their
        /// TestData property.
        /// </summary>
        public override void DataMapping()
        {
            if (this.SourceProcessData != null)
                foreach (var spItem in this.SourceProcessData)
                {
                    spItem.TestData = this;
                    foreach (var itemPoint in spItem.SetPointDataList) itemPoint.TestData = this;
                }
        }
        #region SetPoint tolerance

        /// <summary>
        /// Always NaN, since per-point tolerance is not used; the set points are graded against
        /// ToleranceOfBase in CalculateError.
        /// </summary>
        public override Double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            return Double.NaN;
        }
        #endregion

        #region SetPoint initial
        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
           
        }
        #endregion

        #region SetPoint Valid
        public override Boolean ValidSingleSetPoint(SetPointDataBase spData)
        {
            return true;
        }
        #endregion

        #region SetPoint calculate
        public override Boolean CalculateSingleSetPoint(SetPointDataBase spData)
        {
            return true;
        }
        #endregion

        /// <summary>
        /// Forwards with isNew false; the overload only resets the base error item to
        /// InCalibration.
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            this.InitialCalibrationItems(false, calItemsSetting);
        }

        /// <summary>
        /// Replaces SourceProcessData with a new layout. For SetPointNumber 2 and Cycles 3 it
        /// creates six cycle entries: sequence numbers 1,1,1,2,2,2 and cycle indices 1,2,3,1,2,3.
        /// Every set point gets the same nominal value, the gauge's TotalFlow.
        /// </summary>
        public override void InitilizeProfile(Boolean isInitilizeRefValue)
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            this.SourceProcessData = new ObservableCollection<FLOWVolumeTotalizers_SetPointData>();

            ObservableCollection<FLOWVolumeTotalizers_SingleCyclePointData> totalShowSinglePointDataList = new ObservableCollection<FLOWVolumeTotalizers_SingleCyclePointData>();
            var uutInfo = this.UUTInfo as FLOWVolumeTotalizersGaugeInfo;
            // Falls back to the unit "L" when no output item is selected.
            String outputUnit = uutInfo.OutputSeletedItem != null ?  uutInfo.OutputSeletedItem.Name : "L";
            if (this.Profile != null && this.Profile.Points != null)
            {
                // The loop count comes from SetPointNumber, while the guard above only checks that
                // Points is not null.
                for (int pointIndex = 0; pointIndex < this.Profile.SetPointNumber; pointIndex++)
                {
                    var setPointData = new FLOWVolumeTotalizers_SetPointData(this);

                    #region for cycle
                    for (int cycleIndex = 0; cycleIndex < this.Profile.Cycles; cycleIndex++)
                    {

                        var singlePointData = new FLOWVolumeTotalizers_SingleCyclePointData();

                        singlePointData.TestData = this;
                        singlePointData.CycleIndex = cycleIndex+1;
                        singlePointData.SequenceNumber = pointIndex + 1;

                        singlePointData.PulseValue = uutInfo.PulseValue;
                        // The reference reading starts at the nominal total flow, and
                        // PaddingTestData can later copy it into the UUT reading.
                        singlePointData.AscRefValue = uutInfo.TotalFlow;

                        setPointData.SetPointDataList.Add(singlePointData);
                        totalShowSinglePointDataList.Add(singlePointData);
                    }
                    #endregion

                    setPointData.SetPoint = uutInfo.TotalFlow;
                    setPointData.CalibrationPoint = new CalibrationPointInfo(uutInfo.TotalFlow,outputUnit);
                    this.SourceProcessData.Add(setPointData);
                }
                // Rounds the calibration point values after all set points are added, then assigns
                // sequence numbers to the collection.
                this.Profile.RoundSetPoint(this.SourceProcessData.Select(t => t.CalibrationPoint));
                SequencingService.SetCollectionSequence(this.SourceProcessData);
            }
            // Built even when the profile is missing, in which case the grouped view is empty.
            this.GroupedTestDataList = CreateGroupedTestDataList(totalShowSinglePointDataList, "CycleIndex");
        }

        /// <summary>
        /// Unlike IsPass, this also accepts InCalibration, so an ungraded item does not count as a
        /// calculation failure here.
        /// </summary>
        public override Boolean GetIsDataCalcPass()
        {
            var resultList = new List<CalibrationRecordTestItemStatus>()
            {
                TestItemOfBaseError
            };
            Boolean isAllTestPass = resultList.All(b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration || b == CalibrationRecordTestItemStatus.InCalibration);
            return isAllTestPass;
        }
        #endregion

        #region Private method

        /// <summary>
        /// Fills only the first cycle of each set point. Its UUT string is set from the numeric
        /// AscRefValue, rounded to UUT digits, when the reference string is not empty. The numeric
        /// value is used, so it matches the reference string once AssignmentData has parsed it.
        /// </summary>
        public void PaddingTestData()
        {
            if (this.SourceProcessData == null)
            {
                return;
            }
            foreach (var spItem in this.SourceProcessData)
            {
                var setPointData = spItem;
                if (setPointData.DataCycle1 != null)
                {
                    var tempPointData = setPointData.DataCycle1;
                    if (!String.IsNullOrEmpty(tempPointData.AscRefValueStr))
                    {
                        tempPointData.AscUUTValueStr = DecimalDigitsRound.Round(tempPointData.AscRefValue, this.UUTDecimalDigits);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false only when UUTInfo is not totalizer gauge info. With another profile type,
        /// the tolerance is left as it was and true is still returned.
        /// </summary>
        public Boolean CalculateTolerance()
        {
            var uutInfoGuage = this.UUTInfo as FLOWVolumeTotalizersGaugeInfo;
            if (uutInfoGuage == null)
            {
                return false;
            }

            if (this.Profile != null && this.Profile is FLOWVolumeTotalizersCalibrationProfile)
            {
                this.ToleranceOfBase = uutInfoGuage.FullScaleAccuracy;
               

                // The display string rounds the tolerance to three decimal digits, independent of
                // the UUT digit count.
                ToleranceOfBaseStr = String.Format("±{0}", DecimalDigitsRound.Round(this.ToleranceOfBase, 3));
            }

            return true;
        }

        /// <summary>
        /// Public, so it can run outside Calculate; this is why it checks NotCalibration again
        /// before grading.
        /// </summary>
        public void CalculateError(StringBuilder NoPassContentStringBuilder)
        {
            // Invalid readings leave MaxReadingError and its string unchanged from the previous
            // run. A Pass status goes back to InCalibration, so Calculate does not grade Pass.
            if (!this.IsValidSensorData())
            {
                if (TestItemOfBaseError == CalibrationRecordTestItemStatus.Pass)
                    TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;
                return;
            }
            // Order per set point: its own calculation first, then maximum value error, its
            // percentage, hysteresis and finally its own pass flag against ToleranceOfBase.
            foreach (var prop in SourceProcessData)
            {
                prop.Calculate();
                prop.GetThisSetPintMaxValueError(this.UUTDecimalDigits);
                prop.GetThisPointMaxValueErrorPercent();

                prop.GetThisSetPointMaxHysteresisError(this.UUTDecimalDigits);


                prop.GetThisSetPointIsPassed(ToleranceOfBase);
            }

            // Safe to take Max and Min here because IsValidSensorData has already ensured the
            // collection is non-empty. Errors 0.2 and -0.5 give max 0.2 and min -0.5; since 0.5 >
            // 0.2, MaxReadingError becomes -0.5. On equal magnitudes the minimum wins.
            double maxError = this.SourceProcessData.Max(t => t.ThisSetPointMaxValueEoor);
            double minError = this.SourceProcessData.Min(t => t.ThisSetPointMaxValueEoor);
            if (Math.Abs(maxError) > Math.Abs(minError)) this.MaxReadingError = maxError;//最大误差
            else this.MaxReadingError = minError;
            this.MaxReadingErrorStr = DecimalDigitsRound.Round(this.MaxReadingError, UUTDecimalDigits);

            // 计算完毕
            if (!String.IsNullOrEmpty(MaxReadingErrorStr))  IsAllValueCalculatedValid = true;
            else IsAllValueCalculatedValid = false;
            if(this.TestItemOfBaseError!=CalibrationRecordTestItemStatus.NotCalibration)
            {
                // A magnitude equal to the tolerance passes: with tolerance 0.5, an error of -0.5
                // grades Pass and -0.51 grades UnPass.
                if (Math.Abs(MaxReadingError) > Math.Abs(this.ToleranceOfBase)) this.TestItemOfBaseError = CalibrationRecordTestItemStatus.UnPass;
                else this.TestItemOfBaseError = CalibrationRecordTestItemStatus.Pass;
            }
          
           
          }

        /// <summary>
        /// Returns false at once when there are no set points or any set point has no cycle
        /// entries. Otherwise it calls ValidData on every entry without stopping early and reports
        /// false if any one fails.
        /// </summary>
        public Boolean IsValidSensorData()
        {
            Boolean result = true;
 
            if (this.SourceProcessData == null || this.SourceProcessData.Count == 0) return false;

            foreach (var spItem in this.SourceProcessData)
            {
                if (spItem.SetPointDataList == null || spItem.SetPointDataList.Count == 0) return false;

                foreach (var prop in spItem.SetPointDataList)
                    if (!prop.ValidData())
                    {
                        result = false;
                        
                    }
            }

            return result;
        }

        /// <summary>
        /// Both parameters are left unused; the only effect is putting the base error item back to
        /// InCalibration.
        /// </summary>
        public void InitialCalibrationItems(Boolean isNew, ObservableCollection<CalibrationItem> calItemsSetting)
        {
            this.TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;
        }

        /// <summary>
        /// Builds error chart points from the first cycle of each set point only, so later cycles
        /// are never plotted. A null or empty test data yields an empty collection.
        /// </summary>
        public static ObservableCollection<ChartPoint> GetChartPointList(Process_FLOW_VolumeTotalizers_TestData testData)
        {
            #region Initialize Result
            ObservableCollection<ChartPoint> lisPoint = new ObservableCollection<ChartPoint>();
            #endregion

            #region Calculate result
            if (testData != null && testData.SourceProcessData != null && testData.SourceProcessData.Count > 0)
            {
                for (int i = 0; i < testData.SourceProcessData.Count; i++)
                {
                    if(testData.SourceProcessData[i].SetPointDataList!=null&&testData.SourceProcessData[i].SetPointDataList.Count>0)
                    {
                        var singleCyclePointData = testData.SourceProcessData[i].DataCycle1;


                        if(singleCyclePointData!=null)
                        {
                            // Each set point adds up to two points: an up stroke for the ascending
                            // error and a down stroke for the descending error, each skipped when
                            // its error is NaN.
                            if (!double.IsNaN(singleCyclePointData.AscReadingError))
                            {
                                var ascChartPoint = new ChartPoint();
                                ascChartPoint.SetPoint = singleCyclePointData.SetPoint;
                                ascChartPoint.Error = singleCyclePointData.AscReadingError;
                                ascChartPoint.ErrorPercent = singleCyclePointData.AscReadingErrorPercent;
                                // Every point carries the same base tolerance and UUT digit count,
                                // taken from the test data rather than the cycle entry.
                                ascChartPoint.Tolerance = testData.ToleranceOfBase;
                                ascChartPoint.DecimalDigits = testData.UUTDecimalDigits;
                                ascChartPoint.Stroke = Stroke.Up;
                                lisPoint.Add(ascChartPoint);

                            }

                            if (!double.IsNaN(singleCyclePointData.DescReadingError))
                            {
                                var descPoint = new ChartPoint();
                                descPoint.SetPoint = singleCyclePointData.SetPoint;
                                descPoint.Error = singleCyclePointData.DescReadingError;

                                descPoint.ErrorPercent = singleCyclePointData.DescReadingErrorPencent;
                                descPoint.Tolerance = testData.ToleranceOfBase;
                                descPoint.DecimalDigits = testData.UUTDecimalDigits;
                                descPoint.Stroke = Stroke.Down;
                                lisPoint.Add(descPoint);
                            }

                        }
                    }
                    
                }
            }
            #endregion

            return lisPoint;
        } 
        #endregion
    }
}
