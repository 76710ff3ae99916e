/*
 * Test data for a dew point hygrometer procedure with four items in a fixed order: appearance
 * check, dew point sensor check, indication test item and calculation check. The three boolean
 * checks are the visual items. InitialCalibrationItems(true, ...) creates any missing items,
 * including the indication item's repeatability result, and initializes the boolean checks and
 * that result from the calibration item settings; the other members expect these items to exist.
 * Calculate gathers failure lines from each failed boolean check and from the indication item into
 * NoPassContent, and IsPass then sets TestResult. IsValidData looks only at temperature rows, and
 * both digit counts are taken from TemperatureDataDigits of DewPointHygrometerInfo.
 */
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace Cal2.DomainModel.Calibration.TestData.Thermohygrometer
{
    /// <summary>
    /// 历史原因，执行此规程的校准检验数据。
    /// </summary>
    [Serializable]
    public class JJG499_2021_TestData : ThermohygrometerTestData
    {
        #region Private Fields

        /// <summary>
        /// 外观检查
        /// </summary>
        private TestResultItemWithBool _TestItemOfAppearanceCheck;

        /// <summary>
        /// 露点传感器检查
        /// </summary>
        private TestResultItemWithBool _TestItemOfDewpointSensorCheck;

        /// <summary>
        /// 示值误差
        /// </summary>
        private JJG499_2021_IndictorTestItem _TestItemOfIndication;

        /// <summary>
        /// Created with the key "CalculationCheck" and counted both as a test item and as a visual
        /// item.
        /// </summary>
        private TestResultItemWithBool _TestItemOfCaculatorCheck;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// 检验项
        /// </summary>
        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                // A new collection is built on every read. Entries are null until
                // InitialCalibrationItems(true, ...) has created the items.
                return new ObservableCollection<TestItemBase> { TestItemOfAppearanceCheck, TestItemOfDewpointSensorCheck, TestItemOfIndication, TestItemOfCaculatorCheck };
            }
        }

        /// <summary>
        /// 目视检测项
        /// </summary>
        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                // The indication item is left out; the three boolean checks are the visual items.
                return new ObservableCollection<TestItemBase> { TestItemOfAppearanceCheck, TestItemOfDewpointSensorCheck, TestItemOfCaculatorCheck };
            }
        }

        /// <summary>
        /// 外观检查
        /// </summary>
        public TestResultItemWithBool TestItemOfAppearanceCheck
        {
            get
            {
                return _TestItemOfAppearanceCheck;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfAppearanceCheck, value, () => TestItemOfAppearanceCheck);
            }
        }

        /// <summary>
        /// 露点传感器检查
        /// </summary>
        public TestResultItemWithBool TestItemOfDewpointSensorCheck
        {
            get
            {
                return _TestItemOfDewpointSensorCheck;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfDewpointSensorCheck, value, () => TestItemOfDewpointSensorCheck);
            }
        }

        /// <summary>
        /// 示值误差（自动型）
        /// </summary>
        public JJG499_2021_IndictorTestItem TestItemOfIndication
        {
            get
            {
                return _TestItemOfIndication;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfIndication, value, () => TestItemOfIndication);
            }
        }

        /// <summary>
        /// The boolean calculation check comes last in TestItems and VisualTestItems.
        /// </summary>
        public TestResultItemWithBool TestItemOfCaculatorCheck
        {
            get
            {
                return _TestItemOfCaculatorCheck;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfCaculatorCheck, value, () => TestItemOfCaculatorCheck);
            }
        }

        #endregion Public Properties

        #region Constructors

        public JJG499_2021_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<CalibrationItem> calItemsSetting)
            : base(uutInfo, profile, calItemsSetting)
        {

        }

        #endregion Constructors

        #region Public Methods

        public override bool Calculate()
        {
            InitializeDecimalDigits();
            // Lines are added in the order appearance, dew point sensor, indication and
            // calculation, so NoPassContent lists failures in that order.
            StringBuilder sb = new StringBuilder();

            if (TestItemOfAppearanceCheck.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                sb.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED") + TestItemOfAppearanceCheck.AdditionalNote);
            }

            if (TestItemOfDewpointSensorCheck.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                // Uses the same localized prefix as the appearance check, followed by this check's
                // own note.
                sb.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED") + TestItemOfDewpointSensorCheck.AdditionalNote);
            }

            // An indication item marked NotCalibration is not calculated and adds no lines.
            if (TestItemOfIndication.TestItemStatus != CalibrationRecordTestItemStatus.NotCalibration)
            {
                TestItemOfIndication.Calculate(sb);
            }

            if (TestItemOfCaculatorCheck.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                sb.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED") + TestItemOfCaculatorCheck.AdditionalNote);
            }

            // Kept for GetNoPassItem. It is an empty string when no check failed and the
            // indication item added nothing.
            NoPassContent = sb.ToString();

            IsPass();
            return true;
        }

        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            // Returns true without computing anything for the given set point.
            return true;
        }

        public override void Clear()
        {
            TestItemOfIndication.ClearData();
        }

        public override void DataMapping()
        {
            base.DataMapping();

            TestItemOfIndication.DataMapping(this);
        }

        public override string GetNoPassItem()
        {
            // Returns the text from the most recent Calculate.
            return NoPassContent;
        }

        public override void AssignmentData()
        {
            TestItemOfIndication.AssignmentData();
        }

        public override CalibrationRecordTestItemStatus IsPass()
        {
            // Incomplete indication data gives InCalibration whatever the item statuses are.
            if (ValidFullData())
            {
                // All four items must be Pass or NotCalibration. For example, a dew point sensor
                // check at UnPass with every other item at Pass gives UnPass, while a calculation
                // check at NotCalibration with the rest at Pass gives Pass.
                bool isPass = TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.Pass || t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);
                TestResult = isPass ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
            }
            else
            {
                TestResult = CalibrationRecordTestItemStatus.InCalibration;
            }

            return TestResult;
        }

        /// <summary>
        /// 是否存在有效的校验数据。认为存在温度检验数据即合理。
        /// 用于DC界面刷新。
        /// </summary>
        /// <returns></returns>
        public override bool IsValidData()
        {
            // Only temperature rows count; humidity rows are not looked at. A null item or an
            // empty temperature collection gives false.
            if (TestItemOfIndication?.TemperatureBindingCollection == null ||
                TestItemOfIndication.TemperatureBindingCollection.Count == 0)
            {
                return false;
            }
            return true;
        }

        public override bool ValidFullData()
        {
            // 此处判断必为不满足条件，否则，界面校验不能通过。
            if (TestItemOfIndication.TestItemStatus != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!TestItemOfIndication.IsValidData())
                {
                    return false;
                }
            }

            return true;
        }


        public override void InitializeCollectionBinding()
        {
            ThermohygrometerCalibrationProfile profile = Profile as ThermohygrometerCalibrationProfile;
            // Replaced on every call. A profile that is not a thermohygrometer profile leaves it
            // empty and IsOneTime unchanged.
            ReadingTimeTexts = new ObservableCollection<string>();

            if (profile != null)
            {
                for (int i = 0; i < profile.ReadingTimes; i++)
                {
                    // One label per reading, numbered from 1. For example, ReadingTimes 3 gives
                    // labels for 1, 2 and 3.
                    ReadingTimeTexts.Add(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_READINDTIMES"), i + 1));
                }

                IsOneTime = profile.ReadingTimes == 1;
            }

            // Binding collections are built only for an existing, checked item.
            if (TestItemOfIndication != null && TestItemOfIndication.IsCheck)
            {
                TestItemOfIndication.InitializeBindingCollection();
            }
        }

        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            SortSetPoint();

            // No item is created here, and this class has no IsChanged flag to toggle after setup.
            TestItemOfIndication.InitializeProfile(isInitilizeRefValue);

            InitializeDecimalDigits();
        }

        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // Passes false, so no items are created or reinitialized.
            InitialCalibrationItems(false, calItemsSetting);
        }

        public override void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)
        {
            if (isNew)
            {
                // Each boolean check is reused if present and then initialized from the settings
                // under its own key.
                if (TestItemOfAppearanceCheck == null) TestItemOfAppearanceCheck = new TestResultItemWithBool("AppearanceCheck");
                TestItemOfAppearanceCheck.Initialize(calItemsSetting);

                if (TestItemOfDewpointSensorCheck == null) TestItemOfDewpointSensorCheck = new TestResultItemWithBool("SensorCheck");
                TestItemOfDewpointSensorCheck.Initialize(calItemsSetting);

                // The indication item is created with this object as owner before its nested
                // repeatability result is accessed.
                if (TestItemOfIndication == null)
                    TestItemOfIndication = new JJG499_2021_IndictorTestItem(this);
                // The repeatability result lives on the indication item but is created here if
                // missing and initialized from the same settings as the boolean checks.
                if (TestItemOfIndication.TestItemOfRepeatabilityTestResult == null)
                    TestItemOfIndication.TestItemOfRepeatabilityTestResult = new TestResultItemWithError("RepeatabilityError");
                TestItemOfIndication.TestItemOfRepeatabilityTestResult.Initialize(calItemsSetting);


                if (TestItemOfCaculatorCheck == null) TestItemOfCaculatorCheck = new TestResultItemWithBool("CalculationCheck");
                TestItemOfCaculatorCheck.Initialize(calItemsSetting);

            }
        }

        public override void InitializeDecimalDigits()
        {
            DewPointHygrometerInfo uutInfo = this.UUTInfo as DewPointHygrometerInfo;

            // For any other UUT info type, the method returns here and leaves the digits
            // unchanged.
            if (uutInfo == null) return;

            this.TemperatureDigits = uutInfo.TemperatureDataDigits;
            // Both digit counts are set from TemperatureDataDigits.
            this.HumidityDigits = uutInfo.TemperatureDataDigits;

            if (TestItemOfIndication != null && TestItemOfIndication.IsCheck)
                TestItemOfIndication.InitializeDecimalDigits();
        }

        #endregion Public Methods
    }
}
