/*
 * Test data for a humidity sensor procedure with two items: a boolean appearance check and a
 * humidity indication test item. InitialCalibrationItems(true, ...) creates both items. It must
 * run before the other members, because Calculate, Clear, DataMapping, AssignmentData,
 * InitilizeProfile and ValidFullData use the items directly; the one-argument overload passes
 * false and creates nothing. Calculate gathers failure text from the appearance check and from the
 * indication item into NoPassContent, which GetNoPassItem returns. IsPass then sets TestResult
 * from data completeness and the statuses of both items. Decimal digits come only from
 * HumiditySensorInfo, and only the humidity digit count is set.
 */
using Cal2.Core;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer.JJF1076_2020_Transmitter;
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
    public class JJG003_2011_TestData : ThermohygrometerTestData
    {
        #region Private Fields

        /// <summary>
        /// Only toggled in InitilizeProfile so that bound views refresh.
        /// </summary>
        private bool _IsChanged;

        /// <summary>
        /// 外观检查
        /// </summary>
        private TestResultItemWithBool _TestItemOfAppearanceCheck;

        /// <summary>
        /// 湿度测量（示值误差）
        /// </summary>
        private HumiditySensor_IndicationTestItem _TestItemOfIndication;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// 更新数据，用于刷新界面
        /// </summary>
        public bool IsChanged
        {
            get { return _IsChanged; }
            set
            {
                SetPropertyValue(ref _IsChanged, value, () => IsChanged);
            }
        }

        /// <summary>
        /// 检验项
        /// </summary>
        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                // A new collection is built on every read. The appearance check comes before the
                // indication item, and an entry is null if InitialCalibrationItems(true, ...) has
                // not created that item yet.
                return new ObservableCollection<TestItemBase> { TestItemOfAppearanceCheck, TestItemOfIndication };
            }
        }

        /// <summary>
        /// 目视检测项
        /// </summary>
        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                // Only the appearance check is a visual item; the indication item is left out.
                return new ObservableCollection<TestItemBase> { TestItemOfAppearanceCheck };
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
        /// 空气湿度测量
        /// </summary>
        public HumiditySensor_IndicationTestItem TestItemOfIndication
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

        #endregion Public Properties

        #region Constructors

        public JJG003_2011_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<CalibrationItem> calItemsSetting)
            : base(uutInfo, profile, calItemsSetting)
        {

        }

        #endregion Constructors

        #region Public Methods

        public override bool Calculate()
        {
            InitializeDecimalDigits();
            // Collects one line for a failed appearance check, plus any lines the indication item
            // appends.
            StringBuilder sb = new StringBuilder();

            // Only UnPass adds a line. The check's note is joined straight onto the localized
            // prefix text.
            if (TestItemOfAppearanceCheck.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                sb.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED") + TestItemOfAppearanceCheck.AdditionalNote);
            }

            // An indication item marked NotCalibration is not calculated and adds no text.
            if (TestItemOfIndication.TestItemStatus != CalibrationRecordTestItemStatus.NotCalibration)
            {
                TestItemOfIndication.Calculate(sb);
            }

            // Stored so that GetNoPassItem can return it later without recalculating. It is an
            // empty string when nothing failed.
            NoPassContent = sb.ToString();

            IsPass();

            return true;
        }

        /// <summary>
        /// Returns true without computing anything for the given set point.
        /// </summary>
        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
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
            // Returns the text from the most recent Calculate, not a freshly computed list.
            return NoPassContent;
        }

        public override void AssignmentData()
        {
            TestItemOfIndication.AssignmentData();
        }

        public override CalibrationRecordTestItemStatus IsPass()
        {
            // Incomplete data gives InCalibration whatever the item statuses are.
            if (ValidFullData())
            {
                // Each item must be Pass or NotCalibration. For example, appearance Pass with
                // indication UnPass gives UnPass, while both NotCalibration gives Pass.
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
        /// 是否存在有效的校验数据。认为存在温度或湿度检验数据即合理。
        /// 用于DC界面刷新。
        /// </summary>
        /// <returns></returns>
        public override bool IsValidData()
        {
            // Returns false only when both binding collections are null or empty. A null item
            // counts as having no data.
            bool isOne = TestItemOfIndication?.TemperatureBindingCollection == null ||
                                     TestItemOfIndication.TemperatureBindingCollection.Count == 0;
            bool isTwo = TestItemOfIndication?.HumidityBindingCollection == null ||
                         TestItemOfIndication.HumidityBindingCollection.Count == 0;

            if (isOne && isTwo)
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
            // Replaced on every call. If the profile is not a thermohygrometer profile, it stays
            // empty and IsOneTime is left unchanged.
            ReadingTimeTexts = new ObservableCollection<string>();

            if (profile != null)
            {
                for (int i = 0; i < profile.ReadingTimes; i++)
                {
                    // One label per reading, numbered from 1. For example, ReadingTimes 2 gives
                    // labels for 1 and 2.
                    ReadingTimeTexts.Add(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_READINDTIMES"), i + 1));
                }

                IsOneTime = profile.ReadingTimes == 1;
            }

            if (TestItemOfIndication != null && TestItemOfIndication.IsCheck)
            {
                // Binding collections are built only when the item exists and is checked.
                TestItemOfIndication.InitializeBindingCollection();
            }
        }

        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            SortSetPoint();

            // Nothing is created here, so the item must already come from
            // InitialCalibrationItems(true, ...).
            TestItemOfIndication.InitializeProfile(isInitilizeRefValue);

            InitializeDecimalDigits();

            // Setting true and then false notifies bound views while leaving the flag false.
            IsChanged = true;
            IsChanged = false;
        }

        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // Passes false, which does nothing, so existing items are kept as they are.
            InitialCalibrationItems(false, calItemsSetting);
        }

        public override void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)
        {
            if (isNew)
            {
                // An existing appearance check is reused, but it is initialized from the settings
                // on every call with isNew true.
                if (TestItemOfAppearanceCheck == null) TestItemOfAppearanceCheck = new TestResultItemWithBool("AppearanceCheck");
                TestItemOfAppearanceCheck.Initialize(calItemsSetting);

                // Created with this object as its owner; unlike the appearance check, it does not
                // receive the calibration item settings here.
                if (TestItemOfIndication == null)
                    TestItemOfIndication = new HumiditySensor_IndicationTestItem(this);
            }
        }

        public override void InitializeDecimalDigits()
        {
            HumiditySensorInfo uutInfo = this.UUTInfo as HumiditySensorInfo;

            // For any other UUT info type, the method returns here and leaves the digits
            // unchanged; the temperature digit count is never set by this class.
            if (uutInfo == null) return;

            this.HumidityDigits = uutInfo.HumidityDataDigits;

            if (TestItemOfIndication != null && TestItemOfIndication.IsCheck)
                TestItemOfIndication.InitializeDecimalDigits();
        }

        #endregion Public Methods
    }
}
