/*
 * Holds the one indication test item for this thermohygrometer procedure and passes each step of
 * its lifecycle to that item: profile setup, binding setup, decimal digits, data mapping,
 * calculation and clearing. InitilizeProfile creates the item the first time it runs. Calculate,
 * Clear, DataMapping, AssignmentData and ValidFullData use the item without a null check, so
 * InitilizeProfile has to run before them. Calculate takes the decimal digits from the digital
 * thermohygrometer info, has the item compute its correction values, and then sets TestResult from
 * ValidFullData alone. The overall result is therefore Pass or InCalibration and never UnPass.
 */
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer;
using Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer.JJF1076_2020;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.ObjectModel;
using System.Text;

namespace Cal2.DomainModel.Calibration.TestData.Thermohygrometer
{
    /// <summary>
    /// 历史原因，执行此规程的校准检验数据。
    /// </summary>
    [Serializable]
    public class JJF1076_2020_TestData : ThermohygrometerTestData
    {
        #region Private Fields

        private JJF1076_2020_IndicationTestItem _TestItemOfIndication;
        private bool _IsChanged;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// 指示示值检验项
        /// </summary>
        public JJF1076_2020_IndicationTestItem TestItemOfIndication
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
        /// 检验项
        /// </summary>
        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                // A new collection is built on every read, so adding to the returned collection
                // does not change this object. If the item has not been created yet, the
                // collection holds one null entry.
                return new ObservableCollection<TestItemBase> { TestItemOfIndication };
            }
        }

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

        #endregion Public Properties

        #region Constructors

        public JJF1076_2020_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<CalibrationItem> calItemsSetting)
            : base(uutInfo, profile, calItemsSetting)
        {

        }

        #endregion Constructors

        #region Public Methods

        public override bool Calculate()
        {
            // Digits are refreshed first so they match the current UUT info before the item
            // computes its correction values.
            InitializeDecimalDigits();

            TestItemOfIndication.CalculateCorrectionValue();

            // Called for its side effect on TestResult; its return value is not used, and
            // Calculate always returns true.
            IsPass();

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

        public override void AssignmentData()
        {
            TestItemOfIndication.AssignmentData();
        }

        /// <summary>
        /// The item's own status is not consulted here: complete data gives Pass and incomplete
        /// data gives InCalibration.
        /// </summary>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            if (ValidFullData())
            {
                TestResult = CalibrationRecordTestItemStatus.Pass;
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
            // Returns false only when both the temperature and the humidity binding collections
            // are null or empty. For example, three temperature rows and no humidity rows gives
            // true. A null item counts as having no data because of the null-conditional access.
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
                // An item marked NotCalibration is skipped and counts as complete; any other
                // status leaves the decision to the item's IsValidData.
                if (!TestItemOfIndication.IsValidData())
                {
                    return false;
                }
            }

            return true;
        }

        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            // Set points are sorted before the item initializes its profile from them.
            SortSetPoint();

            if (TestItemOfIndication == null)
            {
                // Created only once; later calls reuse the existing item and only reinitialize its
                // profile.
                TestItemOfIndication = new JJF1076_2020_IndicationTestItem(this);
            }
            TestItemOfIndication.InitializeProfile(isInitilizeRefValue);

            InitializeDecimalDigits();

            // Setting true and then false raises change notifications for views bound to IsChanged
            // while leaving it false afterwards.
            IsChanged = true;
            IsChanged = false;
        }

        public override void InitializeCollectionBinding()
        {
            ThermohygrometerCalibrationProfile profile = Profile as ThermohygrometerCalibrationProfile;
            // Replaced on every call, so labels from a previous profile are dropped. If the
            // profile is not a thermohygrometer profile, the collection stays empty and IsOneTime
            // keeps its old value.
            ReadingTimeTexts = new ObservableCollection<string>();

            if (profile != null)
            {
                for (int i = 0; i < profile.ReadingTimes; i++)
                {
                    // One label per reading, numbered from 1. For example, ReadingTimes 3 gives
                    // three labels formatted with 1, 2 and 3.
                    ReadingTimeTexts.Add(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_READINDTIMES"), i + 1));
                }

                IsOneTime = profile.ReadingTimes == 1;
            }

            if (TestItemOfIndication != null && TestItemOfIndication.IsCheck)
            {
                // Binding collections are built only for an item that exists and is checked.
                TestItemOfIndication.InitializeBindingCollection();
            }
        }

        public override void InitializeDecimalDigits()
        {
            DigitalThermohygrometerInfo uutInfo = this.UUTInfo as DigitalThermohygrometerInfo;

            // For any other UUT info type, the method returns here and leaves the earlier digit
            // values and the item's digits unchanged.
            if (uutInfo == null) return;

            this.TemperatureDigits = uutInfo.TemperatureDataDigits;
            this.HumidityDigits = uutInfo.HumidityDataDigits;

            if (TestItemOfIndication != null && TestItemOfIndication.IsCheck)
                TestItemOfIndication.InitializeDecimalDigits();
        }

        #endregion Public Methods
    }
}
