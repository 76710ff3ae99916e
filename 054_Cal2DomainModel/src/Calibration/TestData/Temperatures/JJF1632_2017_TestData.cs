/*
 * Holds the calibration data for a temperature switch: one switch test item that groups a
 * set-point deviation result and a differential gap result. The constructor first builds or resets
 * those result items from the calibration item settings, then sets decimal digits from the unit's
 * resolution. InitialCalibrationItems must run before InitializeDecimalDigits, Calculate,
 * AssignmentData and DataMapping, because those dereference TestItemOfSwitch without a null check.
 * Calculate clears old results, lets the switch item compute pass or fail and collect failure
 * text, then sets the overall TestResult from the item statuses.
 */
using System;
using Cal2.DomainModel.Calibration.Profiles;
using System.Collections.ObjectModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestItem;
using System.ComponentModel.DataAnnotations.Schema;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using System.Text;
using Cal2.Util;
using Cal2.MetrologyBase;
using System.Linq;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    [Serializable]
    public class JJF1632_2017_TestData : TemperatureTestData
    {
        /// <summary>
        /// Backing field for TestItemOfSwitch; it stays null until InitialCalibrationItems creates
        /// it.
        /// </summary>
        private JJF1632_2017_TemperatureSwitchTestDataItem _TestItemOfSwitch;

        #region constructors
        public JJF1632_2017_TestData(UUTBaseInfo uutInfo, 
            CalibrationProfileBase profile,
            ObservableCollection<CalibrationItem> calItemsSetting)
            : base(uutInfo, profile)
        {
            // Order matters: Initialize reaches TestItemOfSwitch through InitializeDecimalDigits,
            // so the item has to exist before that call.
            InitialCalibrationItems(calItemsSetting);
            Initialize();
        }
        #endregion

        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                // A new collection is built on each read, so items added to the returned
                // collection are not kept; the switch item is the only member.
                return new ObservableCollection<TestItemBase> {
                    TestItemOfSwitch
                };
            }
        }

        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                // There are no visual test items, so an empty collection is returned on each read.
                return new ObservableCollection<TestItemBase>();
            }
        }

        public JJF1632_2017_TemperatureSwitchTestDataItem TestItemOfSwitch
        {
            get { return _TestItemOfSwitch; }
            set
            {
                SetPropertyValue(ref _TestItemOfSwitch, value, () => TestItemOfSwitch);
            }
        }

        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            var currentCalItemsSetting = GetCurrentCalItemsSetting(calItemsSetting);

            #region 初始化温度开关特殊性能检查的数据条目
            // The switch item is created only once, and later calls reuse it.
            if (TestItemOfSwitch == null)
                TestItemOfSwitch = new JJF1632_2017_TemperatureSwitchTestDataItem(this);

            // When the item is checked, existing result items are kept and re-initialized from the
            // current settings. When it is unchecked, both are replaced with new empty ones, and
            // any earlier values are dropped.
            if (TestItemOfSwitch.IsCheck)
            {
                if (TestItemOfSwitch.TestItemOfSetPointError == null)
                {
                    TestItemOfSwitch.TestItemOfSetPointError = new TestResultItemWithError("SetPointDeviation");
                }
                TestItemOfSwitch.TestItemOfSetPointError.Initialize(currentCalItemsSetting, true);

                if (TestItemOfSwitch.TestItemOfDifferentialGap == null)
                {
                    TestItemOfSwitch.TestItemOfDifferentialGap = new TestResultItemWithError("DifferentialGap");
                }
                TestItemOfSwitch.TestItemOfDifferentialGap.Initialize(currentCalItemsSetting, true);
            }
            else
            {
                TestItemOfSwitch.TestItemOfSetPointError = new TestResultItemWithError("SetPointDeviation");
                TestItemOfSwitch.TestItemOfDifferentialGap = new TestResultItemWithError("DifferentialGap");
            }
            #endregion
        }

        public override void Initialize()
        {
            #region 初始化数据条目的小数位数
            InitializeDecimalDigits();
            #endregion
        }

        public override void InitilizeProfile(CalibrationProfileBase profile)
        {
            // A null profile leaves Profile and the switch item unchanged.
            if (profile == null)
                return;

            Profile = profile;

            if (TestItemOfSwitch != null)
                TestItemOfSwitch.Initialize(profile);
        }

        public override void UpdateProfile(TemperatureCalibrationProfile profile)
        {
            if (profile == null)
                return;

            Profile = profile;

            if (TestItemOfSwitch != null)
                TestItemOfSwitch.Update(profile);
        }

        public override void InitializeDecimalDigits()
        {
            // Only a TemperatureSwitchInfo unit sets digits; for any other unit info the digits of
            // this data and of the switch item are left as they were.
            if (!(this.UUTInfo is TemperatureSwitchInfo tUUTInfo))
                return;

            // One digit more than the resolution has, so if GetDataDigits returns 2 the data shows
            // 3 decimal places.
            UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(tUUTInfo.Resolution) + 1;
            UUTDecimalDigits_T = UUTDecimalDigits;

            TestItemOfSwitch.InitializeDecimalDigits();
        }

        public override bool Calculate()
        {
            var noPassStringBuilder = new StringBuilder();

            // Results from an earlier run are reset first so that stale statuses or failure text
            // do not carry over.
            ClearResultData();

            TestItemOfSwitch.Calculate(noPassStringBuilder);

            NoPassContent = noPassStringBuilder.ToString();

            // NotCalibration counts as passing, so an item that is not calibrated does not make
            // the whole unit fail.
            bool blIsPass = TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.Pass ||
                                               t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);

            if (blIsPass)
            {
                #region 整个器具的校准状态为“通过”
                TestResult = CalibrationRecordTestItemStatus.Pass;
                #endregion
            }
            else
            {
                #region 整个器具的校准状态为“不通过”
                TestResult = CalibrationRecordTestItemStatus.UnPass;
                #endregion
            }
            return blIsPass;
        }

        /// <summary>
        /// Unlike Calculate, this neither clears earlier results nor sets TestResult or
        /// NoPassContent; failure text is appended to the caller's builder.
        /// </summary>
        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            TestItemOfSwitch.Calculate(noPassContentStringBuilder);

            return TestItemOfSwitch.TestItemStatus == CalibrationRecordTestItemStatus.Pass ||
                   TestItemOfSwitch.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;
        }

        public override void Clear()
        {
            // Both clear methods reset the overall status to InCalibration, but the switch item is
            // cleared only while it is checked.
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;

            if (TestItemOfSwitch != null &&
                TestItemOfSwitch.IsCheck)
            {
                // Clear calls ClearData, while ClearResultData below calls ClearResultData, which
                // keeps the two levels of clearing apart.
                TestItemOfSwitch.ClearData();
            }
        }

        public override void ClearResultData()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;

            if (TestItemOfSwitch != null &&
                TestItemOfSwitch.IsCheck)
            {
                TestItemOfSwitch.ClearResultData();
            }
        }

        public override bool IsValidData()
        {
            // If every item is NotCalibration there is nothing to save, so the data is invalid.
            if (TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration))
                return false;

            // When GetIsVisualTestItemPass returns false, the result is true without checking the
            // switch item's own data.
            if (!GetIsVisualTestItemPass())
                return true;

            if (!TestItemOfSwitch.IsValidData())
                return false;

            return true;
        }

        public override void AssignmentData()
        {
            TestItemOfSwitch.AssignmentData();
        }

        public override void DataMapping()
        {
            base.DataMapping();

            TestItemOfSwitch.DataMapping(this);
        }

        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            base.UpdateAllSetPointDataReferenceToTestData();

            // Set-point data is linked back to this test data only for a checked item that has a
            // set-point collection.
            if (TestItemOfSwitch.IsCheck &&
                TestItemOfSwitch.SetPointDatas != null)
            {
                foreach (var setpoint in TestItemOfSwitch.SetPointDatas)
                {
                    UpdateSetPointDataReferenceToTestData(setpoint);
                }
            }
        }

        public override ObservableCollection<SingleGroupRepeatabiletyData> GetSetPointDeviationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            // Forwards to the base overload together with the switch item, so repeatability data
            // comes from that item's readings.
            return GetSetPointDeviationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfSwitch);
        }

        public override ObservableCollection<SingleGroupRepeatabiletyData> GetDifferentialGapRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            // Does the same for the differential gap, using the same switch item.
            return GetDifferentialGapRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfSwitch);
        }
    }
}
