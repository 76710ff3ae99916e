/*
 * Holds the test data for a temperature-humidity transmitter calibration that has one
 * indication-error test item. InitilizeProfile sorts set points, creates the item when it is
 * missing and sets decimal digits. InitializeCollectionBinding then builds the reading labels and
 * the item's bindings. Calculate refreshes the digits, has the item compute correction values and
 * stores a verdict in TestResult through IsPass. Several methods use the item without a null
 * check, so it must exist before they run.
 */
using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using System;
using System.Collections.ObjectModel;
using System.Text;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer.JJF1076_2020_Transmitter;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.UUTInfo;

namespace Cal2.DomainModel.Calibration.TestData.Thermohygrometer
{
    [Serializable]
    public class JJF1076_2020_Transmitter_TestData : ThermohygrometerTestData
    {
        /// <summary>
        /// 示值误差测试项
        /// </summary>
        private Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer.JJF1076_2020_Transmitter.Transmitter_IndicationTestItem _TestItemOfIndication;
        public Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer.JJF1076_2020_Transmitter.Transmitter_IndicationTestItem TestItemOfIndication
        {
            get { return _TestItemOfIndication; }
            set { SetPropertyValue<Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer.JJF1076_2020_Transmitter.Transmitter_IndicationTestItem>(ref _TestItemOfIndication, value, () => TestItemOfIndication); }
        }

        private bool _IsChanged;
        /// <summary>
        /// 检定点是否发生变化
        /// </summary>
        public bool IsChanged
        {
            get { return _IsChanged; }
            set { SetPropertyValue<bool>(ref _IsChanged, value, () => IsChanged); }
        }
        /// <summary>
        /// A new collection is built on every get and holds only the indication item, even when
        /// that item is still null. Adding to the returned collection changes nothing here.
        /// </summary>
        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                return new ObservableCollection<TestItemBase>
                {
                    TestItemOfIndication
                };
            }
        }
        public JJF1076_2020_Transmitter_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<CalibrationItem> calItemsSetting)
            : base(uutInfo, profile, calItemsSetting)
        {

        }
        /// <summary>
        /// 判定计算以记录的设定度值并存储判定结果
        /// </summary>
        /// <returns>
        /// 判定结果（通过或者不通过）
        /// </returns>
        public override bool Calculate()
        {
            // Digits are refreshed before the correction values are computed. The method returns
            // true whatever IsPass decides, and the verdict is left in TestResult.
            InitializeDecimalDigits();

            //计算修正值
            TestItemOfIndication.CalculateCorrectionValue();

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
        /// 是否合格
        /// </summary>
        /// <returns>
        ///合格 CalibrationRecordTestItemStatus.PASS
        ///不合格  CalibrationRecordTestItemStatus.UNPASS
        /// </returns>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            // The verdict rests only on completeness: Pass when ValidFullData holds, otherwise
            // InCalibration.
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
        /// Returns false when the indication item is missing, or when both its temperature and
        /// humidity collections are null or empty. One point in either collection makes it true.
        /// </summary>
        public override bool IsValidData()
        {
            //还没开始测试则返回false
            bool b11 = TestItemOfIndication?.TemperatureBindingCollection == null || TestItemOfIndication.TemperatureBindingCollection.Count == 0;
            bool b12 = TestItemOfIndication?.HumidityBindingCollection == null || TestItemOfIndication.HumidityBindingCollection.Count == 0;
            if (b11 && b12)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Expects TestItemOfIndication to exist. An item whose status is NotCalibration counts as
        /// complete; otherwise the item's own IsValidData decides.
        /// </summary>
        public override bool ValidFullData()
        {
            //检查单项测试是否已经测试完毕点数根据勾选的count
            if (TestItemOfIndication.TestItemStatus != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!TestItemOfIndication.IsValidData())
                {
                    return false;
                }
            }
            return true;
        }
        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            //重新对数据点进行排序
            SortSetPoint();
            //Indication
            if (TestItemOfIndication == null)
            {
                // The item is created only when missing, so an existing item is reused rather than
                // replaced before it re-initializes from the profile.
                TestItemOfIndication = new Transmitter_IndicationTestItem(this);
            }
            TestItemOfIndication.InitializeProfile(isInitilizeRefValue);
            InitializeDecimalDigits();

            // IsChanged is set to true and straight back to false, so it always ends false.
            IsChanged = true;
            IsChanged = false;
        }

        public override void InitializeCollectionBinding()
        {
            ThermohygrometerCalibrationProfile tempProfile =
                Profile as ThermohygrometerCalibrationProfile;
            // The label list is rebuilt each time and numbered from 1: with ReadingTimes 3 the
            // localized format is filled with 1, 2 and 3. If Profile is not a
            // ThermohygrometerCalibrationProfile, the list stays empty and IsOneTime keeps its old
            // value.
            ReadingTimeTexts = new ObservableCollection<string>();
            if (tempProfile != null)
            {
                for (int i = 0; i < tempProfile.ReadingTimes; i++)
                {
                    ReadingTimeTexts.Add(String.Format(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_READINDTIMES"), i + 1));
                }
                // True only when exactly one reading is taken; zero or several readings give
                // false.
                IsOneTime = tempProfile.ReadingTimes == 1;

            }


            if (TestItemOfIndication != null && TestItemOfIndication.IsCheck)
            {
                TestItemOfIndication.InitializeBindingCollection();
            }
        }

        public override void InitializeDecimalDigits()
        {
            var tempUut = UUTInfo as TemperatureHumidityTransmitterInfo;
            // Any other UUT info type returns early and leaves both digit settings and the test
            // item untouched.
            if (tempUut == null) return;
            TemperatureDigits = tempUut.TemperatureDataDigits;
            HumidityDigits = tempUut.HumidityDataDigits;
            if (TestItemOfIndication != null && TestItemOfIndication.IsCheck) TestItemOfIndication.InitializeDecimalDigits();
        }

    }
}
