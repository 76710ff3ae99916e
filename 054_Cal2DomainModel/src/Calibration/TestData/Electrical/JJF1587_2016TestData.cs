/*
 * Stores and evaluates a multimeter calibration record: one appearance-check result plus one
 * indicator item per measurement function (AC and DC voltage, AC and DC current, resistance).
 * Construction calls Initialize, which reads the profile's multimeter model and builds one range
 * entry per range the model reports. Entered readings arrive as strings. AssignmentData parses
 * them into UUTValue, and CalculateSingleSetPoint turns each value into an error, a tolerance and
 * a pass flag. Calculate lets each indicator item evaluate, then IsPass combines the results. Only
 * items marked IsCheck take part in defaults, clearing, validation and the verdict.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using Cal2.Core.Extensions;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Electrical;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Electrical;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Electrical;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Multimeter;
using Cal2.MetrologyBase;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.TestData.Electrical
{
    [Serializable]
    public class JJF1587_2016TestData : TestDataBase
    {
        /// <summary>
        /// Instance field initializers run before this body, so all six items already exist when
        /// Initialize fills them.
        /// </summary>
        public JJF1587_2016TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile) : base(uutInfo, profile)
        {
            Initialize();
        }

        public MultimeterModel MultimeterModel { get; private set; }

        /// <summary>
        /// Builds a new collection on every read, so adding to or removing from it changes nothing
        /// here; replacing an item through its property shows up on the next read. The order is AC
        /// volt, DC volt, AC amp, DC amp, resistance.
        /// </summary>
        public ObservableCollection<MultimeterIndicatorTestDataItem> IndicatorTestItems
        {
            get
            {
                return new ObservableCollection<MultimeterIndicatorTestDataItem>
                       {
                           IndicatorItemOfACVolt,
                           IndicatorItemOfDCVolt,
                           IndicatorItemOfACAmp,
                           IndicatorItemOfDCAmp,
                           IndicatorItemOfOhm
                       };
            }
        }

        /// <summary>
        /// Holds the same five indicator items, preceded by the appearance check. IsPass reads this
        /// list, so the appearance check counts toward the verdict, while the loops over
        /// IndicatorTestItems skip it.
        /// </summary>
        public ObservableCollection<TestResultItemWithBool> AllTestItems
        {
            get
            {
                return new ObservableCollection<TestResultItemWithBool>
                       {
                           TestItemOfAppearanceCheck,
                           IndicatorItemOfACVolt,
                           IndicatorItemOfDCVolt,
                           IndicatorItemOfACAmp,
                           IndicatorItemOfDCAmp,
                           IndicatorItemOfOhm
                       };
            }
        }


        /// <summary>
        /// Initialize only marks this item as checked; nothing in this class sets its pass state.
        /// </summary>
        private TestResultItemWithBool _TestItemOfAppearanceCheck = new TestResultItemWithBool("AppearanceCheck") ;
        public TestResultItemWithBool TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            set { SetPropertyValue(ref _TestItemOfAppearanceCheck, value, () => TestItemOfAppearanceCheck); }
        }

        #region 数据类属性
        /// <summary>
        /// Each indicator item receives its TestItem, IsCheck and ranges only from
        /// InitialIndicatorCalItems, and only when the model reports ranges for its function.
        /// </summary>
        private MultimeterIndicatorTestDataItem _IndicatorItemOfACVolt = new MultimeterIndicatorTestDataItem("");
        public MultimeterIndicatorTestDataItem IndicatorItemOfACVolt
        {
            get { return _IndicatorItemOfACVolt; }
            set { SetPropertyValue(ref _IndicatorItemOfACVolt, value, () => IndicatorItemOfACVolt); }
        }

        private MultimeterIndicatorTestDataItem _IndicatorItemOfDCVolt = new MultimeterIndicatorTestDataItem("");
        public MultimeterIndicatorTestDataItem IndicatorItemOfDCVolt
        {
            get { return _IndicatorItemOfDCVolt; }
            set { SetPropertyValue(ref _IndicatorItemOfDCVolt, value, () => IndicatorItemOfDCVolt); }
        }

        private MultimeterIndicatorTestDataItem _IndicatorItemOfACAmp = new MultimeterIndicatorTestDataItem("");
        public MultimeterIndicatorTestDataItem IndicatorItemOfACAmp
        {
            get { return _IndicatorItemOfACAmp; }
            set { SetPropertyValue(ref _IndicatorItemOfACAmp, value, () => IndicatorItemOfACAmp); }
        }

        private MultimeterIndicatorTestDataItem _IndicatorItemOfDCAmp = new MultimeterIndicatorTestDataItem("");
        public MultimeterIndicatorTestDataItem IndicatorItemOfDCAmp
        {
            get { return _IndicatorItemOfDCAmp; }
            set { SetPropertyValue(ref _IndicatorItemOfDCAmp, value, () => IndicatorItemOfDCAmp); }
        }

        private MultimeterIndicatorTestDataItem _IndicatorItemOfOhm =  new MultimeterIndicatorTestDataItem("");
        public MultimeterIndicatorTestDataItem IndicatorItemOfOhm
        {
            get { return _IndicatorItemOfOhm; }
            set { SetPropertyValue(ref _IndicatorItemOfOhm, value, () => IndicatorItemOfOhm); }
        }
        #endregion


        /// <summary>
        /// Does nothing unless Profile is a DigitalMultimeterCalibrationProfile. For any other
        /// profile, MultimeterModel stays null and no item, not even the appearance check, is
        /// marked checked here.
        /// </summary>
        public override void Initialize()
        {
            if (Profile != null)
            {
                var multimeterProfile = Profile as DigitalMultimeterCalibrationProfile;
                if (multimeterProfile != null)
                {
                    MultimeterModel = multimeterProfile.Model;
                    InitialCalibrationItems();
                }
            }
        }

        private void InitialCalibrationItems()
        {
            // The appearance check is marked checked even when the model is null, so it enters
            // IsPass whenever a multimeter profile is present.
            TestItemOfAppearanceCheck.IsCheck = true;
            if (MultimeterModel != null)
            {
                // Each call appends to one indicator item's RangeDatas without clearing it first,
                // so running the initialisation again adds a second set of ranges.
                InitialIndicatorCalItems(MultimeterTestItem.ACVOLT);
                InitialIndicatorCalItems(MultimeterTestItem.DCVOLT);
                InitialIndicatorCalItems(MultimeterTestItem.ACAMP);
                InitialIndicatorCalItems(MultimeterTestItem.DCAMP);
                InitialIndicatorCalItems(MultimeterTestItem.DCOHM);
            }
        }

        private void InitialIndicatorCalItems(MultimeterTestItem item)
        {
            // The model decides which functions are calibrated: a function with zero ranges leaves
            // its item unchecked, so defaults, clearing, validation and IsPass all ignore it.
            var rangeDatas = MultimeterModel.GetMultimeterGearRanges(item);
            var indicatorItem = GetTestDataItem(item);
            if (rangeDatas.Count > 0)
            {
                indicatorItem.IsCheck = true;
                indicatorItem.TestItem = item;
                MultimeterRangeFinalResult rang = null;
                foreach (var rangeData in rangeDatas)
                {
                    // Each range result is built from this instance and the model's range data,
                    // and it keeps the range's description; ranges stay in the order the model
                    // returned them.
                    rang = new MultimeterRangeFinalResult(this, rangeData);
                    rang.Description = rangeData.Description;
                    indicatorItem.RangeDatas.Add(rang);
                }
            }
        }

        /// <summary>
        /// Maps a test item to its indicator property. DCOHM selects the resistance item, and any
        /// other value returns null, which callers must handle.
        /// </summary>
        public MultimeterIndicatorTestDataItem GetTestDataItem(MultimeterTestItem testItem)
        {
            if (testItem == MultimeterTestItem.ACVOLT)
                return IndicatorItemOfACVolt;
            if (testItem == MultimeterTestItem.DCVOLT)
                return IndicatorItemOfDCVolt;
            if (testItem == MultimeterTestItem.ACAMP)
                return IndicatorItemOfACAmp;
            if (testItem == MultimeterTestItem.DCAMP)
                return IndicatorItemOfDCAmp;
            if (testItem == MultimeterTestItem.DCOHM)
                return IndicatorItemOfOhm;
            return null;
        }

        /// <summary>
        /// Fills only blank points: a set point whose UUTValue is NaN gets its SetPoint as both the
        /// reference value and the reading. The reference string is rounded to one more decimal
        /// digit than the reading string, so with DataDigits 3 the reference uses 4 digits and the
        /// reading 3. Points that already hold a reading, and all unchecked items, are left
        /// unchanged.
        /// </summary>
        public void SetDefaultValue()
        {
            foreach (MultimeterIndicatorTestDataItem testDataItem in IndicatorTestItems)
            {
                if (!testDataItem.IsCheck)
                    continue;
                testDataItem.RangeDatas.ForEach(rangeData =>
                                                  {
                                                      rangeData.SetPointDatas.ForEach(setPointData =>
                                                                                          {
                                                                                              if (
                                                                                                  double.IsNaN(
                                                                                                               setPointData.
                                                                                                                   UUTValue))
                                                                                              {
                                                                                                  setPointData.
                                                                                                      RefValue =
                                                                                                          setPointData.
                                                                                                           UUTValue =
                                                                                                               setPointData
                                                                                                                   .
                                                                                                                          SetPoint;
                                                                                                  setPointData.
                                                                                                      RefValueString =
                                                                                                          DecimalDigitsRound.
                                                                                                              Round(
                                                                                                                    setPointData
                                                                                                                        .
                                                                                                                     SetPoint,
                                                                                                                    setPointData.
                                                                                                                        DataDigits +
                                                                                                                    1);
                                                                                                  setPointData.
                                                                                                      UUTValueString =
                                                                                                          DecimalDigitsRound
                                                                                                              .
                                                                                                              Round(
                                                                                                                    setPointData
                                                                                                                        .
                                                                                                                     SetPoint,
                                                                                                                    setPointData
                                                                                                                        .
                                                                                                                        DataDigits);
                                                                                              }
                                                                                          });
                                                  }
                    );
            }
        }

       

        public override bool Calculate()
        {
            // The status is reset first, so an early return below leaves it at InCalibration
            // instead of an earlier verdict.
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            var sb = new StringBuilder();
            #region 判定、计算

            // Items are evaluated in order and share one StringBuilder. The first item that fails
            // stops the run, and the items after it keep their previous results.
            if (!IndicatorItemOfACVolt.Calculate(sb)) return false;
            if (!IndicatorItemOfDCVolt.Calculate(sb)) return false;
            if (!IndicatorItemOfACAmp.Calculate(sb)) return false;
            if (!IndicatorItemOfDCAmp.Calculate(sb)) return false;
            if (!IndicatorItemOfOhm.Calculate(sb)) return false;
            // Reached only when all five items calculated; the verdict comes from IsPass over
            // AllTestItems.
            TestResult = IsPass();

            #endregion
            return true;
        }

        /// <summary>
        /// Returns true for any MultimeterSetPointData, even when only ReadingError was updated,
        /// and false for every other set point type.
        /// </summary>
        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            var data = spData as MultimeterSetPointData;
            if (data != null)
            {
                // The reading error is the reading minus the set point, rounded to DataDigits.
                // When Accuracy is null or the rounded error is NaN, this is the only value that
                // changes.
                data.ReadingError =  DecimalDigitsRound.RoundDouble(data.UUTValue - data.SetPoint, data.DataDigits);
                if (data.Accuracy != null && !double.IsNaN(data.ReadingError))
                {
                    double tolerance = 0;
                    // TYPE1 tolerance is a percentage of the set point plus a count of
                    // least-significant digits: SetPoint 10, RDPercent 0.05, DataDigits 4 and
                    // DigitCount 3 give 0.005 + 3 × 0.0001 = 0.0053. Other types add a percentage
                    // of the range value instead: SetPoint 10, RDPercent 0.05, range 20 and
                    // FSPercent 0.01 give 0.005 + 0.002 = 0.007.
                    if (data.Accuracy.AccuracyType == MultimeterAccuracyType.TYPE1)
                        tolerance = Math.Abs(data.SetPoint * data.Accuracy.RDPercent/100) +
                                    Math.Pow(10, data.DataDigits * -1)*data.Accuracy.DigitCount;
                    else
                        tolerance = Math.Abs(data.SetPoint * data.Accuracy.RDPercent / 100) +
                                    Math.Abs(data.Range.Range.Value * data.Accuracy.FSPercent /100);
                    data.Tolerance =  DecimalDigitsRound.RoundDouble(tolerance, data.DataDigits);
                    // The limit is inclusive: with a tolerance of 0.0053, an error of exactly
                    // -0.0053 passes.
                    data.Passed = Math.Abs(data.ReadingError) <= data.Tolerance;
                }
                return true;
            }
            return false;
        }

        public override void Clear()
        {
            // Resets the overall status and, for checked indicator items only, their pass flag,
            // every point's numeric values (to NaN) and every point's strings (to empty). Set
            // points, ranges and the appearance check are kept.
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            foreach (MultimeterIndicatorTestDataItem testDataItem in IndicatorTestItems)
            {
                if (!testDataItem.IsCheck)
                    continue;
                testDataItem.IsPass = false;
                testDataItem.RangeDatas.ForEach(rangeData =>
                                                    {
                                                        rangeData.SetPointDatas.ForEach(setPointData =>
                                                                                            {
                                                                                                setPointData.RefValue =
                                                                                                    setPointData.
                                                                                                     UUTValue =
                                                                                                         double.NaN;
                                                                                                setPointData.
                                                                                                    RefValueString =
                                                                                                        setPointData.
                                                                                                         UUTValueString =
                                                                                                            string.
                                                                                                                Empty;
                                                                                            });
                                                    });
            }
        }

        /// <summary>
        /// Points every range and set point of all five items back at this instance, unchecked
        /// items included; an item with null or empty RangeDatas is skipped.
        /// </summary>
        public override void DataMapping()
        {
            MappingIndicatorItem(IndicatorItemOfACAmp);
            MappingIndicatorItem(IndicatorItemOfACVolt);
            MappingIndicatorItem(IndicatorItemOfDCAmp);
            MappingIndicatorItem(IndicatorItemOfDCVolt);
            MappingIndicatorItem(IndicatorItemOfOhm);
        }

        private void MappingIndicatorItem(MultimeterIndicatorTestDataItem multimeterIndicatorTestDataItem)
        {
            if (multimeterIndicatorTestDataItem?.RangeDatas?.Count > 0)
            {
                foreach (var rangeData in multimeterIndicatorTestDataItem.RangeDatas)
                {
                    rangeData.TestData = this;
                    //范围中的各个点
                    foreach (var spData in rangeData.SetPointDatas)
                    {
                        spData.TestData = this;
                    }
                }
            }
        }

        /// <summary>
        /// Always returns an empty string, whatever the results.
        /// </summary>
        public override string GetNoPassItem()
        {
            return string.Empty;
        }

        /// <summary>
        /// No per-point tolerance is reported here; CalculateSingleSetPoint stores the tolerance on
        /// the set point instead.
        /// </summary>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            return double.NaN;
        }

        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
        }

        public override CalibrationRecordTestItemStatus IsPass()
        {
            // Any checked item with IsPass false, the appearance check included, makes the result
            // UnPass. Unchecked items never affect it, so with nothing checked the result is Pass.
            return AllTestItems.Any(t => t.IsCheck && !t.IsPass) ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
        }

        public override void AssignmentData()
        {
            // Parses each entered string with the current culture and rounds it with RoundDouble45
            // to DataDigits. An empty or unparsable string sets UUTValue to NaN, which
            // ValidSingleSetPoint then reports as invalid.
            foreach (MultimeterIndicatorTestDataItem testDataItem in IndicatorTestItems)
            {
                if (!testDataItem.IsCheck)
                    continue;
                testDataItem.RangeDatas.ForEach(rangeData =>
                                                    {
                                                        rangeData.SetPointDatas.ForEach(setPointData =>
                                                                                            {
                                                                                                double value = 0;
                                                                                                if (
                                                                                                    double.TryParse(
                                                                                                                    setPointData
                                                                                                                        .
                                                                                                                     UUTValueString
                                                                                                                   ,
                                                                                                                    out
                                                                                                                        value))
                                                                                                    setPointData.
                                                                                                        UUTValue =
                                                                                                            DecimalDigitsRound
                                                                                                                .
                                                                                                                RoundDouble45
                                                                                                                  (value,
                                                                                                                   setPointData
                                                                                                                       .
                                                                                                                       DataDigits);
                                                                                                else
                                                                                                    setPointData.
                                                                                                        UUTValue =
                                                                                                            double.NaN;
                                                                                            }
                                                                                       );
                                                    }
                    );
            }
        }

        /// <summary>
        /// Handles one point the same way as the loop above; any other set point type is ignored.
        /// </summary>
        public override void AssignmentData(SetPointDataBase spData)
        {
            if (spData is MultimeterSetPointData)
            {
                var setPointData = spData as MultimeterSetPointData;
                double value = double.NaN;
                if (double.TryParse(setPointData.UUTValueString,out value ))
                    setPointData.
                        UUTValue =
                        DecimalDigitsRound.RoundDouble45(value, setPointData.DataDigits);
                else
                    setPointData.
                        UUTValue = double.NaN;
            }
        }

        public override bool IsValidData()
        {
            // Asks each checked indicator item in turn and stops at the first invalid one; the
            // appearance check is not validated.
            foreach (MultimeterIndicatorTestDataItem testDataItem in IndicatorTestItems)
            {
                if (!testDataItem.IsCheck)
                    continue;
                if (!testDataItem.IsValidData())
                {
                    return false;
                }
            }
            return true;
        }

        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            // A point is valid once it holds a numeric reading, which AssignmentData sets from the
            // entered string; every other set point type counts as invalid.
            var data = spData as MultimeterSetPointData;
            if (data != null)
                return !double.IsNaN(data.UUTValue);
            return false;
        }
    }
}
