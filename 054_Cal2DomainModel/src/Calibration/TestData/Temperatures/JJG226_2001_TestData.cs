using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.DeviceManager;
using Cal2.DomainModel.Calibration.DUTSetPointData.Temperatures;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.Profiles.Temperature.CalibrationItemProfiles;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Uncertainty;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.DomainModel.Uncertainty.Components.SetPointDeviations;
using Selbera.Domain;
using Unit = Selbera.Domain.Unit;
namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    [Serializable]
    public class JJG226_2001_TestData : TemperatureTestData
    {
        #region 构造函数
        public JJG226_2001_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<CalibrationItem> calItemsSetting)
            : base(uutInfo, profile)
        {
            this.InitialCalibrationItems(calItemsSetting);
            this.Initialize();
        }
        #endregion

        #region 检定/校准项
        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                // A new collection is built on every read, so adding to or removing from the
                // returned list has no effect on the record.
                return new ObservableCollection<TestItemBase>() 
                { 
                    TestItemOfAppearanceCheck,
                    TestItemOfIndicator,
                    TestItemOfAngularAdjustmentError,
                    TestItemOfSwitch,
                    TestItemOfThermalStability,
                    TestItemOfInsulationResistance
                };
            }
        }

        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                // Only items judged by inspection or a single entered value belong here; the
                // indicator and switch items carry set point data and are handled by their own
                // methods.
                return new ObservableCollection<TestItemBase>() 
                { 
                    TestItemOfAppearanceCheck,
                    TestItemOfAngularAdjustmentError,
                    TestItemOfThermalStability,
                    TestItemOfInsulationResistance
                };
            }
        }

        private TestResultItemWithBool _TestItemOfAppearanceCheck;
        /// <summary>
        /// 外观检查检定结果
        /// </summary>
        public TestResultItemWithBool TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            set
            {
                SetPropertyValue(ref this._TestItemOfAppearanceCheck, value, () => TestItemOfAppearanceCheck);
            }
        }
        private JJG226_2001_IndicatorTestDataItem _TestItemOfIndicator;
        /// <summary>
        /// 温度示值误差/重复性和回差
        /// </summary>
        public JJG226_2001_IndicatorTestDataItem TestItemOfIndicator
        {
            get { return _TestItemOfIndicator; }
            set
            {
                SetPropertyValue(ref this._TestItemOfIndicator, value, () => TestItemOfIndicator);
            }
        }
        private TestResultItemWithValue _TestItemOfAngularAdjustmentError;
        /// <summary>
        /// 电接点温度计动合定值
        /// </summary>
        public TestResultItemWithValue TestItemOfAngularAdjustmentError
        {
            get { return _TestItemOfAngularAdjustmentError; }
            set
            {
                SetPropertyValue(ref this._TestItemOfAngularAdjustmentError, value, () => TestItemOfAngularAdjustmentError);
            }
        }
        /// <summary>
        /// Always false, so the angular adjustment item is treated as a judged value without set
        /// point data.
        /// </summary>
        public bool AngularAdjustmentWithData
        {
            get
            {
                return false;
            }
        }
        private JJG226_2001_SwitchTestDataItem _TestItemOfSwitch;
        /// <summary>
        /// 开关动作误差/微分间隙
        /// </summary>
        public JJG226_2001_SwitchTestDataItem TestItemOfSwitch
        {
            get { return _TestItemOfSwitch; }
            set
            {
                SetPropertyValue(ref this._TestItemOfSwitch, value, () => TestItemOfSwitch);
            }
        }
        private TestResultItemWithBool _TestItemOfThermalStability;
        /// <summary>
        /// 温包的热稳定性试验
        /// </summary>
        public TestResultItemWithBool TestItemOfThermalStability
        {
            get { return _TestItemOfThermalStability; }
            set
            {
                SetPropertyValue(ref this._TestItemOfThermalStability, value, () => TestItemOfThermalStability);
            }
        }

        private TestResultItemWithValue _TestItemOfInsulationResistance;
        /// <summary>
        /// 绝缘电阻
        /// </summary>
        public TestResultItemWithValue TestItemOfInsulationResistance
        {
            get { return _TestItemOfInsulationResistance; }
            set
            {
                SetPropertyValue(ref this._TestItemOfInsulationResistance, value, () => TestItemOfInsulationResistance);
            }
        }



        #endregion

        #region 固有属性
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            //取检定项对应的配置
            var currentCalItemsSetting = GetCurrentCalItemsSetting(calItemsSetting);

            if (TestItemOfAppearanceCheck == null)
                TestItemOfAppearanceCheck = new TestResultItemWithBool("AppearanceCheck");
            // FirstOrDefault gives null when no setting matches the item code, and Initialize
            // receives that null.
            TestItemOfAppearanceCheck.Initialize(currentCalItemsSetting.Where(t => t.Code == TestItemOfAppearanceCheck.CalibrationItemCode).FirstOrDefault());

            if (TestItemOfIndicator == null)
                TestItemOfIndicator = new JJG226_2001_IndicatorTestDataItem(this);
            // When the indicator item is checked, existing sub-items are kept and only
            // re-initialized, so entered data survives a settings change. When it is unchecked,
            // all three sub-items are replaced with fresh instances, which drops any earlier
            // results.
            if (TestItemOfIndicator.IsCheck)
            {
                if (TestItemOfIndicator.TestItemOfReadingError == null)
                    TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError") { IsCheck = true, TestItemStatus = CalibrationRecordTestItemStatus.InCalibration };
                if (TestItemOfIndicator.TestItemOfHysteresisError == null)
                    TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                // Hysteresis is only meaningful when readings are taken both up and down the
                // scale, so it is enabled by the round-trip setting.
                TestItemOfIndicator.TestItemOfHysteresisError.Initialize(currentCalItemsSetting, IsRoundTrip);
                if (TestItemOfIndicator.TestItemOfDataDifference == null)
                    TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("RepeatabilityError");
                // Repeatability needs more than one group of readings; with a single group the
                // item is initialized as not enabled.
                TestItemOfIndicator.TestItemOfDataDifference.Initialize(currentCalItemsSetting, TestItemOfIndicator.CalibrationItemProfile.Groups > 1);
            }
            else
            {
                TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError");
                TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("RepeatabilityError");
            }

            if (TestItemOfSwitch == null)
                TestItemOfSwitch = new JJG226_2001_SwitchTestDataItem(this);
            if (TestItemOfSwitch.IsCheck)
            {
                if (TestItemOfSwitch.TestItemOfSetPointError == null)
                    TestItemOfSwitch.TestItemOfSetPointError = new TestResultItemWithError("SetPointDeviation");
                // Set point deviation and differential gap are always enabled when the switch item
                // is checked.
                TestItemOfSwitch.TestItemOfSetPointError.Initialize(currentCalItemsSetting, true);
                if (TestItemOfSwitch.TestItemOfDifferentialGap == null)
                    TestItemOfSwitch.TestItemOfDifferentialGap = new TestResultItemWithError("DifferentialGap");
                TestItemOfSwitch.TestItemOfDifferentialGap.Initialize(currentCalItemsSetting, true);
                if (TestItemOfSwitch.TestItemOfSwitchRepeatabilityError == null)
                    TestItemOfSwitch.TestItemOfSwitchRepeatabilityError = new TestResultItemWithError("SwitchRepeatabilityError");
                // Switch repeatability needs more than one switching cycle, so a single cycle
                // leaves it disabled.
                TestItemOfSwitch.TestItemOfSwitchRepeatabilityError.Initialize(currentCalItemsSetting, TestItemOfSwitch.CalibrationItemProfile.Cycles > 1);
            }
            else 
            {
                TestItemOfSwitch.TestItemOfSetPointError = new TestResultItemWithError("SetPointDeviation");
                TestItemOfSwitch.TestItemOfDifferentialGap = new TestResultItemWithError("DifferentialGap");
                TestItemOfSwitch.TestItemOfSwitchRepeatabilityError = new TestResultItemWithError("SwitchRepeatabilityError");
            }

            if (TestItemOfAngularAdjustmentError == null)
                TestItemOfAngularAdjustmentError = new TestResultItemWithValue("AngularAdjustmentError", this.SetPointUnitString, 0d, AngularAdjustmentErrorJudgeMethod);
            TestItemOfAngularAdjustmentError.Initialize(currentCalItemsSetting.Where(t => t.Code == TestItemOfAngularAdjustmentError.CalibrationItemCode).FirstOrDefault());

            if (TestItemOfThermalStability == null)
                TestItemOfThermalStability = new TestResultItemWithBool("ThermalStability");
            TestItemOfThermalStability.Initialize(currentCalItemsSetting.Where(t => t.Code == TestItemOfThermalStability.CalibrationItemCode).FirstOrDefault());

            if (TestItemOfInsulationResistance == null)
                TestItemOfInsulationResistance = new TestResultItemWithValue("InsulationResistance", "MΩ", 21, JudgeInsulationResistance);

            TestItemOfInsulationResistance.Initialize(currentCalItemsSetting.Where(t => t.Code == TestItemOfInsulationResistance.CalibrationItemCode).FirstOrDefault());
        }


        /// <summary>
        /// 初始化
        /// </summary>
        public override void Initialize()
        {
            InitializeDecimalDigits();
        }

        public override void InitilizeProfile(CalibrationProfileBase profile)
        {
            if (profile == null)
                return;
            this.Profile = profile;
            if (TestItemOfIndicator != null)
                TestItemOfIndicator.Initialize(profile);
            if (TestItemOfSwitch != null)
                TestItemOfSwitch.Initialize(profile);
        }


        public override void UpdateProfile(TemperatureCalibrationProfile profile)
        {
            if (profile == null)
                return;
            this.Profile = profile;
            if (TestItemOfIndicator != null)
                TestItemOfIndicator.Update(profile);
            if (TestItemOfSwitch != null)
                TestItemOfSwitch.Update(profile);
        }


        public override void InitializeDecimalDigits()
        {
            if (UUTInfo == null)
                return;
           
            var uutInfo = UUTInfo as BimetalThermometerInfo;
            // One digit more than the resolution's digits is kept. For example, a resolution of
            // 0.5 gives 1 digit, so values are held to 2 decimals. The cast assumes the device
            // info is BimetalThermometerInfo; any other type gives null here.
            UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution) + 1;
            UUTDecimalDigits_T = UUTDecimalDigits;

            // The sub-items take their digits from this record, so they must be set after
            // UUTDecimalDigits.
            TestItemOfIndicator.InitializeDecimalDigits();
            TestItemOfSwitch.InitializeDecimalDigits();
        }

        /// <summary>
        /// 计算
        /// </summary>
        /// <returns>判定结果,Result/NoPass</returns>
        public override bool Calculate()
        {
            var noPassContentStringBuilder = new StringBuilder();
            // Results are cleared first so a failure reason or status left from an earlier run
            // cannot leak into this one.
            ClearResultData();

            // Appearance, angular adjustment, thermal stability and insulation items only add a
            // reason here. Their status is set elsewhere and is read as it stands.
            if (TestItemOfAppearanceCheck.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED")
                    + TestItemOfAppearanceCheck.AdditionalNote);
            }

            //温度示值误差/重复性和回差
            TestItemOfIndicator.Calculate(noPassContentStringBuilder);
            // The indicator and switch items write their own failure reasons into the shared
            // builder, so the reasons appear in this order in NoPassContent.
            TestItemOfSwitch.Calculate(noPassContentStringBuilder);

            if (TestItemOfAngularAdjustmentError.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ANGEL_ADJUSTMENT_ERROR_UNQUALIFIED")
                    + TestItemOfAngularAdjustmentError.AdditionalNote);
            }

            if (TestItemOfThermalStability.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_THERMAL_STABILITY_UNQUALIFIED")
                    + TestItemOfThermalStability.AdditionalNote);
            }

            if (TestItemOfInsulationResistance.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSOLUTEDRESUNQUALIFIED")
                    + TestItemOfInsulationResistance.AdditionalNote);
            }

            NoPassContent = noPassContentStringBuilder.ToString();

            // An item that was not calibrated counts as passing, so a record with skipped items
            // can still pass. When every item is skipped it also passes; IsValidData is what
            // rejects that case.
            var isPass = TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.Pass
                                        || t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);

            if (isPass)
            {
                //判定设置为合格
                TestResult = CalibrationRecordTestItemStatus.Pass;
                return true;
            }
            else
            {
                TestResult = CalibrationRecordTestItemStatus.UnPass;
                return false;
            }
        }

        public bool AngularAdjustmentErrorJudgeMethod(double value)
        {
            var uutInfo = UUTInfo as TemperatureUUTInfo;
            // Without an accuracy value the item always fails. Otherwise a value equal to the
            // accuracy passes.
            if (uutInfo != null && uutInfo.Accuracy != null)
                return value <= uutInfo.Accuracy.Value;
            else
                return false;
        }

        private bool JudgeInsulationResistance(double value)
        {
            // 20 MΩ itself counts as passing.
            return value >= 20;
        }


        /// <summary>
        /// Only the two set point items are judged here; the visually judged items are ignored.
        /// </summary>
        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            TestItemOfIndicator.Calculate(noPassContentStringBuilder);
            TestItemOfSwitch.Calculate(noPassContentStringBuilder);

            return ((TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.Pass) ||
                    (TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration)) &&
                    ((TestItemOfSwitch.TestItemStatus == CalibrationRecordTestItemStatus.Pass) ||
                    (TestItemOfSwitch.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration));

        }

        /// <summary>
        /// 清除
        /// </summary>
        public override void Clear()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            // Only checked sub-items are cleared; unchecked ones keep whatever they hold.
            if (TestItemOfIndicator != null && TestItemOfIndicator.IsCheck)
            {
                TestItemOfIndicator.ClearData();
            }

            if (TestItemOfSwitch != null && TestItemOfSwitch.IsCheck)
            {
                TestItemOfSwitch.ClearData();
            }

        }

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
        /// 检查是否数据已输入
        /// </summary>
        /// <returns>若输入则true，否则false</returns>
        public override bool IsValidData()
        {
            // A record where nothing was calibrated counts as having no data entered.
            if (TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration))
                return false;

            // When a visual item has already failed, the record counts as complete without set
            // point data, since the result is already a failure.
            if (!GetIsVisualTestItemPass())
                return true;

            if (!TestItemOfIndicator.IsValidData())
                return false;
            if (!TestItemOfSwitch.IsValidData())
                return false;

            return true;
        }
      
        public override void AssignmentData()
        { 
            TestItemOfIndicator.AssignmentData();
            TestItemOfSwitch.AssignmentData();
        }

        public override void DataMapping()
        {
            base.DataMapping();
            TestItemOfIndicator.DataMapping(this);
            TestItemOfSwitch.DataMapping(this);
        }

        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            base.UpdateAllSetPointDataReferenceToTestData();
            // Indicator set points keep their readings in round-trip sub-records, so each of those
            // is relinked. Switch set points are relinked directly.
            if (TestItemOfIndicator.IsCheck && TestItemOfIndicator.SetPointDatas != null)
            {
                foreach (var setpoint in TestItemOfIndicator.SetPointDatas)
                {
                    if (setpoint != null && setpoint.RoundTripSetPointData != null)
                    {
                        foreach (var data in setpoint.RoundTripSetPointData)
                        {
                            UpdateSetPointDataReferenceToTestData(data);
                        }
                    }
                }
            }
            if (TestItemOfSwitch.IsCheck && TestItemOfSwitch.SetPointDatas != null)
            {
                foreach (var setpoint in TestItemOfSwitch.SetPointDatas)
                {
                    UpdateSetPointDataReferenceToTestData(setpoint);
                }
            }
        }
        #region 示值不确定度评定
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            return GetIndicationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfIndicator);
        }

        protected override void GetUncertaintyRepTData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Unit targetUnit)
        {
            var typeA = TypeAComponentDataSource.Parse(dataSourceTypeID);
            // Each reading is converted from the set point's unit to the target unit. A reading
            // that cannot be parsed or converted is still added as its raw value, so the count of
            // repeat readings stays the same. The lambda returns true so that All visits every
            // element.
            if (typeA == TypeAComponentDataSource.FromData)
            {
                (setPointData as BimetalThermometerSetPointData).UUTData.All(t =>
                {
                    try
                    {
                        //转换为目标单位
                        Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit).Value

                        });
                    }
                    catch
                    {
                        Datas.Add(
                        new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = t.Value
                        });
                    }
                    return true;
                });
            }
            else if (typeA == TypeAComponentDataSource.FromRefData)
            {
                (setPointData as BimetalThermometerSetPointData).RefTemperatureData.All(t =>
                {
                    try
                    {
                        //标准器转换为被检的单位
                        Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit).Value

                        });
                    }
                    catch
                    {
                        Datas.Add(
                        new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = t.Value
                        });
                    }
                    return true;
                });
            }

        }
        #endregion

        #region 设定点偏差不确定度评定
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetSetPointDeviationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            // Set point deviation and differential gap repeat readings both come from the switch
            // item. The set point index is not passed on.
            return GetSetPointDeviationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfSwitch);
        }
        #endregion

        #region 微分间隙不确定度评定
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetDifferentialGapRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            return GetDifferentialGapRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfSwitch);
        }
        #endregion

        #endregion
    }
}
