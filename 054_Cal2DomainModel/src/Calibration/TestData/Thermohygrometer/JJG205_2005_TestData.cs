/*
 * Holds the test data for a mechanical humidity meter verified to JJG205-2005. It has an
 * appearance check with a yes/no result and three measured items: indication error, hysteresis and
 * repeatability. InitialCalibrationItems with isNew true creates any missing items;
 * InitilizeProfile and InitializeCollectionBinding then prepare set points, digits, bindings and
 * the repeatability grouping. Calculate runs each measured item not marked NotCalibration and
 * gathers failure text into NoPassContent, after which IsPass combines all four statuses into
 * TestResult. Several methods use the measured items without null checks, so they rely on that
 * creation step having run.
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
    /// 《机械湿度表检定规程》JJG205-2005
    /// </summary>
    [Serializable]
    public class JJG205_2005_TestData : ThermohygrometerTestData
    {
        /// <summary>
        /// 外观检查测试项
        /// </summary>
        private TestResultItemWithBool _TestItemOfAppearanceCheck;
        /// <summary>
        /// 示值误差测试项
        /// </summary>
        private JJG205_2005_IndictorTestItem _TestItemOfIndication;
        /// <summary>
        /// 滞后误差测试项
        /// </summary>
        private JJG205_2005_HysteresisTestItem _TestItemOfHysteresis;
        /// <summary>
        /// 重复性测试项
        /// </summary>
        private JJG205_2005_RepeatabilityTestItem _TestItemOfRepeatability;
        /// <summary>
        /// A new collection is built on every get, in the fixed order appearance, indication,
        /// hysteresis, repeatability. IsPass reads all four statuses from it.
        /// </summary>
        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                return new ObservableCollection<TestItemBase>
                {
                    TestItemOfAppearanceCheck,
                    TestItemOfIndication,
                    TestItemOfHysteresis,
                    TestItemOfRepeatability
                };
            }
        }

        /// <summary>
        /// Holds only the appearance check and is also built anew on every get.
        /// </summary>
        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                return new ObservableCollection<TestItemBase>()
                {
                    TestItemOfAppearanceCheck
                };
            }
        }
        public TestResultItemWithBool TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            set { SetPropertyValue<TestResultItemWithBool>(ref _TestItemOfAppearanceCheck, value, () => TestItemOfAppearanceCheck); }
        }

        /// <summary>
        /// 示值误差测试项
        /// </summary>
        public JJG205_2005_IndictorTestItem TestItemOfIndication
        {
            get { return _TestItemOfIndication; }
            set { SetPropertyValue<JJG205_2005_IndictorTestItem>(ref _TestItemOfIndication, value, () => TestItemOfIndication); }
        }

        /// <summary>
        /// 滞后误差测试项
        /// </summary>
        public JJG205_2005_HysteresisTestItem TestItemOfHysteresis
        {
            get { return _TestItemOfHysteresis; }
            set { SetPropertyValue<JJG205_2005_HysteresisTestItem>(ref _TestItemOfHysteresis, value, () => TestItemOfHysteresis); }
        }

        /// <summary>
        /// 重复性测试项
        /// </summary>
        public JJG205_2005_RepeatabilityTestItem TestItemOfRepeatability
        {
            get { return _TestItemOfRepeatability; }
            set { SetPropertyValue<JJG205_2005_RepeatabilityTestItem>(ref _TestItemOfRepeatability, value, () => TestItemOfRepeatability); }
        }
        public JJG205_2005_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<CalibrationItem> calItemsSetting)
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
            // Digits are refreshed before any item calculates. One StringBuilder gathers the
            // appearance message and is handed to each measured item's Calculate.
            InitializeDecimalDigits();
            StringBuilder sbTestItemNoPass = new StringBuilder();

            //外观检查
            if (TestItemOfAppearanceCheck.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                // The appearance check is not calculated here. Only an UnPass status adds a line,
                // made of the localized message followed by the item's AdditionalNote.
                sbTestItemNoPass.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED") + TestItemOfAppearanceCheck.AdditionalNote);
            }
            //示值误差
            if (TestItemOfIndication.TestItemStatus != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Items marked NotCalibration are skipped, so they contribute nothing to the
                // failure text.
                TestItemOfIndication.Calculate(sbTestItemNoPass);
            }

            //滞后误差
            if (TestItemOfHysteresis.TestItemStatus != CalibrationRecordTestItemStatus.NotCalibration)
            {
                TestItemOfHysteresis.Calculate(sbTestItemNoPass);
            }
            //重复性误差
            if (TestItemOfRepeatability.TestItemStatus != CalibrationRecordTestItemStatus.NotCalibration)
            {
                TestItemOfRepeatability.Calculate(sbTestItemNoPass);
            }
            // NoPassContent ends as an empty string when nothing was appended. The method returns
            // true whatever verdict IsPass stores in TestResult.
            NoPassContent = sbTestItemNoPass.ToString();
            IsPass();
            return true;
        }
        /// <summary>
        /// Does no per-point work and always reports true.
        /// </summary>
        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            return true;
        }
        /// <summary>
        /// Only the measured items are cleared; the appearance check result is left as it is.
        /// </summary>
        public override void Clear()
        {
            TestItemOfIndication.ClearData();
            TestItemOfHysteresis.ClearData();
            TestItemOfRepeatability.ClearData();
        }

        public override void DataMapping()
        {
            // Base mapping runs first, then each measured item maps itself against this test data
            // in a fixed order.
            base.DataMapping();
            TestItemOfIndication.DataMapping(this);
            TestItemOfHysteresis.DataMapping(this);
            TestItemOfRepeatability.DataMapping(this);
        }
        /// <summary>
        /// Returns the text gathered by the last Calculate run; it does not re-evaluate anything.
        /// </summary>
        public override string GetNoPassItem()
        {
           return NoPassContent;
        }


        public override void AssignmentData()
        {
            TestItemOfIndication.AssignmentData();
            TestItemOfHysteresis.AssignmentData();
            TestItemOfRepeatability.AssignmentData();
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
            // With complete data, the verdict is Pass only if every item in TestItems is Pass or
            // NotCalibration. For example, appearance Pass, indication UnPass and the rest
            // NotCalibration gives UnPass. Incomplete data gives InCalibration without the
            // statuses being read.
            if (ValidFullData())
            {
                var isAllPass = TestItems.All(t =>
                                                          t.TestItemStatus == CalibrationRecordTestItemStatus.Pass
                                                          || t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);
                TestResult = isAllPass ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
            }
            else
            {
                TestResult = CalibrationRecordTestItemStatus.InCalibration;
            }
            return TestResult;
        }
        /// <summary>
        /// Returns false if any measured item is missing, or if all six temperature and humidity
        /// collections of the three items are null or empty. A single point in any one of them
        /// makes it true.
        /// </summary>
        public override bool IsValidData()
        {
            //还没开始测试则返回false
            if (TestItemOfIndication == null || TestItemOfHysteresis == null || TestItemOfRepeatability == null) return false;

            ObservableCollection<ThermohygrometerSetPointData> odc1 = TestItemOfIndication.TemperatureBindingCollection;
            ObservableCollection<ThermohygrometerSetPointData> odh1 = TestItemOfIndication.HumidityBindingCollection;
            ObservableCollection<ThermohygrometerSetPointData> odc2 = TestItemOfHysteresis.TemperatureBindingCollection;
            ObservableCollection<ThermohygrometerSetPointData> odh2 = TestItemOfHysteresis.HumidityBindingCollection;
            ObservableCollection<ThermohygrometerSetPointData> odc3 = TestItemOfRepeatability.TemperatureBindingCollection;
            ObservableCollection<ThermohygrometerSetPointData> odh3 = TestItemOfRepeatability.HumidityBindingCollection;
            bool b11 = odc1 == null || odc1.Count == 0;
            bool b12 = odh1 == null || odh1.Count == 0;
            bool b21 = odc2 == null || odc2.Count == 0;
            bool b22 = odh2 == null || odh2.Count == 0;
            bool b31 = odc3 == null || odc3.Count == 0;
            bool b32 = odh3 == null || odh3.Count == 0;

            if (b11 && b12 && b21 && b22 && b31 && b32)
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// The appearance check takes no part here. Measured items are tested in order, and the
        /// first incomplete one ends the check with false; items marked NotCalibration count as
        /// complete.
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
            //检查单项测试是否已经测试完毕点数根据勾选的count
            if (TestItemOfHysteresis.TestItemStatus != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!TestItemOfHysteresis.IsValidData())
                {
                    return false;
                }
            }
            //检查单项测试是否已经测试完毕点数根据勾选的count
            if (TestItemOfRepeatability.TestItemStatus != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!TestItemOfRepeatability.IsValidData())
                {
                    return false;
                }
            }

            return true;
        }
        public override void InitializeCollectionBinding()
        {
            ThermohygrometerCalibrationProfile profile = Profile as ThermohygrometerCalibrationProfile;
            // Reading labels are rebuilt each time and numbered from 1; for example, ReadingTimes
            // 2 fills the format with 1 and 2. With a profile of another type, the list stays
            // empty and IsOneTime keeps its value.
            ReadingTimeTexts = new ObservableCollection<string>();
            if (profile != null)
            {
                for (int i = 0; i < profile.ReadingTimes; i++)
                {
                    ReadingTimeTexts.Add(String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_READINDTIMES"), i + 1));
                }
                IsOneTime = profile.ReadingTimes == 1;
            }


            // Only existing, checked items get their binding collections built.
            if (TestItemOfIndication != null && TestItemOfIndication.IsCheck)
            {
                TestItemOfIndication.InitializeBindingCollection();
            }
            if (TestItemOfHysteresis != null && TestItemOfHysteresis.IsCheck)
            {
                TestItemOfHysteresis.InitializeBindingCollection();
            }
            if (TestItemOfRepeatability != null && TestItemOfRepeatability.IsCheck)
            {
                TestItemOfRepeatability.InitializeBindingCollection();
            }

            // Grouping reads the repeatability binding collections, so it comes after the binding
            // step.
            InitilizeGroupedTestDataList();
        }
        /// <summary>
        /// Uses all three measured items without null checks, so InitialCalibrationItems with isNew
        /// true must have created them. Set points are sorted before the items initialize from the
        /// profile, and digits are set last.
        /// </summary>
        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            //重新对数据点进行排序
            SortSetPoint();
            //Indication
           TestItemOfIndication.InitializeProfile(isInitilizeRefValue);
            //Hysteresis
           TestItemOfHysteresis.InitializeProfile(isInitilizeRefValue);
            //Repeatability
            TestItemOfRepeatability.InitializeProfile(isInitilizeRefValue);
            InitializeDecimalDigits();
        }
        /// <summary>
        /// Only the repeatability item is grouped, and only when it exists and is not
        /// NotCalibration. Each non-null collection is passed to CreateGroupedTestDataList with the
        /// property name "CycleNumber"; a null collection leaves its existing group unchanged.
        /// </summary>
        public void InitilizeGroupedTestDataList()
        {
            //重复性
            if (TestItemOfRepeatability != null && TestItemOfRepeatability.TestItemStatus != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (TestItemOfRepeatability.TemperatureBindingCollection != null)
                {
                    TestItemOfRepeatability.TemperatureDataGroup = CreateGroupedTestDataList(TestItemOfRepeatability.TemperatureBindingCollection, "CycleNumber");
                }
                if (TestItemOfRepeatability.HumidityBindingCollection != null)
                {
                    TestItemOfRepeatability.HumidityDataGroup = CreateGroupedTestDataList(TestItemOfRepeatability.HumidityBindingCollection, "CycleNumber");
                }
            }
        }
        /// <summary>
        /// Passes isNew as false, which makes the two-argument overload do nothing.
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            InitialCalibrationItems(false,calItemsSetting);
        }
        public override void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // Only new test data creates items. Each missing item is created and an existing one
            // is kept, but the appearance check is re-initialized from calItemsSetting on every
            // such call.
            if (isNew)
            {
                if (TestItemOfAppearanceCheck == null) TestItemOfAppearanceCheck =new TestResultItemWithBool("AppearanceCheck");
                TestItemOfAppearanceCheck.Initialize(calItemsSetting);
                if (TestItemOfIndication == null) TestItemOfIndication = new JJG205_2005_IndictorTestItem(this);
                if (TestItemOfHysteresis == null) TestItemOfHysteresis = new JJG205_2005_HysteresisTestItem(this);
                if (TestItemOfRepeatability == null) TestItemOfRepeatability = new JJG205_2005_RepeatabilityTestItem(this);

            }
        }

        public override void InitializeDecimalDigits()
        {
            var mechanicalThermohygrometerInfo = UUTInfo as MechanicalThermohygrometerInfo;
            // Any other UUT info type returns early and leaves the digits and the items unchanged.
            if (mechanicalThermohygrometerInfo == null) return;
            TemperatureDigits = mechanicalThermohygrometerInfo.TemperatureDataDigits;
            HumidityDigits = mechanicalThermohygrometerInfo.HumidityDataDigits;
            // Each item's digits are initialized after the shared temperature and humidity digits
            // are set, and only for items that exist and are checked.
            if (TestItemOfIndication != null && TestItemOfIndication.IsCheck) TestItemOfIndication.InitializeDecimalDigits();
            if (TestItemOfHysteresis != null && TestItemOfHysteresis.IsCheck) TestItemOfHysteresis.InitializeDecimalDigits();
            if (TestItemOfRepeatability != null && TestItemOfRepeatability.IsCheck) TestItemOfRepeatability.InitializeDecimalDigits();
        }

    }
}
