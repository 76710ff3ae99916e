/*
 * Holds the state of one digital-multimeter test item for a WPF view and moves its readings
 * between the view and a JJF1587_2016TestData record. When a gear profile is given, the
 * constructor builds one MultimeterSetPointData per point of each range, all sharing the same test
 * data, and groups them by range text for display. Editing goes through four commands: a
 * double-click opens a TextBox for input, losing keyboard focus locks it again, and losing focus
 * on a bound point writes it into the test data, recalculates it and refreshes IsPassed and
 * IsCompleted. ImportTestData pushes the local points into the test data's per-range results and
 * ExportTestData pulls them back, both matching by range text, test item type and exact set point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Electrical;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Electrical;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Electrical;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Multimeter;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.DigitalMultimeterTestProgram.Model
{
    public class DigitalMultimeterTestItem : ViewModel
    {
        /// <summary>
        /// Chooses the path in ImportTestData and ExportTestData: per-point readings when true, the
        /// appearance-check item when false.
        /// </summary>
        private bool _IsIndicatorTestItem;
        private MultimeterGearProfile _IndicatorTestItem;
        private JJF1587_2016TestData _TestData;
        /// <summary>
        /// Stays null when no gear profile is supplied, because only InitializeGroupedTestDataList
        /// creates it and that runs only from the constructor.
        /// </summary>
        private ObservableCollection<MultimeterSetPointData> _TestDataPoints;
        /// <summary>
        /// View over TestDataPoints grouped by RangeString; it is left null when there are no
        /// points.
        /// </summary>
        private ListCollectionView _GroupedTestDataList;
        private TestResultItemWithBool _OtherTestItem;
        private bool _IsCompleted = false;
        private bool _IsPassed = false;
        private string _OtherTestItemName = string.Empty;

        public IDelegateCommand CalibrationDataLostFocusCommand { get; private set; }

        public IDelegateCommand CalibrationDataDoubleClickCommand { get; private set; }

        public IDelegateCommand CalibrationDataLostKeyBoardFocusCommand { get; private set; }

        public IDelegateCommand CalibrationDataMouseLeaveCommand { get; private set; }

        public bool IsCompleted
        {
            get => this._IsCompleted;
            set => base.SetPropertyValue<bool>(ref this._IsCompleted, value, () => this.IsCompleted);
        }

        public bool IsPassed
        {
            get => this._IsPassed;
            set => base.SetPropertyValue<bool>(ref this._IsPassed, value, () => this.IsPassed);
        }

        public bool IsIndicatorTestItem
        {
            get => this._IsIndicatorTestItem;
            private set => base.SetPropertyValue<bool>(ref this._IsIndicatorTestItem, value, () => this.IsIndicatorTestItem);
        }

        public MultimeterGearProfile IndicatorTestItem
        {
            get => this._IndicatorTestItem;
            private set => base.SetPropertyValue<MultimeterGearProfile>(ref this._IndicatorTestItem, value, () => this.IndicatorTestItem);
        }

        /// <summary>
        /// This setter does not call InitializeGroupedTestDataList, so points built earlier are not
        /// rebuilt for a new instance.
        /// </summary>
        public JJF1587_2016TestData TestData
        {
            get => this._TestData;
            set => base.SetPropertyValue<JJF1587_2016TestData>(ref this._TestData, value, "TestData");
        }

        public ObservableCollection<MultimeterSetPointData> TestDataPoints
        {
            get => this._TestDataPoints;
        }

        public ListCollectionView GroupedTestDataList
        {
            get => this._GroupedTestDataList;
            set => base.SetPropertyValue<ListCollectionView>(ref this._GroupedTestDataList, value, () => this.GroupedTestDataList);
        }

        public TestResultItemWithBool OtherTestItem
        {
            get => this._OtherTestItem;
            set => base.SetPropertyValue<TestResultItemWithBool>(ref this._OtherTestItem, value, () => this.OtherTestItem);
        }

        public string OtherTestItemName
        {
            get => this._OtherTestItemName;
            set => base.SetPropertyValue<string>(ref this._OtherTestItemName, value, "OtherTestItemName");
        }

        /// <summary>
        /// Builds an item with no gear profile, so no points and no grouped list are created.
        /// </summary>
        public DigitalMultimeterTestItem(JJF1587_2016TestData testDataBase)
            : this(testDataBase, false, null)
        {
        }

        public DigitalMultimeterTestItem(
          JJF1587_2016TestData testDataBase,
          bool isIndicatorTestItem,
          MultimeterGearProfile indicatorTestItem)
        {
            // Each command receives its argument from the view and ignores an argument of the
            // wrong type.
            this.CalibrationDataLostFocusCommand = new DelegateCommand<object>(new Action<object>(this.CalibrationDataLostFocus));
            this.CalibrationDataDoubleClickCommand = new DelegateCommand<object>(new Action<object>(this.CalibrationDataDoubleClick));
            this.CalibrationDataLostKeyBoardFocusCommand = new DelegateCommand<object>(new Action<object>(this.CalibrationDataLostKeyBoardFocus));
            this.CalibrationDataMouseLeaveCommand = new DelegateCommand<object>(new Action<object>(this.CalibrationDataMouseLeave));
            this.IsIndicatorTestItem = isIndicatorTestItem;
            this.IndicatorTestItem = indicatorTestItem;
            // The field is set directly, without change notification, and before
            // InitializeGroupedTestDataList, because each new point copies this TestData;
            // IndicatorTestItem must also be set first, or no points are built.
            this._TestData = testDataBase;
            this.InitializeGroupedTestDataList();
        }

        /// <summary>
        /// Lets a box take focus only while it is writable, so after the pointer leaves, a locked
        /// box cannot receive focus.
        /// </summary>
        private void CalibrationDataMouseLeave(object obj)
        {
            if (!(obj is TextBox))
                return;
            TextBox textBox = obj as TextBox;
            textBox.Focusable = !textBox.IsReadOnly;
        }

        /// <summary>
        /// Returns the box to display mode, undoing CalibrationDataDoubleClick: a fully transparent
        /// background (alpha 0), centred text, read-only and unfocusable.
        /// </summary>
        private void CalibrationDataLostKeyBoardFocus(object obj)
        {
            if (!(obj is TextBox))
                return;
            TextBox textBox = obj as TextBox;
            textBox.Background = new SolidColorBrush(Color.FromArgb(0, byte.MaxValue, byte.MaxValue, byte.MaxValue));
            textBox.TextAlignment = TextAlignment.Center;
            textBox.IsReadOnly = true;
            textBox.Focusable = false;
        }

        /// <summary>
        /// Opens a box for editing: opaque white background, left-aligned, writable and focused,
        /// with all text selected so that typing replaces the old value.
        /// </summary>
        private void CalibrationDataDoubleClick(object obj)
        {
            if (!(obj is TextBox))
                return;
            TextBox textBox = obj as TextBox;
            textBox.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(byte.MaxValue, byte.MaxValue, byte.MaxValue));
            textBox.TextAlignment = TextAlignment.Left;
            textBox.IsReadOnly = false;
            textBox.Focusable = true;
            textBox.Focus();
            textBox.SelectAll();
        }

        /// <summary>
        /// Unlike the other handlers, the argument here is the bound set point, not a TextBox.
        /// </summary>
        private void CalibrationDataLostFocus(object sender)
        {
            if (!(sender is MultimeterSetPointData))
                return;
            // Order matters: the point is written into the test data and recalculated before the
            // totals are read, so IsPassed and IsCompleted see its new Passed value.
            this.DispatcherInvoke(() =>
            {
                this.TestData.AssignmentData(sender as MultimeterSetPointData);
                (sender as MultimeterSetPointData).Calculate();
                // A null Passed counts as failed here, so IsPassed needs every point to be true,
                // while IsCompleted only needs every point to have a result. With points true,
                // false and null, both end false; with an empty list, both are true.
                this.IsPassed = this.TestDataPoints.All<MultimeterSetPointData>(t => t.Passed.GetValueOrDefault());
                this.IsCompleted = this.TestDataPoints.All<MultimeterSetPointData>(t => t.Passed.HasValue);
                (sender as MultimeterSetPointData).FinishTestDate = new DateTime?(DateTime.Now);
            });
        }

        private void InitializeGroupedTestDataList()
        {
            if (this.IndicatorTestItem == null)
                return;
            this._TestDataPoints = new ObservableCollection<MultimeterSetPointData>();
            // Points are added range by range and point by point, so the list keeps the profile's
            // order.
            foreach (MultimeterGearRange range in (IEnumerable<MultimeterGearRange>)this.IndicatorTestItem.Ranges)
            {
                foreach (double point in range.Points.ToList<double>())
                {
                    // The right-hand TestData is this item's TestData, which the constructor set
                    // before this call.
                    MultimeterSetPointData multimeterSetPointData = new MultimeterSetPointData()
                    {
                        TestData = TestData,
                        CalibrationPoint = new CalibrationPointInfo(point, range.Range.Unit.Display),
                        SetPoint = point,
                        RangeString = this.GetRangeString(range),
                        Range = range,
                        Accuracy = range.Accuracy,
                        DataDigits = range.DecimailDigits,
                        TestItemType = range.TestItem
                    };
                    // setPointData and sameSetPointData are both the same object as
                    // multimeterSetPointData.
                    MultimeterSetPointData setPointData = multimeterSetPointData;
                    MultimeterSetPointData sameSetPointData = multimeterSetPointData;
                    string str;
                    // The chained assignment sets ReadingErrorString, ToleranceString and, through
                    // str, UUTValueString to "--".
                    multimeterSetPointData.ToleranceString = str = multimeterSetPointData.ReadingErrorString = "--";
                    sameSetPointData.UUTValueString = str;
                    this._TestDataPoints.Add(setPointData);
                }
            }
            // With no points, the grouped list is left unset.
            if (this.TestDataPoints.Count <= 0)
                return;
            this.GroupedTestDataList = TestDataBase.CreateGroupedTestDataList(TestDataPoints, "RangeString");
        }

        /// <summary>
        /// Finds the point by range text and exact double equality of the set point; it returns
        /// null for a null range, for a NaN set point or when nothing matches.
        /// </summary>
        public MultimeterSetPointData GetCalibrationPointInfo(
          MultimeterGearRange multimeterGearRange,
          double setPoint)
        {
            if (multimeterGearRange == null || double.IsNaN(setPoint))
                return null;
            string rangeString = this.GetRangeString(multimeterGearRange);
            return this.TestDataPoints.FirstOrDefault<MultimeterSetPointData>(t => t.RangeString == rangeString && t.SetPoint == setPoint);
        }

        /// <summary>
        /// AC ranges add their frequency text, so range text R at frequency F becomes "R (F)". This
        /// text is both the grouping key and the lookup key, which keeps the same AC range at two
        /// frequencies apart.
        /// </summary>
        private string GetRangeString(MultimeterGearRange range)
        {
            return range.IsACTestItem ? range.RangeString + " (" + range.FrequenceString + ")" : range.RangeString;
        }

        /// <summary>
        /// Copies readings from this item's points into the test data, the reverse of
        /// ExportTestData.
        /// </summary>
        public void ImportTestData()
        {
            if (this.IsIndicatorTestItem)
            {
                foreach (MultimeterSetPointData testDataPoint in (Collection<MultimeterSetPointData>)this.TestDataPoints)
                {
                    // The gear range is recovered from the point's range text and then used to
                    // find the matching per-range result in the test data.
                    MultimeterGearRange range = this.IndicatorTestItem.Ranges.FirstOrDefault<MultimeterGearRange>(t => this.GetRangeString(t) == testDataPoint.RangeString);
                    MultimeterRangeFinalResult multimeterRangeFinalResult = this.GetMultimeterRangeFinalResult(testDataPoint.TestItemType, range);
                    // Points without a matching range result or set point are skipped silently.
                    if (multimeterRangeFinalResult != null)
                    {
                        MultimeterSetPointData setPointData = multimeterRangeFinalResult.SetPointDatas.FirstOrDefault<MultimeterSetPointData>(t => t.SetPoint == testDataPoint.SetPoint);
                        if (setPointData != null)
                        {
                            setPointData.UUTValue = testDataPoint.UUTValue;
                            setPointData.UUTValueImageID = testDataPoint.UUTValueImageID;
                            setPointData.AssignmentData();
                            // Range is filled only when the target lacks one, so an existing range
                            // is kept.
                            if (setPointData.Range == null)
                                setPointData.Range = testDataPoint.Range;
                            setPointData.Calculate();
                            setPointData.StartTestDate = testDataPoint.StartTestDate;
                            setPointData.FinishTestDate = testDataPoint.FinishTestDate;
                        }
                    }
                }
            }
            else
            {
                // Without a profile, import only replaces the appearance-check item, and only when
                // the calibration item codes match.
                if (!(this.OtherTestItem.CalibrationItemCode == this.TestData.TestItemOfAppearanceCheck.CalibrationItemCode))
                    return;
                this.TestData.TestItemOfAppearanceCheck = this.OtherTestItem;
            }
        }

        /// <summary>
        /// Pulls readings from the test data into this item's points; it does nothing for an item
        /// that is not an indicator item.
        /// </summary>
        public void ExportTestData()
        {
            if (!this.IsIndicatorTestItem)
                return;
            // IsCompleted starts true and is cleared by any point whose stored set point is
            // missing or whose value is NaN; for example, three points with one NaN value end with
            // IsCompleted false. A point whose whole range result is missing leaves it unchanged.
            this.IsCompleted = true;
            foreach (MultimeterSetPointData testDataPoint in (Collection<MultimeterSetPointData>)this.TestDataPoints)
            {
                MultimeterGearRange range = this.IndicatorTestItem.Ranges.FirstOrDefault<MultimeterGearRange>(t => this.GetRangeString(t) == testDataPoint.RangeString);
                MultimeterRangeFinalResult finalResult = this.GetMultimeterRangeFinalResult(testDataPoint.TestItemType, range);
                if (finalResult != null)
                {
                    MultimeterSetPointData setPointData = finalResult.SetPointDatas.FirstOrDefault<MultimeterSetPointData>(t => t.SetPoint == testDataPoint.SetPoint);
                    if (setPointData != null)
                    {
                        testDataPoint.UUTValue = setPointData.UUTValue;
                        testDataPoint.UUTValueImageID = setPointData.UUTValueImageID;
                        // Points with a NaN value are not recalculated and count as incomplete.
                        if (!double.IsNaN(testDataPoint.UUTValue))
                            testDataPoint.Calculate();
                        else
                            this.IsCompleted = false;
                    }
                    else
                        this.IsCompleted = false;
                }
            }
        }

        /// <summary>
        /// Picks the test data's result list by test item ID and finds the entry for the range. AC
        /// voltage and AC current also require the same frequency, DC voltage, DC current and DC
        /// resistance match on range alone, and any other item type returns null.
        /// </summary>
        private MultimeterRangeFinalResult GetMultimeterRangeFinalResult(
          MultimeterTestItem multimeterTestItem,
          MultimeterGearRange range)
        {
            if (multimeterTestItem.ID == MultimeterTestItem.ACVOLT.ID)
                return this.TestData.IndicatorItemOfACVolt.RangeDatas.FirstOrDefault<MultimeterRangeFinalResult>(t =>
                {
                    // Two AC entries with an equal Range but a different Frequence are treated as
                    // separate results.
                    if (t.Range == range.Range)
                        return t.Frequence == range.Frequence;
                    return false;
                });
            if (multimeterTestItem.ID == MultimeterTestItem.DCVOLT.ID)
                return this.TestData.IndicatorItemOfDCVolt.RangeDatas.FirstOrDefault<MultimeterRangeFinalResult>(t => t.Range == range.Range);
            if (multimeterTestItem.ID == MultimeterTestItem.ACAMP.ID)
                return this.TestData.IndicatorItemOfACAmp.RangeDatas.FirstOrDefault<MultimeterRangeFinalResult>(t =>
                {
                    if (t.Range == range.Range)
                        return t.Frequence == range.Frequence;
                    return false;
                });
            if (multimeterTestItem.ID == MultimeterTestItem.DCAMP.ID)
                return this.TestData.IndicatorItemOfDCAmp.RangeDatas.FirstOrDefault<MultimeterRangeFinalResult>(t => t.Range == range.Range);
            return multimeterTestItem.ID == MultimeterTestItem.DCOHM.ID ? this.TestData.IndicatorItemOfOhm.RangeDatas.FirstOrDefault<MultimeterRangeFinalResult>(t => t.Range == range.Range) : null;
        }
    }
}
