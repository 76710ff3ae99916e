using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Accreditation;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.Sources.Temperatures;
using Cal2.DomainModel.Calibration.TestConfiguration;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.Device.Interfaces;


namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    /// <summary>
    /// Test data for the channel collection difference check. It has a single test item, so that
    /// item's status alone decides the overall result.
    /// </summary>
    [Serializable]
    public class JJF1098_2003_ChannelCollectDifference_TestData : TemperatureTestData
    {
        #region 构造函数

        public JJF1098_2003_ChannelCollectDifference_TestData(UUTBaseInfo uutInfo,
            CalibrationProfileBase profile, ObservableCollection<CalibrationItem>  calItemsSetting)
            : base(uutInfo,profile)
        {
            // Items must be created before Initialize, because InitializeDecimalDigits uses the
            // test item without a null check.
            InitialCalibrationItems(calItemsSetting);
            Initialize();
        }
        #endregion
        #region Device

        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                // Each read returns a new collection, so changes made to it are not kept.
                return new ObservableCollection<TestItemBase>() { TestItemOfChannelCollectDifference };
            }
        }

        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                // This check defines no visual test items.
                return new ObservableCollection<TestItemBase>() ;
            }
        }

        #endregion Device

        #region 测试项目

        private JJG1089_2003_ChannelCollectDifferenceTestDataItem _TestItemOfChannelCollectDifference;

        public JJG1089_2003_ChannelCollectDifferenceTestDataItem TestItemOfChannelCollectDifference
        {
            get { return _TestItemOfChannelCollectDifference; }
            set
            {
                SetPropertyValue(ref _TestItemOfChannelCollectDifference, value, () => this.TestItemOfChannelCollectDifference);
            }
        }

        private JJG1089_2003_ChannelCollectDifferenceTestDataItem _TestItemOfIndicator;

        public JJG1089_2003_ChannelCollectDifferenceTestDataItem TestItemOfIndicator
        {
            get { return _TestItemOfIndicator; }
            set
            {
                SetPropertyValue(ref _TestItemOfIndicator, value, () => this.TestItemOfIndicator);
            }
        }

        #endregion 测试项目

        #region Initialize
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // The returned settings are not read here; creation depends only on the null checks
            // below.
            var calibrationItems = GetCurrentCalItemsSetting(calItemsSetting);

            if (TestItemOfChannelCollectDifference == null) TestItemOfChannelCollectDifference = new JJG1089_2003_ChannelCollectDifferenceTestDataItem(this);

            // An existing result item is kept. A new one starts checked and in calibration.
            if (TestItemOfChannelCollectDifference.TestItemOfChannelCollectDifference == null)
                TestItemOfChannelCollectDifference.TestItemOfChannelCollectDifference = new TestResultItemWithError("ChannelCollectDifference") { IsCheck = true, TestItemStatus = CalibrationRecordTestItemStatus.InCalibration };

         }

        public override void Initialize()
        {
            InitializeDecimalDigits();
        }

        /// <summary>
        /// 计量记录 根据环境配置
        /// </summary>
        /// <param name="profile"></param>
        public override void InitilizeProfile(CalibrationProfileBase profile)
        {
            // A null profile is ignored, and the previous Profile stays in effect.
            if (profile == null) return;
            Profile = profile;
     

            if (TestItemOfChannelCollectDifference != null) TestItemOfChannelCollectDifference.Initialize(profile);

          
        }
        #endregion

        #region Initialize Profile

        public override void UpdateProfile(TemperatureCalibrationProfile profile)
        {
             if (profile == null) return;
            Profile = profile;
  
            TestItemOfChannelCollectDifference?.Update(profile);
        }
        #endregion 

        #region 小数点位数处理
        public override void InitializeDecimalDigits()
        {
            // Readings use 4 decimal places and temperatures use 2.
            this.UUTDecimalDigits = 4;

            this.UUTDecimalDigits_T = 2;

            TestItemOfChannelCollectDifference.InitializeDecimalDigits();
        }
        #endregion 小数点位数处理
   

        #region 计算

        public override bool Calculate()
        {
            var noPassContentStringBuilder = new StringBuilder();
            // Earlier results are reset before calculating, so a stale failure text cannot remain.
            ClearResultData();
            TestItemOfChannelCollectDifference.Calculate(noPassContentStringBuilder);

            NoPassContent = noPassContentStringBuilder.ToString();

            // NotCalibration counts as passing. The result is UnPass only when the item is neither
            // Pass nor NotCalibration.
            var IsPass = TestItems.All(t => t.TestItemStatus == Cal2.MetrologyBase.CalibrationRecordTestItemStatus.Pass
                                            || t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);

            if (IsPass)
            {
                TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestResult = CalibrationRecordTestItemStatus.UnPass;
            }
            return IsPass;
        }

        /// <summary>
        /// This does not reset results or set TestResult. The caller owns the builder that collects
        /// failure text from several test data objects.
        /// </summary>
        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            TestItemOfChannelCollectDifference.Calculate(noPassContentStringBuilder);
            var isPass = TestItemOfChannelCollectDifference.TestItemStatus == Cal2.MetrologyBase.CalibrationRecordTestItemStatus.Pass
                         || TestItemOfChannelCollectDifference.TestItemStatus ==
                         Cal2.MetrologyBase.CalibrationRecordTestItemStatus.NotCalibration;
            return isPass;
        }

        public override void Clear()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            //计算后 清除数据 避免在没有计算的地方显示

            if (TestItemOfChannelCollectDifference != null)
            {
                // This clears all item data. ClearResultData below clears computed results only.
                TestItemOfChannelCollectDifference.ClearData();
            }
        }

        public override void ClearResultData()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;


            if (TestItemOfChannelCollectDifference != null)
            {
                TestItemOfChannelCollectDifference.ClearResultData();
            }


        }
        #endregion


        #region IsValidData

        /// <summary>
        /// 判断数据合法性
        /// </summary>
        /// <returns></returns>
        public override bool IsValidData()
        {
            // If nothing was calibrated, the data is invalid.
            if (TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration)) return false;

            // A failed visual check returns valid without checking the item's data.
            if (!GetIsVisualTestItemPass()) return true;

            if (!TestItemOfChannelCollectDifference.IsValidData()) return false;

            return true;
        }
        #endregion IsValidData

        /// <summary>
        /// 将数组计算的结果保存
        /// </summary>
         public override void AssignmentData()
        {
            TestItemOfChannelCollectDifference.AssignmentData();
        }

        #region DataMapping


        public override void DataMapping()
        {
            // Base mapping runs first, and then the item maps its own data onto this object.
            base.DataMapping();
            TestItemOfChannelCollectDifference.DataMapping(this);
        }



        #endregion DataMapping

        #region 添加Setpoint参考等

        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            base.UpdateAllSetPointDataReferenceToTestData();

            // Only a checked item with set points contributes devices.
            if (TestItemOfChannelCollectDifference.IsCheck && TestItemOfChannelCollectDifference.SetPointDatas != null)
                foreach (var spData in TestItemOfChannelCollectDifference.SetPointDatas)
                {
                    if (spData.EReference != null)
                    {
                        // Devices are matched by DeviceID, so each device is added once no matter
                        // how many set points use it.
                        var tempDevice = ElectricalReferences.FirstOrDefault(t => t.DeviceID == spData.EReference.DeviceID);

                        if (tempDevice == null) ElectricalReferences.Add(spData.EReference);
                    }
                }
        }
        #endregion 添加Setpoint参考等


    }
}
