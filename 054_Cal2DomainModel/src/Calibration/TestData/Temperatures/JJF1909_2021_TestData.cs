using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.StdInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.DomainModel.Uncertainty.UncertainEvaluationSchemes;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Domain;
using System;
using System.Text;
using Unit = Selbera.Domain.Unit;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    [Serializable]
    public class JJF1909_2021_TestData : TemperatureTestData
    {      
        /// <summary>
        /// 外观检查
        /// </summary>
        private TestResultItemWithBool _TestItemOfAppearanceCheck;
        /// <summary>
        /// 指示装置
        /// </summary>
        private JJF1909_2021_IndicatorTestDataItem _TestItemOfIndicator;
        /// <summary>
        /// 开关
        /// </summary>
        private JJF1909_2021_SwitchTestDataItem _TestItemOfSwitch;
        /// <summary>
        /// 绝缘电阻
        /// </summary>
        private TestResultItemWithValue _TestItemOfInsulationResistance;
        public JJF1909_2021_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<CalibrationItem> calItemsSetting)
            : base(uutInfo, profile)
        {
            // The items must exist before Initialize runs, because InitializeDecimalDigits
            // dereferences the indicator and switch items.
            InitialCalibrationItems(calItemsSetting);
            Initialize();
        }
        #region 属性
        #region 父类属性       
        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                // A new collection is built on each get. Adding to or removing from the returned
                // collection has no effect on this object.
                return new ObservableCollection<TestItemBase>()
                {
                    TestItemOfAppearanceCheck,
                    TestItemOfIndicator,
                    TestItemOfSwitch,
                    TestItemOfInsulationResistance
                };
            }
        }
        /// <summary>
        /// Only appearance and insulation resistance are judged by the operator rather than
        /// calculated from set-point readings.
        /// </summary>
        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                return new ObservableCollection<TestItemBase>()
                {
                    TestItemOfAppearanceCheck,
                    TestItemOfInsulationResistance
                };
            }      
        }	
        #endregion	
        public TestResultItemWithBool TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            set
            {
                SetPropertyValue(ref _TestItemOfAppearanceCheck, value, () => TestItemOfAppearanceCheck);
            }
        }
        public JJF1909_2021_IndicatorTestDataItem TestItemOfIndicator
        {
            get { return _TestItemOfIndicator; }
            set
            {
                SetPropertyValue(ref _TestItemOfIndicator, value, () => TestItemOfIndicator);
            }
        }
        public JJF1909_2021_SwitchTestDataItem TestItemOfSwitch
        {
            get { return _TestItemOfSwitch; }
            set
            {
                SetPropertyValue(ref _TestItemOfSwitch, value, () => TestItemOfSwitch);
            }
        }
        public TestResultItemWithValue TestItemOfInsulationResistance
        {
            get { return _TestItemOfInsulationResistance; }
            set
            {
                SetPropertyValue(ref _TestItemOfInsulationResistance, value, () => TestItemOfInsulationResistance);
            }
        }
        #endregion
		
		#region 方法
        /// <summary>
        /// 初始化校准项目
        /// </summary>
        /// <param name="calItemsSetting">调度的校准项目</param>       
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            ObservableCollection<CalibrationItem> calItems = GetCurrentCalItemsSetting(calItemsSetting);
            // Existing items are reused so that data already entered survives a re-initialization.
            // Only missing items are created.
            if (TestItemOfAppearanceCheck == null) TestItemOfAppearanceCheck =new TestResultItemWithBool("AppearanceCheck");
            TestItemOfAppearanceCheck.Initialize(calItems.Where(t => t.Code == TestItemOfAppearanceCheck.CalibrationItemCode).FirstOrDefault());
            if (TestItemOfIndicator == null) TestItemOfIndicator = new JJF1909_2021_IndicatorTestDataItem(this);
            if (TestItemOfIndicator.IsCheck)
            {
                // A newly created reading error item is always checked and starts InCalibration,
                // because reading error is the core of the indicator test.
                if (TestItemOfIndicator.TestItemOfReadingError == null) TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError") { IsCheck = true, TestItemStatus = CalibrationRecordTestItemStatus.InCalibration };
                if (TestItemOfIndicator.TestItemOfHysteresisError == null) TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                // Hysteresis error only applies when readings are taken up and down, so its check
                // state follows IsRoundTrip.
                TestItemOfIndicator.TestItemOfHysteresisError.Initialize(calItems, IsRoundTrip);
                if (TestItemOfIndicator.TestItemOfDataDifference == null) TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("RepeatabilityError");
                // Repeatability needs more than one group of readings. With Groups of 1 there is
                // nothing to compare, so the item stays unchecked.
                TestItemOfIndicator.TestItemOfDataDifference.Initialize(calItems, TestItemOfIndicator.CalibrationItemProfile.Groups > 1);
            }
            else
            {
                // When the indicator is not checked, its sub-items are replaced with fresh
                // instances, so any earlier readings or settings on them are discarded.
                TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError");
                TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("RepeatabilityError");
            }
            if (TestItemOfSwitch == null) TestItemOfSwitch = new JJF1909_2021_SwitchTestDataItem(this);
            if (TestItemOfSwitch.IsCheck)
            {
                if (TestItemOfSwitch.TestItemOfSetPointError == null) TestItemOfSwitch.TestItemOfSetPointError = new TestResultItemWithError("SetPointDeviation");
                // Set-point deviation and differential gap are both enabled whenever the switch
                // item is checked.
                TestItemOfSwitch.TestItemOfSetPointError.Initialize(calItems, true);
                if (TestItemOfSwitch.TestItemOfDifferentialGap == null) TestItemOfSwitch.TestItemOfDifferentialGap = new TestResultItemWithError("DifferentialGap");
                TestItemOfSwitch.TestItemOfDifferentialGap.Initialize(calItems, true);
            }
            else
            {
                // When the switch is not checked, its sub-items are replaced with fresh instances,
                // the same as the indicator items.
                TestItemOfSwitch.TestItemOfSetPointError = new TestResultItemWithError("SetPointDeviation");
                TestItemOfSwitch.TestItemOfDifferentialGap = new TestResultItemWithError("DifferentialGap");
            }
            if (TestItemOfInsulationResistance == null) TestItemOfInsulationResistance = new TestResultItemWithValue("InsulationResistance", "MΩ", 21, JudgeInsulationResistance);
            TestItemOfInsulationResistance.Initialize(calItems.Where(t => t.Code == TestItemOfInsulationResistance.CalibrationItemCode).FirstOrDefault());
            // Insulation resistance is only tested together with the switch, so unchecking the
            // switch also unchecks insulation resistance, whatever the calibration item setting
            // says.
            if (!TestItemOfSwitch.IsCheck)
            {
                TestItemOfInsulationResistance.IsCheck = false;
            }
        }
        /// <summary>
        /// 初始化测试项目
        /// </summary>
        public override void Initialize()
        {         
            InitializeDecimalDigits();
        }	

        /// <summary>
        /// 初始化校准规程
        /// </summary>
        public override void InitilizeProfile(CalibrationProfileBase profile)
        {
            // A null profile is ignored and the current profile is kept.
            if (profile == null) return;
            Profile = profile;
            if (TestItemOfIndicator != null) TestItemOfIndicator.Initialize(profile);
            if (TestItemOfSwitch != null) TestItemOfSwitch.Initialize(profile);
        }
        /// <summary>
        /// 更新校准规程
        /// </summary>
        /// <param name="profile">校准规程</param>
        public override void UpdateProfile(TemperatureCalibrationProfile profile)
        {
            // A null profile leaves the current profile and items unchanged.
            if (profile == null) return;
            Profile = profile;
            TestItemOfIndicator?.Update(profile);
            TestItemOfSwitch?.Update(profile);     
        }	
        /// <summary>
        /// 初始化保留小数位
        /// </summary>
        public override void InitializeDecimalDigits()
        {
            // Without UUT information the digit settings are left unchanged.
            if (UUTInfo == null) return;
            var uutInfo = UUTInfo as PressureFilledThermometerInfo;           
            // A tenth of the resolution sets the digits, so results keep one finer place than the
            // instrument shows. For example, a resolution of 0.5 is evaluated as 0.05.
            UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution / 10);
            UUTDecimalDigits_T = UUTDecimalDigits;
            TestItemOfIndicator.InitializeDecimalDigits();
            TestItemOfSwitch.InitializeDecimalDigits();           
        }
        /// <summary>
        /// 计算测试结果,并判断测试结果是否通过
        /// </summary>
        public override bool Calculate()
        {            
            StringBuilder strBuilder = new StringBuilder();
            //首先清空测试数据
            ClearResultData();
            //外观检查
            if (TestItemOfAppearanceCheck.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                strBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED") + TestItemOfAppearanceCheck.AdditionalNote);
            }        
            // Each sub-item appends its own failure notes to the shared builder, so the notes
            // appear in item order: appearance, indicator, switch, insulation.
            TestItemOfIndicator.Calculate(strBuilder);
            TestItemOfSwitch.Calculate(strBuilder);
            //绝缘电阻
            if (TestItemOfInsulationResistance.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                strBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSOLUTEDRESUNQUALIFIED") + TestItemOfInsulationResistance.AdditionalNote);
            }
            NoPassContent = strBuilder.ToString();
            // NotCalibration counts as passing, so items that were not tested never fail the
            // record. All four items in TestItems are included.
            bool isPass = TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.Pass || t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);
            if (isPass)
            {
                TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestResult = CalibrationRecordTestItemStatus.UnPass;
            }
            return isPass;
        }
        /// <summary>
        /// 判断绝缘电阻是否合格，20
        /// </summary>
        /// <param name="value">输入值</param>
        /// <returns>返回是否合格</returns>
        private bool JudgeInsulationResistance(double value)
        {
            // The limit is inclusive. For example, 20 MΩ passes and 19.9 MΩ fails.
            return value >= 20;
        }

           
        
        /// <summary>
        /// 计算所有检测点的数据,并判断测试项目是否合格
        /// </summary>
        /// <param name="noPassContentStringBuilder">不合格信息</param>

        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            TestItemOfIndicator.Calculate(noPassContentStringBuilder);
            TestItemOfSwitch.Calculate(noPassContentStringBuilder);
            // Only the indicator and switch are judged here. Appearance and insulation resistance
            // are not included, and NotCalibration is treated as passing.
            return (TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.Pass || TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration) && (TestItemOfSwitch.TestItemStatus == CalibrationRecordTestItemStatus.Pass || TestItemOfSwitch.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);
        }

        /// <summary>
        /// 清空测试数据
        /// </summary>
        public override void Clear()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            // Only checked items are cleared. Data on unchecked items stays as it is.
            if (TestItemOfIndicator != null && TestItemOfIndicator.IsCheck)
            {
                TestItemOfIndicator.ClearData();
            }
            if (TestItemOfSwitch != null && TestItemOfSwitch.IsCheck)
            {
                TestItemOfSwitch.ClearData();
            }
        }
        /// <summary>
        /// 清空测试结果
        /// </summary>
        public override void ClearResultData()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            if (TestItemOfIndicator != null && TestItemOfIndicator.IsCheck)
            {
                TestItemOfIndicator.ClearResultData();
            }
            if (TestItemOfSwitch != null && TestItemOfSwitch.IsCheck)
            {
                TestItemOfSwitch.ClearResultData();
            }
        }
        /// <summary>
        /// 判断数据是否完整有效
        /// </summary>
        /// <returns>返回数据是否完整有效</returns>
        public override bool IsValidData()
        {   
            // A record where every item is NotCalibration holds nothing to report, so it is
            // rejected.
            if (TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration)) return false;
            // When a visual item has not passed, the data counts as valid without checking the
            // indicator and switch readings, so an unqualified record can be saved without
            // measurements.
            if (!GetIsVisualTestItemPass()) return true;
            if (!TestItemOfIndicator.IsValidData()) return false;
            if (!TestItemOfSwitch.IsValidData()) return false;
            return true;
        }
        /// <summary>
        /// 为测量数据赋值(测量数据值为标称值、偏差或修正值)
        /// </summary>
        public override void AssignmentData()
        {
            TestItemOfIndicator.AssignmentData();
            TestItemOfSwitch.AssignmentData();

        }
        /// <summary>
        /// 建立测试项目与校准数据关联性
        /// </summary>
        public override void DataMapping()
        {
            // Base mapping runs first, then each sub-item links its set points to this test data.
            base.DataMapping();
            TestItemOfIndicator.DataMapping(this);
            TestItemOfSwitch.DataMapping(this);
        }
        /// <summary>
        /// 更新所有检测点与测试项目的关联，
        /// 在切换到测量数据，不确定度报告，证书内容，计量确认报告，证书不合格报告预览时，
        /// 为保证所有检测点与测试项目的关联正确，
        /// 都要调用此方法更新关联。
        /// </summary>
        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            // Base references are updated before the sub-item set points are relinked.
            base.UpdateAllSetPointDataReferenceToTestData();

            // Indicator set points hold one entry per step of the up and down run, so every step
            // must be relinked, not just the set point.
            if (TestItemOfIndicator.IsCheck && TestItemOfIndicator.SetPointDatas != null)
            {
                foreach (var setPointData in TestItemOfIndicator.SetPointDatas)
                {
                    if (setPointData != null&&setPointData.RoundTripSetPointData!=null)
                    {
                        foreach (var setPointDataStep in setPointData.RoundTripSetPointData)
                        {
                            UpdateSetPointDataReferenceToTestData(setPointDataStep);
                        }
                    }
                }
            }

            // Switch set points are single entries and are relinked directly.
            if (TestItemOfSwitch.IsCheck && TestItemOfSwitch.SetPointDatas != null)
            {
                foreach (var setPointData in TestItemOfSwitch.SetPointDatas)
                {
                    UpdateSetPointDataReferenceToTestData(setPointData);
               
                }
            }
        }
        /// <summary>
        /// 获取指示的重复性数据
        /// </summary>
        /// <param name="setpoint">检定点</param>
        /// <param name="setpointUnit">设定点单位</param>
        /// <param name="uncertaintyUnit">对应不确定度单位</param>
        /// <param name="setpointIndex">设定点的索引</param>
        /// <param name="dataSourceTypeID">数据来源</param>
        /// <returns>重复性数据</returns>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            // Indication repeatability is drawn from the indicator item.
            return GetIndicationRepeatabiletyData(setpoint,setpointUnit, uncertaintyUnit,dataSourceTypeID,TestItemOfIndicator);
        }
        /// <summary>
        /// 获取示值重复性数据
        /// </summary>
        /// <param name="dataSourceTypeID">不确定度来源类型1:使用装置数据库，2：数据输入</param>
        /// <param name="setPointData">检定点数据</param>
        /// <param name="Datas">输入参数数据对象集合</param>
        /// <param name="targetUnit">目标单位</param>
        protected override void GetUncertaintyRepTData( int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Unit targetUnit)
        {
            var dataSourceType = TypeAComponentDataSource.Parse(dataSourceTypeID);
            // FromData takes the UUT readings, and FromRefData takes the reference temperature
            // readings of the same set point.
            if (dataSourceType == TypeAComponentDataSource.FromData)
            {
                (setPointData as PressureFilledThermometerSetPointData).UUTData.All(t =>
                {
                    try
                    {
                        Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit).Value,
                        });
                    }
                    catch
                    {
                        // If parsing or conversion fails, the raw value is kept unconverted, so
                        // one bad reading does not drop the whole series.
                        Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value =t.Value,
                        });
                    }
                   
                    // Returning true makes All visit every reading. It is used here as a loop, not
                    // as a test.
                    return true;
                });
            }
            else if (dataSourceType == TypeAComponentDataSource.FromRefData)
            {
                (setPointData as PressureFilledThermometerSetPointData).RefTemperatureData.All(t =>
                {
                    try
                    {
                        Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit).Value,
                        });
                    }
                    catch
                    {
                        Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = t.Value,
                        });
                    }
                    // Returning true keeps All running over all reference readings.
                    return true;
                });
            }
        }

        /// <summary>
        /// 获取示值重复性数据
        /// </summary>
        /// <param name="setpoint">设定点值</param>
        /// <param name="setpointUnit">设定点单位</param>
        /// <param name="uncertaintyUnit">对应不确定度单位</param>
        /// <param name="setpointIndex">设定点的索引</param>
        /// <param name="dataSourceTypeID">数据来源(1:测试数据,2:提供单位数据)</param>
        /// <returns>返回重复性数据</returns>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetSetPointDeviationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            // Set-point deviation repeatability comes from the switch item's data.
            return GetSetPointDeviationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfSwitch);
        }
        /// <summary>
        /// 获取回差数据
        /// </summary>
        /// <param name="setpoint">设定点值</param>
        /// <param name="setpointUnit">设定点单位</param>
        /// <param name="uncertaintyUnit">对应不确定度单位</param>
        /// <param name="setpointIndex">设定点的索引</param>
        /// <param name="dataSourceTypeID">数据来源(1:测试数据,2:提供单位数据)</param>
        /// <returns>返回重复性数据</returns>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetDifferentialGapRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            // Differential gap repeatability also comes from the switch item's data.
            return GetDifferentialGapRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfSwitch);
        }

        #endregion    
   }
}
