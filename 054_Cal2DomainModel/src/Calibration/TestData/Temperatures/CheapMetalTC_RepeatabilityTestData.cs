/*
 * Holds the test data for a calibration that has only a repeatability test, built around one
 * CheapMetalTCRepeatabilityTestDataItem that does the detailed work. The constructor first creates
 * that item and its error result from the calibration settings, then sets decimal digits from the
 * UUT's resolutions. Calculate clears old results, lets the item write failure text into a shared
 * StringBuilder, and then sets TestResult from the status of every item in TestItems. Profile
 * changes, clearing, validation and data mapping are all passed on to the same item, usually only
 * when the item exists or is checked.
 */
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Electrical;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures.Repeatability;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Uncertainty.Models;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    [Serializable]
    public class CheapMetalTC_RepeatabilityTestData : TemperatureTestData
    {
        /// <summary>
        /// The order matters: InitialCalibrationItems creates TestItemOfRepeatability, and
        /// Initialize then calls InitializeDecimalDigits, which calls into that item.
        /// </summary>
        public CheapMetalTC_RepeatabilityTestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<CalibrationItem> calItemsSetting)
            : base(uutInfo, profile)
        {
            InitialCalibrationItems(calItemsSetting);
            Initialize();
        }

        /// <summary>
        /// Each get builds a new collection, so adding to it has no effect; with one entry,
        /// Calculate's overall result is just the repeatability item's status.
        /// </summary>
        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                return new ObservableCollection<TestItemBase>
                {
                    TestItemOfRepeatability
                };
            }
        }

        /// <summary>
        /// The collection is empty, so this kind of test data has no visual or appearance check
        /// items.
        /// </summary>
        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                return new ObservableCollection<TestItemBase>
                { 
                };
            }
        }

        CheapMetalTCRepeatabilityTestDataItem _TestItemOfRepeatability;
        /// <summary>
        /// The setter goes through SetPropertyValue with the property expression instead of
        /// assigning the field directly.
        /// </summary>
        public CheapMetalTCRepeatabilityTestDataItem TestItemOfRepeatability { get { return _TestItemOfRepeatability; } set { SetPropertyValue(ref _TestItemOfRepeatability, value, () => TestItemOfRepeatability); } }

        /// <summary>
        /// The item is created only when it is null, so an item that already exists keeps its
        /// state; its error result is added only when the item is checked and has none yet.
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            //获取设备计量配置中针对检定项目的设置
            var calItemSetting = GetCurrentCalItemsSetting(calItemsSetting);

            //初始化重复性测试项
            if (TestItemOfRepeatability == null)
                TestItemOfRepeatability = new CheapMetalTCRepeatabilityTestDataItem(this);
            // A new error result starts checked and InCalibration, so Calculate gives it a
            // verdict.
            if (TestItemOfRepeatability.IsCheck)
            {
                if (TestItemOfRepeatability.TestItemOfRepeatabilityError == null)
                    TestItemOfRepeatability.TestItemOfRepeatabilityError = new TestResultItemWithError("RepeatabilityTest")
                    {
                        IsCheck = true,
                        TestItemStatus = CalibrationRecordTestItemStatus.InCalibration,
                    };
            }
        }

        public override void Initialize()
        {
            InitializeDecimalDigits();
        }

        /// <summary>
        /// This overload creates the item if needed so that InitializeProfile always has an item to
        /// work on.
        /// </summary>
        public override void InitilizeProfile()
        {
            if (TestItemOfRepeatability == null)
                TestItemOfRepeatability = new CheapMetalTCRepeatabilityTestDataItem(this);

            TestItemOfRepeatability.InitializeProfile();
        }

        /// <summary>
        /// 重新初始化检定条件
        /// 在检定时候修改了检定条件之后执行此方法更新检定大纲
        /// 注意会清除掉所有已经保存的检定数据
        /// </summary>
        public override void InitilizeProfile(CalibrationProfileBase profile)
        {
            // A null profile changes nothing: Profile keeps its old value and the item is not
            // touched.
            if (profile == null)
                return;

            Profile = profile;

            if (TestItemOfRepeatability != null)
                TestItemOfRepeatability.Initialize(profile);
        }

        /// <summary>
        /// Unlike InitilizeProfile, this calls Update on the item rather than Initialize.
        /// </summary>
        public override void UpdateProfile(TemperatureCalibrationProfile profile)
        {
            if (profile == null)
                return;

            Profile = profile;

            if (TestItemOfRepeatability != null)
                TestItemOfRepeatability.Update(profile);
        }

        public override void InitializeDecimalDigits()
        {
            if (UUTInfo == null)
                return;
            
            // The int casts truncate: an electrical resolution of 2.9 gives UUTDecimalDigits 2,
            // and Resolution gives the temperature digits in UUTDecimalDigits_T.
            var cheapMTC = UUTInfo as CheapMetalTCInfo;
            this.UUTDecimalDigits = (int)cheapMTC.ElectricalResolution;
            this.UUTDecimalDigits_T = (int)cheapMTC.Resolution;

            TestItemOfRepeatability.InitializeDecimalDigits();
        }

        public override bool Calculate()
        {
            StringBuilder noPassContentStringBuilder = new StringBuilder();
            // Clearing first resets TestResult and NoPassContent, so an earlier verdict or failure
            // text is not carried into this run.
            ClearResultData();

            TestItemOfRepeatability.Calculate(noPassContentStringBuilder);

            this.NoPassContent = noPassContentStringBuilder.ToString();

            // NotCalibration counts as passing, so an item that was never calibrated still gives
            // Pass.
            bool retResult = TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.Pass || t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);

            if (retResult)
            {
                this.TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                this.TestResult = CalibrationRecordTestItemStatus.UnPass;
            }

            return retResult;
        }

        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            // Unlike Calculate, this neither clears results nor sets a final TestResult; it leaves
            // InCalibration, writes into the caller's builder, and returns the item's outcome.
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            TestItemOfRepeatability.Calculate(noPassContentStringBuilder);

            return TestItemOfRepeatability.TestItemStatus == CalibrationRecordTestItemStatus.Pass || TestItemOfRepeatability.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;
        }

        /// <summary>
        /// Clear calls ClearData on the item, while ClearResultData below calls only
        /// ClearResultData; neither touches an unchecked item.
        /// </summary>
        public override void Clear()
        {
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            this.NoPassContent = string.Empty;

            if (TestItemOfRepeatability != null && TestItemOfRepeatability.IsCheck)
            {
                TestItemOfRepeatability.ClearData();
            }
        }

        public override void ClearResultData()
        {
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            this.NoPassContent = string.Empty;

            if (TestItemOfRepeatability != null && TestItemOfRepeatability.IsCheck)
            {
                TestItemOfRepeatability.ClearResultData();
            }
        }

        /// <summary>
        /// 判断检定数据的有效性
        /// 检测到有数据输入则为有效数据
        /// 不用于最后计算判定合格与否
        /// 可以用于判断是否输入有效数据或者弹出提示用户此方法会保证无外观检查数据的情况下也无需要检定数据才判断为无效数据 
        /// </summary>
        public override bool IsValidData()
        {
            // If every item is NotCalibration, nothing was entered, so the data is invalid.
            if (TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration))
                return false;

            // When the visual items are not reported as passing, this returns valid without
            // checking the repeatability readings.
            if (!GetIsVisualTestItemPass())
                return true;

            if (!TestItemOfRepeatability.IsValidData())
                return false;

            return true;
        }

        /// <summary>
        /// 用于处理Excel或Word设备中的检定数据转换为应用程序中可以识别的数据
        /// </summary>
        public override void AssignmentData()
        {
            TestItemOfRepeatability.AssignmentData();
        }

        public override void DataMapping()
        {
            // The base mapping runs first, and then the item maps its own data against this
            // object.
            base.DataMapping();

            TestItemOfRepeatability.DataMapping(this);
        }

        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            base.UpdateAllSetPointDataReferenceToTestData();

            // Each non-null set point's round-trip entries are pointed back at this test data;
            // unchecked items and missing lists are skipped.
            if (TestItemOfRepeatability.IsCheck && TestItemOfRepeatability.SetPointDatas != null)
            {
                foreach (var item in TestItemOfRepeatability.SetPointDatas)
                {
                    if (item == null)
                        continue;

                    if (item.RoundTripSetPointData != null)
                    {
                        foreach (var rt in item.RoundTripSetPointData)
                        {
                            UpdateSetPointDataReferenceToTestData(rt);
                        }
                    }
                }
            }
        }

    }
}
