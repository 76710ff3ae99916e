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
    /// Test data for the parasitic potential check. It has a single test item, so that item's
    /// status alone decides the overall result.
    /// </summary>
    [Serializable]
    public class JJF1098_2003_ParasiticPotential_TestData : TemperatureTestData
    {
        #region 构造函数

        public JJF1098_2003_ParasiticPotential_TestData(UUTBaseInfo uutInfo,
            CalibrationProfileBase profile, ObservableCollection<CalibrationItem>  calItemsSetting)
            : base(uutInfo,profile)
        {
            // Items must exist before Initialize runs, because InitializeDecimalDigits
            // dereferences the test item without a null check.
            InitialCalibrationItems(calItemsSetting);
            Initialize();
        }
        #endregion
        #region Device

        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                // A new collection is built on every read, so adding to or removing from the
                // returned collection does not change this object.
                return new ObservableCollection<TestItemBase>() { TestItemOfParasiticPotential };
            }
        }

        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                // There are no visual test items, so this is always empty.
                return new ObservableCollection<TestItemBase>() ;
            }
        }

        #endregion Device

        #region 测试项目

        private JJG1089_2003_ParasiticPotentialTestDataItem _TestItemOfParasiticPotential;

        public JJG1089_2003_ParasiticPotentialTestDataItem TestItemOfParasiticPotential
        {
            get { return _TestItemOfParasiticPotential; }
            set
            {
                SetPropertyValue(ref _TestItemOfParasiticPotential, value, () => this.TestItemOfParasiticPotential);
            }
        }

        private JJG1089_2003_ParasiticPotentialTestDataItem _TestItemOfIndicator;

        public JJG1089_2003_ParasiticPotentialTestDataItem TestItemOfIndicator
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
            // The result is not used here; only the null checks below decide what gets created.
            var calibrationItems = GetCurrentCalItemsSetting(calItemsSetting);

            // 热电势 初始化测试数据项
            if (TestItemOfParasiticPotential == null) TestItemOfParasiticPotential = new JJG1089_2003_ParasiticPotentialTestDataItem(this);

            // Existing items are kept, so calling this again leaves data that is already entered
            // untouched. Only a missing result item gets a fresh one that is checked and in
            // calibration.
            if (TestItemOfParasiticPotential.TestItemOfParasiticPotential == null)
                TestItemOfParasiticPotential.TestItemOfParasiticPotential = new TestResultItemWithError("ParasiticPotential") { IsCheck = true, TestItemStatus = CalibrationRecordTestItemStatus.InCalibration };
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
            // A null profile leaves both Profile and the item settings unchanged.
            if (profile == null) return;
            Profile = profile;
     

            if (TestItemOfParasiticPotential != null) TestItemOfParasiticPotential.Initialize(profile);

          
        }
        #endregion

        #region Initialize Profile

        public override void UpdateProfile(TemperatureCalibrationProfile profile)
        {
             if (profile == null) return;
            Profile = profile;
  
            TestItemOfParasiticPotential?.Update(profile);
        }
        #endregion 

        #region 小数点位数处理
        public override void InitializeDecimalDigits()
        {
            // The instrument under test gets 4 decimal places for readings and 2 for temperature.
            this.UUTDecimalDigits = 4;

            this.UUTDecimalDigits_T = 2;

            // 热电势
            TestItemOfParasiticPotential.InitializeDecimalDigits();
        }
        #endregion 小数点位数处理
   

        #region 计算

        public override bool Calculate()
        {
            var noPassContentStringBuilder = new StringBuilder();
            // Results from earlier runs are reset first, so status and NoPassContent reflect only
            // this run.
            ClearResultData();
            TestItemOfParasiticPotential.Calculate(noPassContentStringBuilder);

            NoPassContent = noPassContentStringBuilder.ToString();

            // An item that was not calibrated counts as passing. For example, one item in
            // NotCalibration gives Pass.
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
        /// Unlike Calculate, this clears no results and leaves TestResult and NoPassContent
        /// unchanged. Failure text is appended to the caller's builder.
        /// </summary>
        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            TestItemOfParasiticPotential.Calculate(noPassContentStringBuilder);
            var isPass = TestItemOfParasiticPotential.TestItemStatus == Cal2.MetrologyBase.CalibrationRecordTestItemStatus.Pass
                         || TestItemOfParasiticPotential.TestItemStatus ==
                         Cal2.MetrologyBase.CalibrationRecordTestItemStatus.NotCalibration;
            return isPass;
        }

        public override void Clear()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            //计算后 清除数据 避免在没有计算的地方显示

            if (TestItemOfParasiticPotential != null)
            {
                // Clear removes the item's data, while ClearResultData below resets only its
                // computed results.
                TestItemOfParasiticPotential.ClearData();
            }
        }

        public override void ClearResultData()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;


            if (TestItemOfParasiticPotential != null)
            {
                TestItemOfParasiticPotential.ClearResultData();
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
            // A record where every item is NotCalibration is invalid.
            if (TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration)) return false;

            // When the visual check does not pass, the record is accepted without validating the
            // item's data.
            if (!GetIsVisualTestItemPass()) return true;

            if (!TestItemOfParasiticPotential.IsValidData()) return false;

            return true;
        }
        #endregion IsValidData

        /// <summary>
        /// 将数组计算的结果保存
        /// </summary>
         public override void AssignmentData()
        {
            TestItemOfParasiticPotential.AssignmentData();
        }

        #region DataMapping


        public override void DataMapping()
        {
            base.DataMapping();
            TestItemOfParasiticPotential.DataMapping(this);
        }



        #endregion DataMapping

        #region 添加Setpoint参考等

        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            base.UpdateAllSetPointDataReferenceToTestData();

            // Devices are collected only for a checked item that has set points.
            if (TestItemOfParasiticPotential.IsCheck && TestItemOfParasiticPotential.SetPointDatas != null)
                foreach (var spData in TestItemOfParasiticPotential.SetPointDatas)
                {
                    if (spData.EReference != null)
                    {
                        // Devices are deduplicated by DeviceID, so the first reference seen for an
                        // ID is kept and later ones with the same ID are skipped.
                        var tempDevice = ElectricalReferences.FirstOrDefault(t => t.DeviceID == spData.EReference.DeviceID);

                        if (tempDevice == null) ElectricalReferences.Add(spData.EReference);
                    }
                }
        }
        #endregion 添加Setpoint参考等


    }
}
